/*
 * Fills a treasure mission popup. The mission type chooses a title sprite and two localized
 * message templates, which are formatted with the treasure name and the reward's display name, and
 * then an asynchronous load of the reward icon into the texture is started.
 */
using UnityEngine;

/// <summary>
/// リザルト画面演出：宝箱ミッション生成ポップアップ用クラス
/// </summary>
public class DRBattleResultMissionPopUp : DRPopUpWindowBase
{
    //--------------------------------------------------------
    #region リファレンス参照
    /// <summary>宝箱ミッションタイトル用スプライト</summary>
    public UISprite RefTitleSprite;
    /// <summary>宝箱ミッション内容用ラベル</summary>
    public UILabel RefTreasureMessageLabel;
    /// <summary>ミッション報酬用ラベル</summary>
    public UILabel RefRewardItemMessageLabel;
    /// <summary>リザルト画面演出の報酬アイコンテクスチャー</summary>
    public UITexture RefRewardItemIconTexture;
    #endregion

    //--------------------------------------------------------
    #region リソースメンバ
    /// <summary>ミッション内容の分け</summary>
    public enum MissionTypeID
    {
        OpenNewMission = 0,//新規ミッション開放
        AchievedMission = 1,//ミッション達成
    }

    #endregion

    //--------------------------------------------------------
    #region メンバ関数

    /// <summary>
    /// 「達成ミッションを報酬とリンクさせて情報の表示を行う」
    /// </summary>
    public void SettingBattleResultMission( MissionTypeID missionType, string treasureName, DRData.DRReward rewardData )
    {
        // For a missionType outside the two cases, these empty values are what get assigned.
        string titleSpriteName = string.Empty;
        string treasureMessage = string.Empty;
        string rewardItemMessage = string.Empty;
        switch( missionType )
        {
            case MissionTypeID.OpenNewMission:
                titleSpriteName = "BattleResult_Txt07";

                // The localized template is formatted with treasureName, and the reward line with
                // the name from GetRewardDataName.
                treasureMessage = string.Format( Localization.Get( "Result_Treasure_New_Info01" ), treasureName );
                rewardItemMessage = string.Format( Localization.Get( "Result_Treasure_New_Info02" ), DRCommonUIUtility.GetRewardDataName( rewardData ) );
                break;
            case MissionTypeID.AchievedMission:
                titleSpriteName = "BattleResult_Txt08";

                treasureMessage = string.Format( Localization.Get( "Result_Treasure_Cmp_Info01" ), treasureName );
                rewardItemMessage = string.Format( Localization.Get( "Result_Treasure_Cmp_Info02" ), DRCommonUIUtility.GetRewardDataName( rewardData ) );
                break;
        }

        RefTitleSprite.spriteName = titleSpriteName;
        // MakePixelPerfect runs after the sprite name is set, so the widget is sized for the newly
        // chosen sprite.
        RefTitleSprite.MakePixelPerfect();

        RefTreasureMessageLabel.text = treasureMessage;
        RefRewardItemMessageLabel.text = rewardItemMessage;

        //報酬アイコンテクスチャー設定
        DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexItem, rewardData, RefRewardItemIconTexture, null, false );
    }
    #endregion
}
