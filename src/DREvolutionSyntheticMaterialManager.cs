/*
 * Runs the evolution material screen. On scene start it rebuilds or keeps the shared material
 * selection in DRTemporaryGameData.EvolutionData, counts the owned copies of each required
 * material and may auto-pick one, fills the material slots, shows the gold cost, and grays out the
 * evolve button until every slot is filled. When the evolve button is pressed it checks the base
 * unit's level and the player's gold, then checks every party holding the base unit against the
 * party cost limit. After that it shows a message popup or a skill takeover popup, or sends the
 * evolution request directly. A successful response stores the evolved unit and pushes the
 * direction scene. OnStartScene must run before the button is pressed, because it sets
 * EvolutionMoney.
 */
using System.Collections.Generic;
using UnityEngine;
using static DRConstant;
using DRData;

public class DREvolutionSyntheticMaterialManager : MonoBehaviour
{
	/// <summary>
	/// ポップアップ設定情報
	/// </summary>
	private DRCommonPopUpMessageBox.Settings PopUpSetting;

	/// <summary>
	/// <para> シーンスライドフェードで遷移する配列 </para>
	/// <para> 0. CommonCanvasRoot </para>
	/// <para> 1. FormationCanvasRoot </para>
	/// </summary>
	public DRUIMoveSceneStart SlideFadeUIData;

	/// <summary>
	/// 進化に必要なお金のLabel
	/// </summary>
	public UILabel MoneyLabel;

	/// <summary>
	/// 進化ボタン
	/// </summary>
	public GameObject RefEvolutionButtonObj;

	/// <summary>
	/// Window for the pre-evolution unit. Its GetUnitData supplies the active skill that
	/// OnEvolutionButtonClick compares with the evolved unit's skill.
	/// </summary>
	public DREvolutionBaseUnitDataWindow EvolutionBaseUnitDataWindow;

	/// <summary>
	/// Window for the post-evolution unit. OnStartScene initializes it, and its GetUnitBaseData
	/// supplies the evolved skill for the takeover check.
	/// </summary>
	public DREvolutionUnitDataWindow EvolutionUnitDataWindow;

	/// <summary>
	/// Shown only when the empty-slot check at the end of OnStartScene leaves isCheckClassList
	/// true.
	/// </summary>
	public UILabel EvolutionMaterialUnitSetCautionLabel;

	/// <summary>
	/// 進化素材ユニットデータのリスト
	/// </summary>
	public List<DRSelectEvolutionNeedMaterialUnitData> EvolutionNeedMaterialUnitDataList = new List<DRSelectEvolutionNeedMaterialUnitData>();

	/// <summary>
	/// 進化に使用する素材ユニット消費料金
	/// </summary>
	private int EvolutionMoney;

	/// <summary>
	/// 所持数のリスト
	/// </summary>
	private List<int> EvolutionNeedMaterialUnitHaveCountList = new List<int>();

	/// <summary>
	/// 素材ユニットのIDリスト
	/// </summary>
	private List<long> MaterialUnitId = new List<long>();

	/// <summary>
	/// スキルレベルの引き継ぎ有無のポップアップオブジェクト
	/// </summary>
	public GameObject EvolutionSkillLevelTakeoverCheckPopUpObj;

	/// <summary>
	/// スキルレベルの引き継ぎ有無のポップアップ
	/// </summary>
	private DRSkillLevelTakeoverCheckPopUp TakeoverPopUp;

	/// <summary>
	/// 覚醒スキル付与確認演出用ポップアップオブジェクト
	/// </summary>
	public GameObject ArousalEvolutionSkillCheckPopUpObj;

	/// <summary>
	/// 覚醒スキル付与確認演出用ポップアップ
	/// </summary>
	private DRArousalEvolutionCheckPopUp ArousalEvolutionCheckPopUp;

	#region properties
	/// <summary>
	/// ユニット詳細ボタンをタップしたかどうか
	/// </summary>
	public bool IsTapUnitDetail{ get; set; }
	#endregion

	#region private method

