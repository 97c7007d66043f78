/*
 * Fills the equipment detail screen from the equipment picked in DRTemporaryGameData, and scrolls
 * the shot name sideways when it is too wide for its panel. OnStartScene reads the selection and
 * returns early when there is none. Otherwise it starts asynchronous loads for the icon and the
 * full texture, then fills the limit text, shot name, flavor text and four stat labels. The full
 * texture starts at 128 by 128, and OnFinishedAssetBundleLoad enlarges it to 192 by 192 once
 * loaded. The two tween methods hand control to each other by name through the tween's finish
 * callback, repeating a slow pass and a fast pass while the label stays at least as wide as the
 * clip region.
 */
using System;
using UnityEngine;
using DRData;

/// <summary>
/// 装備詳細画面の管理枠
/// </summary>
public class DREquipmentDetailManager : MonoBehaviour
{
    /// <summary>
    /// 装備の詳細用データモデル
    /// </summary>
    [Serializable]
    public class EquipmentParameterData
    {
        /// <summary>
        /// HP
        /// </summary>
        public UILabel HpValueLabel;

        /// <summary>
        /// 攻撃力
        /// </summary>
        public UILabel AttackValueLabel;

        /// <summary>
        /// 回復力
        /// </summary>
        public UILabel RecoveryValueLabel;

        /// <summary>
        /// コスト
        /// </summary>
        public UILabel CostValueLabel;

        /// <summary>
        /// 装備制限
        /// </summary>
        public UILabel EquipLimitDescriptionLabel;

        /// <summary>
        /// 弾の名前
        /// </summary>
        public UILabel ShotNameLabel;

        /// <summary>
        /// 説明文
        /// </summary>
        public UILabel FlavorLabel;

        /// <summary>
        /// 装備アイコンテクスチャー
        /// </summary>
        public UITexture EquipmentIconTexture;

        /// <summary>
        /// 装備フルイラスト
        /// </summary>
        public UITexture EquipmentFullTexture;

        /// <summary>
        /// 弾の名前スクロールトゥイーン
        /// </summary>
        public TweenPosition ShotNameScrollTweenPosition;

        /// <summary>
        /// 弾の名前入れ物
        /// </summary>
        public UIPanel ShotNamePanel;

        /// <summary>
        /// 弾の名前ボタンメッセージ
        /// </summary>
        public UIButtonMessage ShotButtonMessage;

        /// <summary>
        /// 弾の名前ウィンドウ
        /// </summary>
        public DRUnitDetailShotAllTextWindow ShotWindow;
    }

    /// <summary>
    /// 装備の詳細用データモデル
    /// </summary>
    public EquipmentParameterData RefEquipmentParameterData;

    /// <summary>
    /// データ
    /// </summary>
    private DRDataUserEquipment EquipmentData;

    /// <summary>
    /// ラベル色
    /// </summary>
    public Color LabelColor = Color.white;

    /// <summary>
    /// コストラベル色
    /// </summary>
    public Color CostLabelColor = Color.white;

    /// <summary>
    /// 明るいかどうか
    /// </summary>
    public bool IsBrightColor = true;

    /// <summary>
    /// 外枠無視
    /// </summary>
    public bool IsIgnoreOutline = true;

