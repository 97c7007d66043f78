using UnityEngine;

public class DRMissionPopUpReward : DRPopUpWindowBase 
{
    /// <summary>
    /// 吹き出しの矢印
    /// </summary>
	public GameObject RefBalloonArrow;

    /// <summary>
    /// 報酬のアイテム名前
    /// </summary>
    public UILabel RefItemNameLabel;

    /// <summary>
    ///  更新
    /// </summary>
    void Update() 
    {
        // Androidのバックボタン処理
        if (IsPushingAndroidBackButton() == true)
        {
            OnPushCloseButton();
        }
    }

    /// <summary>
    /// 閉じるボタンを押した場合の処理
    /// </summary>
    public void OnPushCloseButton()
    {
        DRPopUpUtility.Close(Settings);
    }

    /// <summary>
    /// 吹き出しのアイコンの位置
    /// </summary>
    /// <param name="PosX">アイコンの位置</param>
    public void SetBalloonArrowPos(float PosX)
    {
        Vector3 pos = RefBalloonArrow.transform.localPosition;
        // Shifts the arrow 21 units left of the given X so its tip lines up with the icon, e.g.
        // 100 becomes 79.
        pos.x = PosX - 21f;
        RefBalloonArrow.transform.localPosition = pos;
    }

    /// <summary>
    /// 報酬時の名前ラベル
    /// </summary>
    /// <param name="ItemName">アイテム名</param>
    public void SetItemNameLabel(string ItemName)
    {
        RefItemNameLabel.text = ItemName;
    }
}
