/*
 * Shows one drawn equipment on the continuous gacha result screen as a card that a TweenRotation
 * flips over. Each frame it plays the card sound once the rotation passes 0.2. Once the rotation
 * passes NewGetSceneChangeTiming, it reveals the icon and NEW mark. For new equipment it then
 * starts the item acquisition scene, stops the result manager's rotation and later opens the
 * equipment detail. Finished rotations are counted in the shared GachaResultData, and its
 * StopUnitIconRotate flag ends further counting once set.
 */
using UnityEngine;

/// <summary>
/// ガシャ結果単体のデータクラス
/// </summary>
public class DRGachaResultEquipmentData : MonoBehaviour
{
    /// <summary>
    /// 引いた装備のデータ データフィールド
    /// </summary>
    [System.Serializable]
    public class EquipmentData
    {
        // 取得装備のアイコン
        public GameObject EquipmentIconObj;

        // 取得装備のアイコン(魂の欠片用)
        public UISprite EquipmentSoulIconSprite;

        // NEWフラグのゲームオブジェ
        public GameObject EquipmentNewGetIconObj;
    }
    // 引いた装備のデータフィールド
    public EquipmentData GetEquipmentData;

    // 回転演出用のコンポーネント
    public TweenRotation IconTweenRotation;

    // 取得装備のデータ
    DRData.DRDataUserEquipment PlayerEquipmentData;

    // リザルト画面クラス参照
    DRContinuityGachaResultManager ResultManager;

    // シーン切り替え中フラグ
    bool IsChangingScene = false;

    // スライドフェードデータ
    DRUIMoveSceneStart SlideFadeUIData;

    // NEWフラグ
    bool IsNewGetEquipment = false;

    // 回転終了フラグ
    bool FinishRotate = false;

    // SEの効果音がとまるまでの最低の時間.
    private float NewGetSceneChangeTiming = 0.5f;

    // アイコンの回転SE.
    private bool IsPlaySE = true;

    /// <summary>
    /// 更新処理
    /// </summary>
    void Update()
    {
        // The sound check runs before the reveal check each frame.
        PlayUnitOpenSE();
        ChangeNewGetEquipmentScene();
    }

    /// <summary>
    /// シーン終了処理.
    /// </summary>
    //===========================================================================================================
    private void OnFinishScene()
    {
        // At finish, a card still short of the reveal point is not counted. A card past that point
        // but not marked finished is counted, sets the shared stop flag and is turned to the
        // tween's end rotation.
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate == false)
        {
            if (FinishRotate == false)
            {
                if (this.IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
                {
                    DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount++;
                    DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;

                    // ガシャ結果カードを表面にする.
                    IconTweenRotation.gameObject.transform.localRotation = Quaternion.Euler(IconTweenRotation.to);
                }
            }
        }
    }

    /// <summary>
    /// 装備データをセットアップ
    /// </summary>
    /// <param name="resultManager">リザルト画面クラス参照</param>
    /// <param name="equipmentData">装備データ</param>
    /// <param name="NewGet">新規入手フラグ</param>
    /// <param name="finishRotate">回転終了フラグ</param>
    public void SetUpEquipmentData(DRContinuityGachaResultManager resultManager, DRData.DRDataUserEquipment equipmentData, bool NewGet = false, bool finishRotate = false)
    {
        // リザルト画面クラス取得
        ResultManager = resultManager;

        // 装備データ取得
        PlayerEquipmentData = equipmentData;

        // NEWフラグ取得
        IsNewGetEquipment = NewGet;

        // UIデータ表示初期化
        GetEquipmentData.EquipmentNewGetIconObj.SetActive(false);
        // Icon stays hidden until the rotation reaches NewGetSceneChangeTiming in
        // ChangeNewGetEquipmentScene.
        GetEquipmentData.EquipmentIconObj.SetActive(false);

        // アイコンにアセットバンドルをセット
        SettingEquipmentAssetBundle();

        // 回転終了フラグ取得
        FinishRotate = finishRotate;

        // シーン移動中フラグを初期化
        IsChangingScene = false;

        // 初期化
        IsPlaySE = false;

        // The chest sprite is chosen by the master rarity, so equipmentData and its
        // MasterEquipMent are read here and must be present.
        GetEquipmentData.EquipmentSoulIconSprite.spriteName = DRCommonUIUtility.GetTreasureChestIconName(PlayerEquipmentData.MasterEquipMent.Rarity);
    }

    /// <summary>
    /// 装備データをクリアする
    /// </summary>
    public void ClearUnitData()
    {
        // 装備データ取得
        PlayerEquipmentData = null;

        // UIデータ表示初期化
        GetEquipmentData.EquipmentIconObj.SetActive(false);

        // アイコンにアセットバンドルをセット
        SettingEquipmentAssetBundle();

        // 回転終了フラグ取得
        FinishRotate = false;

        // 初期化
        IsPlaySE = false;
    }

    /// <summary>
    /// 取得装備データを取得
    /// </summary>
    /// <returns>取得装備データを返す</returns>
    public DRData.DRDataUserEquipment GetPlayerEquipmentData()
    {
        // Returns null after ClearUnitData.
        return PlayerEquipmentData;
    }

