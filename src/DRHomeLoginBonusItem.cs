using UnityEngine;
using DRData;

/// <summary>
/// ログインボーナスのアイテム表示
/// </summary>
public class DRHomeLoginBonusItem : MonoBehaviour 
{	
	/// <summary>
	/// 報酬の日付ラベル
	/// </summary>
	public UILabel RefNoLabel;

	/// <summary>
	/// 報酬のアイテム画像
	/// </summary>
	public UITexture RefItemTex;

	/// <summary>
	/// アイテム移を受け取ったかを管理しているスタンプゲームオブジェクト
	/// </summary>
	public GameObject RefStamp;

	/// <summary>
	/// 報酬内容
	/// </summary>
	public DRReward RewardData;

	/// <summary>
	/// スタンプを受け取ったアニメーションを再生する
	/// </summary>
	public bool StartPushStampAnimation(float scale = 1f, GameObject eventReceiver = null, string callWhenScaleFinished = "")
	{
		// Returns false only when RefStamp is missing; the caller uses this to decide whether it
		// has to wait for the stamp animation.
		bool ret = false;

		// プレハブ参照切れ対策
		if(!RefStamp) return ret;

		RefStamp.SetActive(true);
		// The day number is hidden so that the stamp covers that slot.
		RefNoLabel.gameObject.SetActive(false);
		
		TweenScale tweenScale = RefStamp.GetComponent<TweenScale>();
		if(tweenScale)
		{
			// The tween scales from scale times the resting size down to the resting size, e.g.
			// scale 3 starts the stamp at three times its size.
			tweenScale.from = RefStamp.transform.localScale * scale;
			tweenScale.to = RefStamp.transform.localScale;
			// When the tween finishes it sends callWhenScaleFinished to eventReceiver; the default empty
			// name and null receiver mean no callback.
			tweenScale.callWhenFinished = callWhenScaleFinished;
			tweenScale.eventReceiver = eventReceiver;
			tweenScale.enabled = true;
			// The tween is reset before Play so that it runs again from its start values when it
			// is reused.
			tweenScale.ResetToBeginning();
			tweenScale.Play();
		}
		
		TweenAlpha tweenAlpha = RefStamp.GetComponent<TweenAlpha>();
		if(tweenAlpha)
		{
			tweenAlpha.enabled = true;
			tweenAlpha.ResetToBeginning();
			tweenAlpha.Play();
		}

		ret = true;

		return ret;
	}

    /// <summary>
    /// ログインボーナスの個別データの初期化
    /// </summary>
    public void SetUpRewardData(DRReward rewardData, int index = 1)
    {
        RewardData = rewardData;

        // index is the 1-based day number shown on the card.
        RefNoLabel.text = index.ToString();

        SettingRewardAssetBundle();

    }

    /// <summary>
    /// ログインボーナスのアイテム画像の設定
    /// </summary>
    protected void SettingRewardAssetBundle()
    { 
        // 報酬アイテム画像
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, RewardData, RefItemTex);
    }
}