	/// <summary>
	/// The cost label is recolored every frame, so it follows changes to gold while the screen
	/// stays open.
	/// </summary>
	private void Update()
	{
		// 料金ラベルの点滅管理
		UpdateMoneyLabelTween();
	}

	/// <summary>
	/// シーン開始イベントを受け取ったら呼ばれるメソッド
	/// </summary>
	private void OnStartScene()
	{
		// 遷移バック時、ユニット選択をリセット
		if (DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit)
		{
			// The list is rebuilt with one null per required material, so its indices line up with
			// NeedEvolutionMaterialUnitList. For example, three requirements give [null, null,
			// null]. Later code indexes both lists with the same i.
			DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Clear();
			for (int i = 0; i < DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Count; ++i)
			{
				DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Add(null);
			}
		}

		// 素材ユニット数のリストを初期化
		EvolutionNeedMaterialUnitHaveCountList.Clear();

		// ゲット進化ベースユニットを表示
		EvolutionBaseUnitDataWindow.InitializeEvolutionBaseUnit();
		// ゲットしたユニットの必要素材を表示
		for (int i = 0; i < EvolutionNeedMaterialUnitDataList.Count; ++i)
		{
			// 素材ユニットに初期化処理を行う
			EvolutionNeedMaterialUnitDataList[i].ResetUnitData(SlideFadeUIData);

			// レアリティ下限を満たしているかどうかを加味しない数で初期化
			EvolutionNeedMaterialUnitHaveCountList.Add(0);

			// A slot past the end of the requirement list, or one whose requirement is null, keeps
			// its count of 0 and gets no SetUpUnitData call. The 0 added above keeps the count
			// list aligned with the slot list.
			if (i >= DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Count)
			{
				continue;
			}
			if (DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList[i] == null)
			{
				continue;
			}

			// 最初の必要としている素材ユニットが選択されていないかどうかチェック
			bool isFoundUnit = false;
			// The auto-pick branch below stores a copy in slot i only when this check returns
			// false. When it returns true, the loop only detects a copy that is already selected.
			bool isCheckSingleUnitClass = DRCommonUIUtility.CheckUsableUnitClass(DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList[i].Class);
			bool isAlreadySetUnit = false;

			// 手持ちユニットをチェック
			foreach (DRDataPlayerUnitInstance ownedUnit in DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values)
			{
				// ベースユニットならば処理しない
				if (DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID == ownedUnit.ID)
				{
					// The base unit is never counted or picked as its own material, even when it
					// shares the required base ID.
					continue;
				}
				// ベースユニットでない場合
				else
				{
					// IDが違うならば処理しない
					if (DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList[i].ID != ownedUnit.PlayerUnitBase.ID)
					{
						// Every owned copy with the required base ID is counted, except the base
						// unit. Favorites and party members are counted too, because the count
						// comes before the exclusion checks below.
						continue;
					}
					// 同じユニットの場合

					// 条件を満たしているユニットの数をカウント
					EvolutionNeedMaterialUnitHaveCountList[i]++;

					// 確認済の場合
					if (isCheckSingleUnitClass && DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Find((DRDataPlayerUnitInstance unit) => { return (unit != null && unit.ID == ownedUnit.ID); }) != null)
					{
						// 選択しないように設定
						isFoundUnit = true;
						// A copy already in the selection marks this requirement as found, so no
						// other copy is auto-picked. Later matching copies are still counted.
						continue;
					}
					// 初期選択済の場合
					else if (isFoundUnit)
					{
						// 初期選択しないように設定
						continue;
					}
					// 未確認かつ未初期選択
					else
					{
						// 既に選択中のユニットがある、お気に入りに登録されている、パーティユニットにチェックされている場合はスキップ
						if (DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Find((DRDataPlayerUnitInstance data) => { return (data != null && data.ID == ownedUnit.ID); }) != null ||
							ownedUnit.Favorite ||
							ownedUnit.PartyList.Count > 0 ||
							ownedUnit.SupportUnitPartyList.Count > 0)
						{
							// Copies already chosen for some slot, favorites, and units in any
							// party or support party are never auto-picked. For example, with two
							// owned copies where the first is a favorite, the second one is
							// chosen.
							continue;
						}

						// 必要素材ユニットがゲットした進化ベースユニットにしか使えないユニットであるならば一番はじめに初期選択に追加
						if (!isCheckSingleUnitClass)
						{
							// For a class that passes the check, isFoundUnit is still set below
							// while the slot stays empty.
							DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i] = ownedUnit;
						}

						// 初期選択したので以後は初期選択しない
						isFoundUnit = true;
					}
				}
			}

			// 必要素材ユニットを持っていない場合ユニット0を代入しないように変更
			if (DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i] != null)
			{
				// True whether the slot was filled just now or kept from the earlier selection,
				// because the list was not reset.
				isAlreadySetUnit = true;
			}

