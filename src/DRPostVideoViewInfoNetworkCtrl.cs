using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// 動画再生情報をサーバーに送信するクラス
/// </summary>
public class DRPostVideoViewInfoNetworkCtrl : DRNetworkCtrl
{
    /// <summary>
    /// クエストID
    /// </summary>
    private long QuestID;

    /// <summary>
    /// WWWのテンプレート
    /// </summary>
    private WWWTemplete.PostVideoViewInfo template = new WWWTemplete.PostVideoViewInfo();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DRPostVideoViewInfoNetworkCtrl()
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name='questID'>クエストID</param>
    /// <param name='eventData'>イベント</param>
    public void Init(long questID, DRNetworkEventDefault eventData)
    {
        QuestID = questID;
        EventData = eventData;
        StartCommunication();
    }

    /// <summary>
    /// 再通信する
    /// </summary>
    public override void Retry()
    {
        base.Retry();
        StartCommunication();
    }

    /// <summary>
    /// WWW取得
    /// </summary>
    /// <returns>WWW</returns>
    protected override WWW GetWWW()
    {
        return template.GetWWW(QuestID);
    }

    /// <summary>
    /// JSON逆シリアライズ
    /// </summary>
    /// <param name="www">WWW</param>
    /// <returns>HTTP応答の共通項目</returns>
    protected override HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
        // The response is not checked here; the success path runs whenever Finish is reached.
        SuccessEvent += Success;
        OnSuccess(true, true, true);
    }

    /// <summary>
    /// 通信成功
    /// </summary>
    private void Success()
    {
        // The callback runs only when the event data is a DRNetworkEventDefault with OnSuccess
        // set.
        if (EventData != null)
        {
            DRNetworkEventDefault eventData = EventData as DRNetworkEventDefault;
            if (eventData != null && eventData.OnSuccess != null)
            {
                eventData.OnSuccess();
            }
        }
    }
}