    /// <summary>
    /// 指定装備のデータを設定
    /// </summary>
    private void OnStartScene()
    {
        // Returns the equipment chosen for the detail view; a null result leaves every label and
        // texture untouched.
        EquipmentData = DRTemporaryGameData.SelectDetailEquipmentData.GetEquipmentDetail();
        if (EquipmentData == null)
        {
            // 装備ないので何もしない
            return;
        }

        // Placeholder size while loading; the load callback sets the same position and grows the
        // texture to 192 by 192.
        RefEquipmentParameterData.EquipmentFullTexture.transform.localPosition = new Vector3(0, -88, 0);
        RefEquipmentParameterData.EquipmentFullTexture.SetDimensions(128, 128);
        // Only the full texture load passes a completion callback; the icon load passes null.
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, EquipmentData.MasterEquipMent, RefEquipmentParameterData.EquipmentIconTexture, null, false);
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentFull, EquipmentData.MasterEquipMent, RefEquipmentParameterData.EquipmentFullTexture, OnFinishedAssetBundleLoad, false);

        RefEquipmentParameterData.EquipLimitDescriptionLabel.text = EquipmentData.MasterEquipMent.LimitDescription;

        // Puts the label back at its rest position and stops any running tween before the new text
        // is set, so the width check below measures fresh text from a clean start.
        RefEquipmentParameterData.ShotNameLabel.gameObject.transform.localPosition = new Vector3(0, -4.6f, -50f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.enabled = false;
        // Equipment with no GunSet shows the localized "Common_None" text instead.
        RefEquipmentParameterData.ShotNameLabel.text = (EquipmentData.MasterEquipMent.GunSet != null) ? EquipmentData.MasterEquipMent.GunSet.Description : Localization.Get("Common_None");
        // The shot window receives the same full text the label shows.
        RefEquipmentParameterData.ShotWindow.SetShotNameAllText(RefEquipmentParameterData.ShotNameLabel.text);
        // baseClipRegion.z is the NGUI panel's clip width. A 300-wide label in a panel clipped to
        // 250 counts as overflowing: it turns on the shot button and starts scrolling. A 200-wide
        // label leaves the button hidden and starts no tween.
        if (RefEquipmentParameterData.ShotNameLabel.width >= RefEquipmentParameterData.ShotNamePanel.baseClipRegion.z)
        {
            RefEquipmentParameterData.ShotButtonMessage.gameObject.SetActive(true);
            SlowTweenMoveShotNameLable();
        }
        else
        {
            RefEquipmentParameterData.ShotButtonMessage.gameObject.SetActive(false);
        }

        RefEquipmentParameterData.FlavorLabel.text = EquipmentData.MasterEquipMent.Flavor;

        // Zero is passed as the origin value for all four stats.
        int originValue = 0;

        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.HpValueLabel, EquipmentData.MasterEquipMent.Hp, originValue, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.AttackValueLabel, EquipmentData.MasterEquipMent.Attack, originValue, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.RecoveryValueLabel, EquipmentData.MasterEquipMent.RecoveryCapacity, originValue, LabelColor, true, true, IsBrightColor, IsIgnoreOutline);
        // Cost uses its own CostLabelColor and passes false in the sixth argument, where the other
        // three stats pass true.
        DRCommonUIUtility.SettingCorrectionParameters(RefEquipmentParameterData.CostValueLabel, EquipmentData.MasterEquipMent.Cost, originValue, CostLabelColor, true, false, IsBrightColor, IsIgnoreOutline);
    }

    /// <summary>
    /// イラストが読み込めました
    /// </summary>
    private void OnFinishedAssetBundleLoad()
    {
        // Repeats the position set in OnStartScene and switches to the larger loaded size.
        RefEquipmentParameterData.EquipmentFullTexture.transform.localPosition = new Vector3(0, -88, 0);
        RefEquipmentParameterData.EquipmentFullTexture.SetDimensions(192, 192);
    }

    /// <summary>
    /// はやく文字横スクロールラベル
    /// </summary>
    private void FastTweenMoveShotNameLabel()
    {
        //文字の横幅取得
        float baseShotNameLabelWidth = RefEquipmentParameterData.ShotNameLabel.width;

        // Fast pass: after a 0.5 second delay the label eases from x 545 to x 0 over 0.8 seconds,
        // bringing the text back to its start after the slow pass has moved it off to the left.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.delay = 0.5f;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.duration = 0.8f;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.from = new Vector3(545f, 0, -50f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.to = new Vector3(0, 0, -50f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.eventReceiver = gameObject;
        // The finish callback is a method name string, so renaming SlowTweenMoveShotNameLable
        // breaks the loop. An empty string ends the loop once the label is narrower than the clip
        // region.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.callWhenFinished = (baseShotNameLabelWidth >= RefEquipmentParameterData.ShotNamePanel.baseClipRegion.z ? "SlowTweenMoveShotNameLable" : string.Empty);
        // ResetToBeginning moves the label to from before Play, so each pass starts at its own
        // origin rather than where the previous pass stopped.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.ResetToBeginning();
        RefEquipmentParameterData.ShotNameScrollTweenPosition.Play(true);
    }

    /// <summary>
    /// ゆっくり文字横スクロールラベル
    /// </summary>
    private void SlowTweenMoveShotNameLable()
    {
        //文字の横幅取得
        float baseShotNameLabelWidth = RefEquipmentParameterData.ShotNameLabel.width;

        RefEquipmentParameterData.ShotNameScrollTweenPosition.method = UITweener.Method.Linear;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
        RefEquipmentParameterData.ShotNameScrollTweenPosition.delay = 3;
        // Duration grows with text width: a 400-wide label takes 9 + 400/80 = 14 seconds after the
        // 3-second delay, moving linearly from x 0 to x -420.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.duration = 9 + (baseShotNameLabelWidth / 80);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.from = new Vector3(0, 0, -50f);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.to = new Vector3(-baseShotNameLabelWidth - 20, 0, -50f); //20は位置調整用
        RefEquipmentParameterData.ShotNameScrollTweenPosition.eventReceiver = gameObject;
        // Chains back to FastTweenMoveShotNameLabel by name with the same width test, so the two
        // methods alternate until the test fails.
        RefEquipmentParameterData.ShotNameScrollTweenPosition.callWhenFinished = (baseShotNameLabelWidth >= RefEquipmentParameterData.ShotNamePanel.baseClipRegion.z ? "FastTweenMoveShotNameLabel" : string.Empty);
        RefEquipmentParameterData.ShotNameScrollTweenPosition.ResetToBeginning();
        RefEquipmentParameterData.ShotNameScrollTweenPosition.Play(true);
    }
}