    /// <summary>
    /// 装備アイコンの回転終了をセットする.
    /// </summary>
    public void FinishEquipmentIconRotate()
    {
        // Once the shared stop flag is set, later calls neither mark the card finished nor add to
        // the count.
        if (DRTemporaryGameData.GachaResultData.StopUnitIconRotate == false)
        {
            FinishRotate = true;
            DRTemporaryGameData.GachaResultData.FinishRotateUnitIconCount++;

            // Only a new item stops counting for the remaining cards.
            if (IsNewGetEquipment)
            {
                DRTemporaryGameData.GachaResultData.StopUnitIconRotate = true;
            }
        }
    }

    /// <summary>
    /// NEWフラグをセットする.
    /// </summary>
    /// <param name="NewGet"></param>
    public void EnabeledNewGetIcon(bool NewGet)
    {
        IsNewGetEquipment = NewGet;
        // Updates the flag read by the reveal check and the visible NEW mark together.
        GetEquipmentData.EquipmentNewGetIconObj.SetActive(NewGet);
    }

    public void SetNewGetSceneChangeTiming(float Timing)
    {
        // Sets the threshold that both the per-frame reveal and OnFinishScene compare against. A
        // value of 0.3 instead of 0.5, for example, reveals the card earlier in the flip.
        NewGetSceneChangeTiming = Timing;
    }

    public void SetFinishRotate(bool finishRotate)
    {
        // Setting false only changes the flag; the icon and rotation are left as they are.
        FinishRotate = finishRotate;

        // 装備アイコンを通常に.
        if (FinishRotate == true)
        {
            this.GetEquipmentData.EquipmentIconObj.SetActive(true);
            // Snaps the card to identity rotation, whereas OnFinishScene snaps it to the tween's
            // end value.
            this.IconTweenRotation.transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// シーン移動中かを取得
    /// </summary>
    /// <returns>シーン移動中の場合はTrueを返す</returns>
    public bool getChangingScene()
    {
        // Becomes true once ChangeScene or the new-item reveal starts a transition; only
        // SetUpEquipmentData sets it back to false.
        return IsChangingScene;
    }

    /// <summary>
    /// 汎用アイコンのアセットバンドルをセットする
    /// </summary>
    protected void SettingEquipmentAssetBundle()
    {
        // With no equipment data, nothing is loaded into the texture.
        UITexture texture = GetEquipmentData.EquipmentIconObj.GetComponent<UITexture>();

        // 装備データがない場合は読み込まない.
        if (PlayerEquipmentData == null)
        {
            return;
        }

        // The icon image is taken from the master equipment's asset bundle.
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexEquipmentIcon, PlayerEquipmentData.MasterEquipMent, texture);
    }

    /// <summary>
    /// シーンを切り替える.
    /// </summary>
    protected void ChangeScene( string nextSceneName, DRUIMoveSceneStart slideFadeUIData )
    {
        // A second transition is not started while one is already running.
        if (IsChangingScene)
        {
            return;
        }

        // スライドフェードデータの取得
        DRFadeUtility.SetSlideFadeTargetData(slideFadeUIData);

        // 指定シーンへ変更 + フェード
        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade);

        // シーンを移動中に変更
        IsChangingScene = true;
    }

    //===========================================================================================================
    //===========================================================================================================
    private void PlayUnitOpenSE()
    {
        if (IsPlaySE)
        {
            return;
        }

        // The sound plays once, at 20 percent of the rotation. IsPlaySE then blocks further plays
        // until setup or clear resets it.
        if (this.IconTweenRotation.tweenFactor >= 0.2f)
        {
            SysGame.Sound.PlaySE("SE_UI_Unit", null);
            IsPlaySE = true;
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ChangeNewGetEquipmentScene()
    {
        // After a new item starts its transition, the per-frame reveal stops.
        if (IsChangingScene)
        {
            return;
        }

        if (IconTweenRotation.tweenFactor >= NewGetSceneChangeTiming)
        {
            // 装備アイコンを通常に.
            GetEquipmentData.EquipmentIconObj.SetActive(true);
            // Cards that are not new keep running this reveal every frame after the threshold;
            // only new ones go on to the scene change.
            GetEquipmentData.EquipmentNewGetIconObj.SetActive(IsNewGetEquipment);

            if (IsNewGetEquipment == false)
            {
                return;
            }

            // 装備Newの場合は特殊演出遷移.
            DRItemAcquisitionSceneUtility.Change(PlayerEquipmentData.MasterEquipMent, ItemAcquisitionSceneChangeScene, DRFadeManager.FadeType.WhiteFade);

            // Set right after the scene change request, so the next Update returns early.
            IsChangingScene = true;

            // 装備アイコンを止める.
            this.ResultManager.GachaEquipmentRotateStop();
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ItemAcquisitionSceneChangeScene()
    {
        // 取得装備の詳細に遷移.
        DRCommonUIUtility.ChangeEquipmentDetailScene("ContinuityGachaResultScene", PlayerEquipmentData);
    }
}