			// 必要素材ユニットの連携、所持数などの設定
			EvolutionNeedMaterialUnitDataList[i].SetUpUnitData(DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList[i],
				i,
				EvolutionNeedMaterialUnitHaveCountList[i],
				isFoundUnit,
				isCheckSingleUnitClass,
				isAlreadySetUnit);
		}

		// 進化ユニットの初期化
		EvolutionUnitDataWindow.InitializeEvolutionUnit();
		// 進化対象ユニットの消費料金を取得
		EvolutionMoney = DRDataManager.Instance.ParameterManager.UnitParameters.EvolutionCostDict.DRGetValue(DRTemporaryGameData.EvolutionData.EvolutionUnitData.Rank);
		// This only sets white when the cost is affordable. When it is not, UpdateMoneyLabelTween
		// applies the warning color each frame.
		if (EvolutionMoney <= DRDataManager.Instance.EconomyManager.Gold)
		{
			MoneyLabel.color = Color.white;
		}
		// 素材ユニットの消費料金を表示
		MoneyLabel.text = EvolutionMoney.ToString();

		// 素材ユニットの選択状況に合わせて、進化ボタンのグレーアウトをするかどうか決定
		bool isSetAllEvolution = DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.TrueForAll((DRDataPlayerUnitInstance data) => { return (data != null); });
		// TrueForAll returns true for an empty list, so no requirements leaves the button enabled.
		bool isCheckClassList = false;
		// Filled slots and indices past the requirement list leave isCheckClassList unchanged.
		// Each remaining empty slot overwrites it, so the last such slot decides whether the
		// caution label shows.
		for (int i = 0; i < DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Count; ++i)
		{
			if (DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i] != null)
			{
				continue;
			}
			if (i > (DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList.Count - 1))
			{
				continue;
			}
			isCheckClassList = DRCommonUIUtility.CheckUsableUnitClass(DRTemporaryGameData.EvolutionData.NeedEvolutionMaterialUnitList[i].Class);
		}
		EvolutionMaterialUnitSetCautionLabel.gameObject.SetActive(isCheckClassList);
		// The button is grayed out unless every selection entry is non-null.
		DRCommonUIUtility.ChangeButtonGrayOut(!isSetAllEvolution, isSetAllEvolution, RefEvolutionButtonObj);
	}

	/// <summary>
	/// 進化ボタンを押した際に呼ばれるイベント
	/// </summary>
	public void OnEvolutionButtonClick()
	{
		// ベースとなるユニットが、レベル最大値以上かつ所持金が足りているか？
		if (DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.Level >= DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.LevelMax
			&& EvolutionMoney <= DRDataManager.Instance.EconomyManager.Gold)
		{
			// Each party in order is checked for the base unit, both in its main unit list and in
			// its released support slots.
			bool isTeamCostOver = false;
			// 現在選択しているパーティを調べ、進化前のパーティコストの合計が編成可能コスト以上か判定
			for (int i = 0; i < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.Count; i++)
			{
				bool isContainBaseUnit = false;
				bool isContainBaseUnitBySupport = false;
				List<DRData.DRDataPlayerUnitInstance> supportUnitList = new List<DRData.DRDataPlayerUnitInstance>();
				for (int j = 0; j < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList.Count; j++)
				{
					if (DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j] == null)
					{
						continue;
					}
					if (DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList[j].ID == DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID)
					{
						isContainBaseUnit = true;
						// This break only ends the scan of the main unit list. The support slots
						// are still scanned so supportUnitList is complete for the cost check.
						break;
					}
				}
				// Only released slots holding a unit are added to supportUnitList, so
				// CheckPartyCostOver receives no null support entries from here.
				for (int j = 0; j < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots.Count; j++)
				{
					for (int k = 0; k < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j].Count; k++)
					{
						if (!DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].IsReleased)
						{
							continue;
						}
						if (DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit == null)
						{
							continue;
						}
						if (DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit.ID == DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID)
						{
							isContainBaseUnitBySupport = true;
						}
						supportUnitList.Add(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].SupportSlots[j][k].DBData.PlayerUnit);
					}
				}
				// Only parties containing the base unit are cost-checked. The first party that
				// goes over stops the loop, so isTeamCostOver is still false when each later party
				// starts.
				if (isContainBaseUnit || isContainBaseUnitBySupport)
				{
					// 進化前のパーティコストの合計が編成可能コスト以上か判定し、進化前のコストの合計に進化後のコストを足す
					isTeamCostOver = CheckPartyCostOver(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[i].PlayerUnitList, supportUnitList);
				}
				if (isTeamCostOver)
				{
					break;
				}
			}

			// 編成コスト以上になるパーティが存在する場合、ポップアップを通知
			if (isTeamCostOver)
			{
				var titleText = Localization.Get("Formation_Evolution_PartyCostOverPopUp_Title");
				var messageText = Localization.Get("Formation_Evolution_PartyCostOverPopUp_Message");
				var closeText = Localization.Get("Common_Close");
				// The cost-over popup returns before the skill checks, so no evolution request is
				// sent.
				this.CreateMessagePopUp(titleText, messageText, closeText, 22f, this.OnMessagePopUpCloseButtonClick, this.OnMessagePopUpClose);
				return;
			}

			// バトルスキルを持つ場合、バトルスキルLvが引継ぎ可能か判定
			if (EvolutionBaseUnitDataWindow.GetUnitData().ActiveSkill != null
			&& EvolutionUnitDataWindow.GetUnitBaseData().ActiveSkill != null
			&& EvolutionBaseUnitDataWindow.GetUnitData().ActiveSkill.UnitSkillGroupID.HasValue
			&& EvolutionUnitDataWindow.GetUnitBaseData().ActiveSkill.UnitSkillGroupID.HasValue)
			{
				// スキルレベルに引継ぎが不要な場合
				if (EvolutionBaseUnitDataWindow.GetUnitData().ActiveSkill.UnitSkillGroupID == EvolutionUnitDataWindow.GetUnitBaseData().ActiveSkill.UnitSkillGroupID)
				{
					// スキルIDに引継ぎが不要な場合
					if (EvolutionBaseUnitDataWindow.GetUnitData().ActiveSkill.ID == EvolutionUnitDataWindow.GetUnitBaseData().ActiveSkill.ID)
					{
						// 進化確認ポップアップを出さず進化通信を開始させる
						StartEvolutionCommunication();
						// Same skill group and same skill ID means nothing changes, so the request
						// starts with no confirmation. If either unit has no active skill or no
						// group ID, execution falls through to the direct request below.
						return;
					}
					// スキルIDに引継ぎが必要な場合（置き換わるスキルLvアップスキルである）、ポップアップを通知
					else
					{
						// Same group with a different skill ID shows the takeover popup with true.
						// The request then waits for OnCloseTakeoverCheckPopUp.
						CreateTakeoverCheckPopUp(EvolutionBaseUnitDataWindow.GetUnitData().ActiveSkill.Name, EvolutionUnitDataWindow.GetUnitBaseData().ActiveSkill.Name, true);
						return;
					}
				}
				// スキルレベルに引継ぎが必要な場合、ポップアップを通知
				else
				{
					// A different skill group shows the takeover popup with false.
					CreateTakeoverCheckPopUp(EvolutionBaseUnitDataWindow.GetUnitData().ActiveSkill.Name, EvolutionUnitDataWindow.GetUnitBaseData().ActiveSkill.Name, false);
					return;
				}
			}
			// バトルスキルを持っていない場合、進化確認ポップアップを出さず進化通信を開始させる
			StartEvolutionCommunication();
		}
		// 最大値以下もしくは、お金が足りていない時
		else
		{
			// 足りてない場合タイトルを代入しない
			var titleText = string.Empty;
			// The title stays empty. If the level is below max, the level message is shown even
			// when gold is also short, so the gold message appears only for a max-level unit.
			var messageText = DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.Level < DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.LevelMax ? Localization.Get("Formation_Evolution_InsufficientLvPopUp_Message") : Localization.Get("Formation_Evolution_InsufficientGoldPopUp_Message");
			var closeText = Localization.Get("Common_Close");
			CreateMessagePopUp(titleText, messageText, closeText, 26f, this.OnMessagePopUpCloseButtonClick, this.OnMessagePopUpClose);
		}
	}

	/// <summary>
	/// 進化成功APIが返ってきたら呼ばれるイベント
	/// </summary>
	void OnPutUnitsEvolvedSuccess(DRDataPlayerUnitInstance result)
	{
		// レスポンスで受け取ったユニットデータをグローバルデータに保持
		DRTemporaryGameData.EvolutionData.EvolutionAfterUnitData = result;

		// シーンフェード設定
		DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);

		// 演出テクスチャ読み込み
		DRSyntheticDirectionMaterialData.LoadUnitMaterials(DRSyntheticDirectionMaterialData.LoadType.Evolution);

		// 演出シーンへ遷移
		DRSceneTransCtrl.Inst.PushScene("EvolutionSyntheticDirectionScene", DRFadeManager.FadeType.DarkFadeLong);
	}

	/// <summary>
	/// ポップアップを閉じるイベントが起こった時
	/// </summary>
	public void OnMessagePopUpCloseButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Closes the popup whose settings CreateMessagePopUp stored last.
		DRPopUpUtility.Close(this.PopUpSetting);
	}

	/// <summary>
	/// ポップアップが閉じる時
	/// </summary>
	public void OnMessagePopUpClose()
	{

	}

	/// <summary>
	/// メッセージ1ボタンポップアップの作成
	/// </summary>
	/// <param name="Title">タイトル</param>
	/// <param name="Message">文章</param>
	/// <param name="Button1Text">1ボタンのテキスト</param>
	/// <param name="messageSize">文章のフォントサイズ</param>
	/// <param name="ClickDelg">ボタンタップ時のデリゲート</param>
	/// <param name="CloseDelg">閉じるボタンタップ時のデリゲート</param>
	private void CreateMessagePopUp(string Title, string Message, string Button1Text, float messageSize, DRCommonPopUpFrameBase.OnClickDelegateType ClickDelg, DRCommonPopUpUIBase.OnCloseDelegateType CloseDelg)
	{
		var setting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		setting.Title = Title;
		setting.Message = Message;
		setting.MessageSize = messageSize;
		setting.Button1Text = Button1Text;
		setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		// The back key acts as the single button, so it also closes through ClickDelg.
		setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

		setting.OnClickDelegate = ClickDelg;
		setting.OnCloseDelegate = CloseDelg;

		setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;

		// Kept so OnMessagePopUpCloseButtonClick can close this popup. A newer message popup
		// replaces it.
		this.PopUpSetting = setting;

		DRPopUpUtility.Add(setting);
	}

	/// <summary>
	/// スキルレベル引継ぎの有無を確認するポップアップの作成
	/// </summary>
	/// <param name="beforeSkillName">進化前ユニットのスキル名</param>
	/// <param name="afterSkillName">進化後ユニットのスキル名</param>
	/// <param name="isSkillLevelTakeover">スキルレベルの引継ぎが必要かどうか</param>
	private void CreateTakeoverCheckPopUp(string beforeSkillName, string afterSkillName, bool isSkillLevelTakeover)
	{
		// ポップアップオブジェクトを生成
		var popUp = DRUtility.Instantiate(EvolutionSkillLevelTakeoverCheckPopUpObj, base.gameObject.transform);

		// ポップアップの設定を準備
		var setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		// The popup is placed at the origin without centering, with a dark fade and Game priority.
		// Its close delegate decides whether the request is sent.
		setting.Panel = popUp.GetComponent<UIPanel>();
		setting.CenterPanel = false;
		setting.Location = new Vector2(0f, 0f);
		setting.UseDarkFade = true;
		setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		setting.OnCloseDelegate = OnCloseTakeoverCheckPopUp;

		// ポップアップにパラメータを渡し、初期化
		TakeoverPopUp = popUp.GetComponent<DRSkillLevelTakeoverCheckPopUp>();
		// Settings are assigned before Initialize and before the popup is added, so the popup
		// holds them from its first setup.
		TakeoverPopUp.Settings = setting;
		TakeoverPopUp.Initialize(beforeSkillName, afterSkillName, isSkillLevelTakeover);

		// ポップアップを作成
		DRPopUpUtility.Add(setting);
	}

	/// <summary>
	/// 覚醒スキル付与確認演出用ポップアップの作成
	/// </summary>
	/// <param name="arousalAbilityData">進化後ユニットのスキル情報</param>
	private void CreateArousalEvolutionCheckPopUp(DRDataArousalAbility arousalAbilityData)
	{
		// ポップアップオブジェクトを生成
		var popUp = DRUtility.Instantiate(ArousalEvolutionSkillCheckPopUpObj, base.gameObject.transform);

		// ポップアップの設定を準備
		var setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		setting.Panel = popUp.GetComponent<UIPanel>();
		setting.CenterPanel = false;
		setting.Location = new Vector2(0f, 0f);
		setting.UseDarkFade = true;
		setting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		// The request is sent on close only if the popup reports IsArousalEvolution. Otherwise
		// closing simply returns to this screen.
		setting.OnCloseDelegate = () =>
		{
			if (ArousalEvolutionCheckPopUp.IsArousalEvolution)
			{
				StartEvolutionCommunication();
			};
		};

		// ポップアップにパラメータを渡し、初期化
		ArousalEvolutionCheckPopUp = popUp.GetComponent<DRArousalEvolutionCheckPopUp>();
		ArousalEvolutionCheckPopUp.Settings = setting;
		ArousalEvolutionCheckPopUp.Initialize(arousalAbilityData);

		// ポップアップを作成
		DRPopUpUtility.Add(setting);
	}

	/// <summary>
	/// 進化に必要な料金が足りていない時のTweenを制御
	/// </summary>
	private void UpdateMoneyLabelTween()
	{
		// Without the calculate manager, the label keeps whatever color it last had.
		if (DRGlobalCalculateManager.Inst == null)
		{
			return;
		}

		if (EvolutionMoney > DRDataManager.Instance.EconomyManager.Gold)
		{
			// The color comes from a shared tween, so the cost flashes in step with other
			// insufficient-money labels.
			MoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
		}
		else
		{
			MoneyLabel.color = Color.white;
		}
	}
	#endregion

	#region private method

	/// <summary>
	/// チームコスト以上かどうかチェック
	/// </summary>
	/// <param name="partyUnitList">チーム別ユニットリスト</param>
	/// <param name="supportUnitList">チーム別サポートユニットリスト</param>
	/// <returns>チームコスト以上かどうか</returns>
	private bool CheckPartyCostOver(List<DRDataPlayerUnitInstance> partyUnitList, List<DRDataPlayerUnitInstance> supportUnitList)
	{
		// 現在のパーティリスト、サポートユニットリストから進化前ユニットのコストの合計を算出する
		int nowTeamCostTotal = 0;
		// チームにベースユニットが含まれているかどうかのフラグ
		bool isContainBaseUnitBySupport = false;
		// Main-party units add TotalCost and support units add only Cost. The base unit's share is
		// then swapped for the evolved unit's Cost.
		for (int i = 0; i < partyUnitList.Count; ++i)
		{
			if (partyUnitList[i] == null)
			{
				continue;
			}
			nowTeamCostTotal += partyUnitList[i].TotalCost;
		}
		if (supportUnitList != null)
		{
			for (int i = 0; i < supportUnitList.Count; ++i)
			{
				if (supportUnitList[i] == null)
				{
					continue;
				}
				nowTeamCostTotal += supportUnitList[i].Cost;
				if (supportUnitList[i].ID == DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID)
				{
					isContainBaseUnitBySupport = true;
				}
			}
		}

		// 進化前コストの合計から、進化前ベースユニットのコストを減算し、進化後ユニットのコストを加算する
		nowTeamCostTotal -= isContainBaseUnitBySupport ? DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.Cost : DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.TotalCost;
		// For example, party TotalCosts of 10, 12 and 8 give 30. With a base TotalCost of 12, an
		// evolved Cost of 15 and a limit of 32, the result is 30 - 12 + 15 = 33, which is over. A
		// total equal to the limit passes, since the test is strictly greater.
		nowTeamCostTotal += DRTemporaryGameData.EvolutionData.EvolutionUnitData.Cost;

		// 進化前コストの合計と進化後コスト合計が編成可能コスト以上であるかどうか
		return (nowTeamCostTotal > DRDataManager.Instance.UserManager.Player.PartyCostMax);
	}

	/// <summary>
	/// スキルレベル引継ぎの有無を確認するポップアップを閉じる時
	/// </summary>
	private void OnCloseTakeoverCheckPopUp()
	{
		// ポップアップインスタンスが生成されていない場合は処理中止
		if (TakeoverPopUp == null)
		{
			// Closing before any takeover popup was created does nothing.
			return;
		}

		// ボタンが押された場合進化通信を開始
		if (TakeoverPopUp.IsYesButtonClick)
		{
			// Any close without the yes button leaves the player on this screen with no request.
			StartEvolutionCommunication();
		}
	}

	/// <summary>
	/// 進化通信開始
	/// </summary>
	private void StartEvolutionCommunication()
	{
		// 進化通信
		DRPutUnitsEvolvedNetworkCtrl networkCtrl =
			DRCommunicationManager.StartCommunication(ECommunicationType.PutUnitsEvolved) as DRPutUnitsEvolvedNetworkCtrl;

		// ベースユニットのIDを用意
		long baseUnitID = DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.ID;

		// 素材ユニットのIDリスト
		MaterialUnitId.Clear();

		// 選択状況を初期化する
		DRTemporaryGameData.SelectPartyUnitData.AllClear();

		// The ID list is cleared first, so a repeated call does not accumulate IDs. IDs are added
		// in slot order, and empty slots are skipped. The party selection state is cleared before
		// the request is sent.
		for (int i = 0; i < DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList.Count; ++i)
		{
			if (DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i] == null)
			{
				continue;
			}
			MaterialUnitId.Add(DRTemporaryGameData.EvolutionData.SelectEvolutionMaterialUnitList[i].ID);
		}

		// 合成結果イベント
		DRNetworkEvent<DRData.DRDataPlayerUnitInstance> resultDataEvent = new DRNetworkEvent<DRData.DRDataPlayerUnitInstance>();
		resultDataEvent.OnSuccess = OnPutUnitsEvolvedSuccess;

		// The request carries the base unit ID, the selected pattern ID and the material IDs.
		// Success runs OnPutUnitsEvolvedSuccess with the evolved unit.
		networkCtrl.Init(baseUnitID, DRTemporaryGameData.EvolutionData.SelectEvolutionPatternId, MaterialUnitId, resultDataEvent);
	}
	#endregion
}
