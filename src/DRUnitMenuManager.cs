/*
 * Drives the slide-in menu shown over the unit list for one selected unit. SetUpSelectUnitData
 * stores the unit, fills the detail widgets and decides whether the synthesis button can be used;
 * the button handlers then write the choice into DRTemporaryGameData and push the next scene. The
 * mode in DRUnitSelectUIUtility.SelectType decides where each button leads. Showing and hiding run
 * on tweens: OnEnable slides the panel in and darkens the background, and OnReturnButton reverses
 * both and deactivates the object when the fade ends. While the menu is open, two chains of tween
 * finish callbacks keep running: one alternates leader and active skill text, and one scrolls an
 * over-wide ShotNameLabel.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRUnitMenuManager : MonoBehaviour {

	#region Param

	/// <summary>
	/// Menuのアニメーション
	/// </summary>
    public TweenPosition MenuTweenPosition;

	/// <summary>
	/// 背景の黒いアルファ値
	/// </summary>
    public TweenAlpha DarkTweenAlpha;

	/// <summary>
	/// 合成ボタンのボタン
	/// </summary>
    public UIButton RefSyntheticButton;

	/// <summary>
	/// 合成ボタンのラベル
	/// </summary>
    public UILabel RefSyntheticButtonLabel;

	/// <summary>
	/// お気に入りボタンのオブジェクト
	/// </summary>
    public GameObject RefFavoriteButtonObj;

	/// <summary>
	/// お気に入りボタンのラベル
	/// </summary>
    public GameObject RefFavoriteButtonLabelObj;

	/// <summary>
	/// フェードの情報
	/// </summary>
    public DRUIMoveSceneStart SlideFadeUIData;

	/// <summary>
	/// UIの表示データ
	/// </summary>
    public UnitData UnitDataParameter;

	/// <summary>
	/// 選択ユニット情報
	/// </summary>
	private DRData.DRDataPlayerUnitInstance SelectUnitData;

	/// <summary>
	/// ユニット一覧画面への参照
	/// </summary>
	public DRUnitSelectUIManager UnitSelectUIManager;

	#endregion Param

	#region Method

	#region Unity Method

	/// <summary>
	/// 更新処理
	/// </summary>
    void Update()
	{
		// Both skill widgets take their alpha from SkillTweenAlpha every frame, so the
		// leader/active text swap fades as one; the null checks let a layout that lacks the sprite
		// or the label still run.
		if (UnitDataParameter.SkillTitleSprite != null && UnitDataParameter.SkillTweenAlpha != null)
		{
			UnitDataParameter.SkillTitleSprite.alpha = UnitDataParameter.SkillTweenAlpha.value;
		}

		if (UnitDataParameter.SkillNameLabel != null && UnitDataParameter.SkillTweenAlpha != null)
		{
			UnitDataParameter.SkillNameLabel.alpha = UnitDataParameter.SkillTweenAlpha.value;
		}
	}

    #endregion Unity Method

    /// <summary>
    /// ユニットメニュー画面の表示時処理
    /// </summary>
    private void OnEnable()
    {
        // メニューのスライド
        MenuTweenPosition.from = new Vector3(800, 0, 0);
        // The panel slides from x 800 to 0. ResetToBeginning before Play restarts from the from
        // value even if the last slide-out left the tween at its end.
        MenuTweenPosition.to = new Vector3(0, 0, 0);

        MenuTweenPosition.ResetToBeginning();
        MenuTweenPosition.Play(true);

        DarkTweenAlpha.gameObject.SetActive(true);

        DarkTweenAlpha.from = 0.0f;
        DarkTweenAlpha.to = 0.7f;
        DarkTweenAlpha.eventReceiver = this.gameObject;
        // Clearing callWhenFinished matters because OnReturnButton leaves it set to DisableMenu;
        // keeping that would deactivate the menu as soon as this fade-in finished.
        DarkTweenAlpha.callWhenFinished = string.Empty;
        DarkTweenAlpha.ResetToBeginning();
        DarkTweenAlpha.Play(true);
    }

	/// <summary>
	/// 選択中のユニットの情報を設定
	/// </summary>
	public void SetUpSelectUnitData(DRData.DRDataPlayerUnitInstance data)
	{
		// Stored first, because InitializeParameter and every button handler read SelectUnitData.
		this.SelectUnitData = data;

		InitializeParameter();

		// The synthesis button leads into the opposite flow from the current mode (see
		// OnSyntheticButton), so each mode checks that other flow's requirement; any other mode
		// leaves the button enabled.
		bool isSyntheticDisabled = false;
		switch (DRUnitSelectUIUtility.SelectType) {
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			// From reinforced-base mode the button goes to evolution, so it is disabled when the
			// unit has no evolution table or its EvolutionList is empty.
			isSyntheticDisabled = this.SelectUnitData.EvolutionTable == null;
			if (!isSyntheticDisabled) {
				isSyntheticDisabled = this.SelectUnitData.EvolutionTable.EvolutionList.Count <= 0;
			}
			break;
		case DRUnitSelectUIUtility.SelectTypeID.EvolutionBase:
			// In evolution-base mode the button is disabled when the class fails
			// CheckUsableUnitClass, unless it is EventSacrifice. It is also disabled when the
			// class passes the check but Cost is 0 or less. Example: a usable class with Cost 0 is
			// disabled, while an EventSacrifice unit whose class fails the check stays enabled.
			isSyntheticDisabled = !DRCommonUIUtility.CheckUsableUnitClass(this.SelectUnitData.Class) && this.SelectUnitData.Class != DRData.EClass.EventSacrifice;
			if (!isSyntheticDisabled) {
				isSyntheticDisabled = DRCommonUIUtility.CheckUsableUnitClass(this.SelectUnitData.Class) && this.SelectUnitData.Cost <= 0;
			}
			break;
		default:
			break;
		}

		// The enabled state and the gray/white label color are set together from the same flag.
		if (RefSyntheticButton != null)
		{	RefSyntheticButton.isEnabled = !isSyntheticDisabled;
			RefSyntheticButtonLabel.color = isSyntheticDisabled ? Color.gray : Color.white;
		}
		if (RefSyntheticButtonLabel != null)
		{
			// The label names the target flow: evolution text in reinforced-base mode, reinforced
			// text in every other mode.
			RefSyntheticButtonLabel.text = DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase ? Localization.Get("Formation_UnitMenu_Evolution") : Localization.Get("Formation_UnitMenu_Reinforced");
		}

	}

	/// <summary>
	/// 選択ボタン
	/// </summary>
	public void OnSelectButton()
	{

		// Each mode stores the unit in DRTemporaryGameData as the base of its own flow, then
		// SceneChange fades the overlay and pushes the next scene; a mode with no case here
		// changes no scene.
		switch (DRUnitSelectUIUtility.SelectType) {
		case DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase:
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = SelectUnitData;
			// 素材に指定されていたら外す
			for (int i = 0; i < DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Count; i++) {
				if (DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList[i] == SelectUnitData) {
					DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.RemoveAt(i);
				}
			}

			SceneChange("ReinforcedSyntheticScene");
			break;
		case DRUnitSelectUIUtility.SelectTypeID.EvolutionBase:

			DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData = SelectUnitData;
			DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit = true;

			// With several patterns the player picks one in the pattern select scene. With exactly
			// one, its ID, result unit and materials are copied into EvolutionData and the flow
			// skips straight to synthesis. With an empty list no scene change happens.
			if (SelectUnitData.EvolutionTable.EvolutionList.Count > 1) {
				// 進化パターン選択が必要
				SceneChange("EvolutionPatternSelectScene");
			}
			else if (SelectUnitData.EvolutionTable.EvolutionList.Count == 1) {
				// 進化パターン選択は不要
				DRTemporaryGameData.EvolutionData.SelectEvolutionPatternId = (int)SelectUnitData.EvolutionTable.EvolutionList[0].ID;
				DRTemporaryGameData.EvolutionData.EvolutionUnitData = SelectUnitData.EvolutionTable.EvolutionList[0].EvolutionUnit;
				// Cleared before copying so that materials from an earlier selection do not remain
				// in the list.
				DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Clear();
				for (int i = 0; i < SelectUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList.Count; i++) {
					DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Add(SelectUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList[i]);
				}

				SceneChange("EvolutionSyntheticScene");
			}

			break;

		case DRUnitSelectUIUtility.SelectTypeID.SupportUnit:
			// The three indices saved beforehand pick the party, the unit within it and the
			// support slot; the selected unit overwrites whatever that slot held.
			int partyListIndex = DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex;
			int partyUnitListIndex = DRTemporaryGameData.SupportUnitData.NowSelectPartyUnitListIndex;
			int supportUnitListIndex = DRTemporaryGameData.SupportUnitData.NowSelectSupportUnitListIndex;
			// サポユニットを設定
			DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[partyListIndex][partyUnitListIndex].SupportUnitList[supportUnitListIndex] = SelectUnitData;
			SceneChange("SupportFormationScene");
			break;

		}

		// Runs after every mode, including a case that changed no scene, so the saved unit-detail
		// scroll position is reset each time.
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
	}

	/// <summary>
	/// 合成ボタン
	/// </summary>
	public void OnSyntheticButton()
	{
		// The synthesis button crosses over. A reinforced-synthesis base goes into evolution under
		// the same pattern-count rule as OnSelectButton, and an evolution base goes to reinforced
		// synthesis.
		if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase)
		{
			DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData = SelectUnitData;

			if (SelectUnitData.EvolutionTable.EvolutionList.Count > 1) {
				// 進化パターン選択が必要
				SceneChange("EvolutionPatternSelectScene");
			}
			else if (SelectUnitData.EvolutionTable.EvolutionList.Count == 1) {
				// 進化パターン選択は不要
				DRTemporaryGameData.EvolutionData.SelectEvolutionPatternId = (int)SelectUnitData.EvolutionTable.EvolutionList[0].ID;
				DRTemporaryGameData.EvolutionData.EvolutionUnitData = SelectUnitData.EvolutionTable.EvolutionList[0].EvolutionUnit;
				DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Clear();
				for (int i = 0; i < SelectUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList.Count; i++) {
					DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Add(SelectUnitData.EvolutionTable.EvolutionList[0].MaterialUnitList[i]);
				}

				// BaseUnitの合成シーンへ
				SceneChange("EvolutionSyntheticScene");
			}

		}
		else if (DRUnitSelectUIUtility.SelectType == DRUnitSelectUIUtility.SelectTypeID.EvolutionBase)
		{
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = SelectUnitData;
			SceneChange("ReinforcedSyntheticScene");
		}
	}

	/// <summary>
	/// お気に入りボタン
	/// </summary>
	public void OnFavoriteButton()
	{
		// The request follows the unit's current Favorite flag: a favorite is sent UnFavorite, any
		// other unit Favorite. The flag itself is not changed here; OnUnitsFavoriteSuccess runs on
		// success.
		DRPutUnitsFavoriteNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsFavorite, false, false) as DRPutUnitsFavoriteNetworkCtrl;

		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = OnUnitsFavoriteSuccess;

		if (!this.SelectUnitData.Favorite)
		{	networkCtrl.Init(this.SelectUnitData.ID, DRPutUnitsFavoriteNetworkCtrl.EState.Favorite, networkEvent);
		}
		else
		{	networkCtrl.Init(this.SelectUnitData.ID, DRPutUnitsFavoriteNetworkCtrl.EState.UnFavorite, networkEvent);
		}
	}

    /// <summary>
    /// ユニット詳細ボタン
    /// </summary>
    public void OnUnitDetailButton()
    {
        // Opens the detail scene for the selected unit with UnitSelectScene passed along, then
        // sets UnitListDataSave on the list manager.
        DRCommonUIUtility.ChangeUnitDetailScene("UnitSelectScene", this.SelectUnitData);
		UnitSelectUIManager.UnitListDataSave = true;
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnReturnButton()
    {
        // Mirror of OnEnable: the panel slides out to x 800 and the overlay fades from 0.7 to 0.
        // When the fade ends, the tween sends DisableMenu to this object, which deactivates the
        // menu.
        MenuTweenPosition.from = new Vector3(0, 0, 0);
        MenuTweenPosition.to = new Vector3(800, 0, 0);

        MenuTweenPosition.ResetToBeginning();
        MenuTweenPosition.Play(true);

        DarkTweenAlpha.from = 0.7f;
        DarkTweenAlpha.to = 0.0f;
        DarkTweenAlpha.eventReceiver = this.gameObject;
        DarkTweenAlpha.callWhenFinished = "DisableMenu";
        DarkTweenAlpha.ResetToBeginning();
        DarkTweenAlpha.Play(true);
    }

	/// <summary>
	/// お気に入り設定成功時
	/// </summary>
	private void OnUnitsFavoriteSuccess()
	{
		// The unit list is refreshed first, then the menu closes with the normal return animation.
		UnitSelectUIManager.RefreshListUnit();
		OnReturnButton();
	}

	/// <summary>
	/// UIパラメータの初期化
	/// </summary>
	private void InitializeParameter()
	{
		// ユニット名
		UnitDataParameter.UnitNameObj.GetComponent<UILabel>().text = SelectUnitData.Name;

		// ユニットアイコン
		UITexture iconTexture = UnitDataParameter.UnitIconObj.GetComponent<UITexture>();
		// The face texture loads asynchronously into the icon, so the icon can update after the
		// rest of the panel is filled.
		DRUtility.AsyncLoadAssetBundle(
			DRConstant.DetailedAssetBundleType.TexUnitFace, this.SelectUnitData.PlayerUnitBase, iconTexture);

		// ドーピング合計値
		int totalDopingParam = this.SelectUnitData.DopingNumHP + this.SelectUnitData.DopingNumAttack + this.SelectUnitData.DopingNumRecovery;
		// The doping total is the sum of three counts. For example, HP 2 + Attack 1 + Recovery 0 =
		// 3 replaces {0} in the localized text, and a total of 0 or less leaves the label empty.
		// The stat rows below receive each count and that count times 10 (HP), 5 (attack) or 3
		// (recovery), so 4 HP dopings pass 40.
		UnitDataParameter.UnitDopingObj.GetComponent<UILabel>().text = (totalDopingParam > 0) ? Localization.Get("Common_Now_Doping").Replace("{0}", totalDopingParam.ToString()) : string.Empty;

		// ユニットレベル
		UnitDataParameter.UnitLevelObj.GetComponent<UILabel>().text = this.SelectUnitData.Level.ToString();

		// 体力
		UnitDataParameter.HpParameter.SettingPlayerUnitParameterData(
			this.SelectUnitData.HP,	this.SelectUnitData.DopingNumHP, this.SelectUnitData.DopingNumHP * 10);

		// 攻撃力
		UnitDataParameter.AttackPowerParameter.SettingPlayerUnitParameterData(
			this.SelectUnitData.Attack, this.SelectUnitData.DopingNumAttack, this.SelectUnitData.DopingNumAttack * 5);

		// 回復力
		UnitDataParameter.RecoveryParameter.SettingPlayerUnitParameterData(
			this.SelectUnitData.Recovery, this.SelectUnitData.DopingNumRecovery, this.SelectUnitData.DopingNumRecovery * 3);


		// ストックの位置初期化
		if (UnitDataParameter.ShotNameLabel != null)
		{
			// The label goes back to x 0 and its scroll tween stops before the new text is set, so
			// a scroll chain started for an earlier unit does not carry over.
			UnitDataParameter.ShotNameLabel.gameObject.transform.localPosition = new Vector3(0f, 0f, -50f);
		}

		// ストックのスクロールを停止
		if (UnitDataParameter.ShotNameScrollTweenPosition != null)
		{
			UnitDataParameter.ShotNameScrollTweenPosition.enabled = false;
		}

		// 担うストック
		if (UnitDataParameter.ShotNameLabel != null)
		{
			// Without a GunSet the label shows the localized none text.
			UnitDataParameter.ShotNameLabel.text = this.SelectUnitData.GunSet != null ? this.SelectUnitData.GunSet.Description : Localization.Get("Common_None");
		}

		// 溢れていたら動かす
		if (UnitDataParameter.ShotNameLabel != null && UnitDataParameter.ShotNameLabel.width >= 440f)
		{
			// A label 440 wide or wider starts the slow/fast scroll loop; a narrower label stays
			// still at x 0.
			SlowTweenMoveShotNameLable();
		}

		// リーダーの特性
		SettingLeaderSkillData();

		// スキル
		if (UnitDataParameter.SupportSkillNameLabel != null && UnitDataParameter.SupportSkillLabel != null)
		{
			if (this.SelectUnitData.SupportSkill != null)
			{
				UnitDataParameter.SupportSkillNameLabel.text = this.SelectUnitData.SupportSkill.Name;
				// Literal backslash-n sequences in the description become real line breaks.
				UnitDataParameter.SupportSkillLabel.text = this.SelectUnitData.SupportSkill.Description.Replace("\\n", "\n");
			}
			else
			{
				// With no support skill the name shows the none text and the description is
				// blanked.
				UnitDataParameter.SupportSkillNameLabel.text = Localization.Get("Common_None");
				UnitDataParameter.SupportSkillLabel.text = string.Empty;
			}
		}

		// お気に入りボタンの設定
		if (RefFavoriteButtonLabelObj != null)
		{
			string favoriteLocalizeText = this.SelectUnitData.Favorite ? "Formation_Unit_Favorite_Release" : "Formation_Unit_Favorite";
			// The button text offers the opposite of the current state: release for a favorite
			// unit, add for any other.
			RefFavoriteButtonLabelObj.GetComponent<UILabel>().text = Localization.Get(favoriteLocalizeText);
			
			if (RefFavoriteButtonObj != null)
			{
				// Units with Cost 0 or less pass true as bGrayOut and false as the second
				// argument; all others pass the reverse.
				bool bGrayOut = (this.SelectUnitData.Cost <= 0);
				DRCommonUIUtility.ChangeButtonGrayOut(bGrayOut, !bGrayOut, RefFavoriteButtonObj);
			}
		}

		// 超限界マーク
		SettingLimitBreakIcon();
	}

	/// <summary>
	/// メニューの非表示
	/// </summary>
    private void DisableMenu()
    {
        // Receives the finish message that OnReturnButton sets on the overlay fade.
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// シーン切り替え
    /// </summary>
    /// <param name="nextSceneName">次のシーン名</param>
    private void SceneChange(string nextSceneName)
    {
        // The overlay fades out with no finish callback, so the menu stays active behind the
        // transition; an empty scene name runs only this fade.
        DarkTweenAlpha.from = 0.7f;
        DarkTweenAlpha.to = 0.0f;
        DarkTweenAlpha.eventReceiver = this.gameObject;
        DarkTweenAlpha.callWhenFinished = string.Empty;
        DarkTweenAlpha.ResetToBeginning();
        DarkTweenAlpha.Play(true);

        if (string.IsNullOrEmpty(nextSceneName))
        {
            return;
        }

        // The slide fade target is registered first, then the scene is pushed with
        // FadeType.SlideFade.
        DRFadeUtility.SetSlideFadeTargetData(this.SlideFadeUIData);
        DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.SlideFade, true);
    }

	/// <summary>
	/// リーダースキル情報を設定
	/// </summary>
	private void SettingLeaderSkillData()
	{
        // Both widgets are required; if either is missing, the leader/active alternation never
        // starts.
        if (UnitDataParameter.SkillTitleSprite == null || UnitDataParameter.SkillNameLabel == null)
        {
            return;
        }

		// リーダースキル
        UnitDataParameter.SkillTitleSprite.spriteName = "Card_IndexTxt_Skill_Leader";
		// MakePixelPerfect resizes the sprite to the newly assigned sprite's native size.
		UnitDataParameter.SkillTitleSprite.MakePixelPerfect();

        UnitDataParameter.SkillNameLabel.text = this.SelectUnitData.LeaderSkill != null ? this.SelectUnitData.LeaderSkill.Name : Localization.Get("Common_None");
		// The name label goes to x -125 for the leader skill and to x -200 for the active skill.
		UnitDataParameter.SkillNameLabel.gameObject.transform.localPosition = new Vector3(-125f, -2f, -10f);

		// スキルの切り替え
		SwitchSkillData("SettingActiveSkillData");
	}

	/// <summary>
	/// アクティブスキル情報を設定
	/// </summary>
	private void SettingActiveSkillData()
	{
        if (UnitDataParameter.SkillTitleSprite == null || UnitDataParameter.SkillNameLabel == null)
        {
            return;
        }

		// アクティブスキル
        UnitDataParameter.SkillTitleSprite.spriteName = "Card_IndexTxt_Skill";
		UnitDataParameter.SkillTitleSprite.MakePixelPerfect();

        UnitDataParameter.SkillNameLabel.text = this.SelectUnitData.ActiveSkill != null ? this.SelectUnitData.ActiveSkill.Name : Localization.Get("Common_None");
		UnitDataParameter.SkillNameLabel.gameObject.transform.localPosition = new Vector3(-200f, -2f, -10f);

		// スキルの切り替え
		SwitchSkillData("SettingLeaderSkillData");
	}

	/// <summary>
	/// スキル情報の切り替え
	/// </summary>
	/// <param name="callWhenFinished">スキルの切り替え処理</param>
	private void SwitchSkillData(string callWhenFinished)
	{
		// When the fade finishes it sends the stored method name to this object, so
		// SettingLeaderSkillData and SettingActiveSkillData schedule each other. The skill text
		// therefore keeps alternating until the tween is stopped or the object is disabled.
		UnitDataParameter.SkillTweenAlpha.eventReceiver = this.gameObject;
		UnitDataParameter.SkillTweenAlpha.callWhenFinished = callWhenFinished;
		UnitDataParameter.SkillTweenAlpha.ResetToBeginning();
		UnitDataParameter.SkillTweenAlpha.enabled = true;
		UnitDataParameter.SkillTweenAlpha.Play(true);
	}


	/// <summary>
	/// チュートリアル4の図鑑データ、リーダーデータを登録
	/// </summary>
	private void Tutorial4DictionaryRegist()
	{
		DRData.EElement element = DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.Element;

		Dictionary<DRData.EElement, long> unitIdByElement = new Dictionary<DRData.EElement, long>();
		// Only Fire, Water and Wood have entries. Any other leader element throws
		// KeyNotFoundException at unitIdByElement[element].
		unitIdByElement.Add(DRData.EElement.Fire, 113100334);
		unitIdByElement.Add(DRData.EElement.Water, 113200337);
		unitIdByElement.Add(DRData.EElement.Wood, 114300325);

		// Two INSERT statements are built with the current PlayerID. Each one is passed through
		// TutorialDeleteSQLFormat and applied to user_unit_records with ReplaceRecord, and empty
		// entries are skipped.
		string[] sql = new[] { string.Empty, string.Empty };
		sql[0] = 
			"INSERT INTO user_unit_records VALUES ( 1," + DRData.DRDataUserManager.PlayerID.ToString() + ",112600349,3 );";
		Debug.Log(sql[0]);
		sql[1] = 
			"INSERT INTO user_unit_records VALUES ( 2," + DRData.DRDataUserManager.PlayerID.ToString() + "," + unitIdByElement[element].ToString() + ",3 );";
		Debug.Log(sql[1]);
		string formattedSql = string.Empty;
		foreach (string data in sql)
		{
			if (string.IsNullOrEmpty(data))
			{
				continue;
			}

			formattedSql = DRUtility.Data.TutorialDeleteSQLFormat(data);

			DRData.DRDataManager.Instance.UnitManager.ReplaceRecord("user_unit_records", formattedSql);
		}
	}
	
	/// <summary>
	/// 早送りで左にストックをスクロール
	/// </summary>
	private void FastTweenMoveShotNameLabel()
	{
		// Fast half of the scroll loop: after 0.5 s the label eases from x 440 back to 0 in 0.8 s,
		// then hands back to the slow half if the label is still 440 or wider.
		UnitDataParameter.ShotNameScrollTweenPosition.method = UITweener.Method.EaseInOut;
		UnitDataParameter.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		UnitDataParameter.ShotNameScrollTweenPosition.delay = 0.5f;
		UnitDataParameter.ShotNameScrollTweenPosition.duration = 0.8f;
		UnitDataParameter.ShotNameScrollTweenPosition.from = new Vector3(440f, 0f, -50f);
		UnitDataParameter.ShotNameScrollTweenPosition.to = new Vector3(0f, 0f, -50f);
		UnitDataParameter.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		UnitDataParameter.ShotNameScrollTweenPosition.callWhenFinished = UnitDataParameter.ShotNameLabel.width >= 440f ? "SlowTweenMoveShotNameLable" : string.Empty;
		UnitDataParameter.ShotNameScrollTweenPosition.ResetToBeginning();
		UnitDataParameter.ShotNameScrollTweenPosition.Play(true);
	}

	/// <summary>
	/// ゆっくり左にストックをスクロール
	/// </summary>
	private void SlowTweenMoveShotNameLable()
	{
		// Slow half: after 3 s the label moves linearly from x 0 to -(width + 20), and the
		// duration grows with width. Example: width 480 gives 9 + 480/80 = 15 s to reach x -500,
		// and the fast half then follows.
		float shotNameWidth = UnitDataParameter.ShotNameLabel.width;

		UnitDataParameter.ShotNameScrollTweenPosition.method = UITweener.Method.Linear;
		UnitDataParameter.ShotNameScrollTweenPosition.style = UITweener.Style.Once;
		UnitDataParameter.ShotNameScrollTweenPosition.delay = 3f;
		UnitDataParameter.ShotNameScrollTweenPosition.duration = 9f + (shotNameWidth / 80f);
		UnitDataParameter.ShotNameScrollTweenPosition.from = new Vector3(0f, 0f, -50f);
		UnitDataParameter.ShotNameScrollTweenPosition.to = new Vector3(-shotNameWidth - 20f, 0f, -50f);
		UnitDataParameter.ShotNameScrollTweenPosition.eventReceiver = this.gameObject;
		UnitDataParameter.ShotNameScrollTweenPosition.callWhenFinished = shotNameWidth >= 440f ? "FastTweenMoveShotNameLabel" : string.Empty;
		UnitDataParameter.ShotNameScrollTweenPosition.ResetToBeginning();
		UnitDataParameter.ShotNameScrollTweenPosition.Play(true);
	}
	
	/// <summary>
	/// 超限界マークを表示
	/// </summary>
	protected void SettingLimitBreakIcon()
	{
		if ( UnitDataParameter.LimitBreakIconSprite == null )
		{
			return;
		}
		
		bool isMax = false;
		int level = 0;
		// Any OverRank above 0 sets isMax. The rank itself is passed as the level, or 0 when no
		// unit is selected.
		isMax = ( ( SelectUnitData != null ) && ( SelectUnitData.PlayerUnitBase.OverRank > 0 ) );
		level = ( SelectUnitData != null ) ? SelectUnitData.PlayerUnitBase.OverRank : 0;
		
		DRCommonUIUtility.LimitBreakIcon( UnitDataParameter.LimitBreakIconSprite, isMax, level, 10 );
	}

	#endregion Method

	/// <summary>
	/// ユニット情報
	/// </summary>
	[System.Serializable]
    public class UnitData
    {
        /// <summary>
        /// ユニット名
        /// </summary>
        public GameObject UnitNameObj;

        /// <summary>
        /// ユニットアイコン
        /// </summary>
        public GameObject UnitIconObj;

        /// <summary>
        /// ドーピング値
        /// </summary>
        public GameObject UnitDopingObj;

        /// <summary>
        /// ユニットレベル
        /// </summary>
        public GameObject UnitLevelObj;

        /// <summary>
        /// 体力
        /// </summary>
        public DRUnitParamterUIManager HpParameter;

        /// <summary>
        /// 攻撃力
        /// </summary>
        public DRUnitParamterUIManager AttackPowerParameter;

        /// <summary>
        /// 回復力
        /// </summary>
        public DRUnitParamterUIManager RecoveryParameter;

		/// <summary>
		/// 所持銃名
		/// </summary>
		public UILabel ShotNameLabel;

		/// <summary>
		/// 所持銃スクロール
		/// </summary>
		public TweenPosition ShotNameScrollTweenPosition;

		/// <summary>
		/// スキルタイトル
		/// </summary>
        public UISprite SkillTitleSprite;

        /// <summary>
        /// スキル名
        /// </summary>
        public UILabel SkillNameLabel;

        /// <summary>
        /// スキルのアルファ
        /// </summary>
        public TweenAlpha SkillTweenAlpha;

        /// <summary>
        /// サポートスキル名
        /// </summary>
        public UILabel SupportSkillNameLabel;

        /// <summary>
        /// スキルの説明
        /// </summary>
        public UILabel SupportSkillLabel;

		/// <summary>
		/// 超限界
		/// </summary>
		public UISprite LimitBreakIconSprite;
    }
}
