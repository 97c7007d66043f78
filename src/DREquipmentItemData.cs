/*
 * Shows one equipment entry in a selection list and handles its select and detail buttons.
 * SetEquipmentData stores the entry's data, the list manager, whether it can be equipped and its
 * index, then fills the labels, the icon and the sort value. Selecting depends on
 * DREquipmentSelectUIUtility.ListType. In the equip-selection list it stores the choice in
 * DRTemporaryGameData and changes scene. In the sale list it toggles the entry in the manager's
 * sale selection, up to 20 entries. FinishAddSlideData raises a flag that IsFinishedAddSlideData
 * reports.
 */
using UnityEngine;

/// =======================================
/// <summary>
/// 装備品アイテムデータ.
/// </summary>
/// =======================================
public class DREquipmentItemData : MonoBehaviour
{
	/// <summary>
	/// 装備品名ラベル.
	/// </summary>
	public UILabel								RefEquipmentNameLabel;

	/// <summary>
	/// HPの表示ラベル.
	/// </summary>
	public UILabel								RefHpValueLabel;

	/// <summary>
	/// 攻撃力の表示ラベル.
	/// </summary>
	public UILabel								RefAttackValueLabel;

	/// <summary>
	/// 回復力の表示ラベル.
	/// </summary>
	public UILabel								RefRecoveryValueLabel;

	/// <summary>
	/// コストの表示ラベル.
	/// </summary>
	public UILabel								RefCostValueLabel;

	/// <summary>
	/// 装備制限の表示ラベル.
	/// </summary>
	public UILabel								RefEquipmentLimitLabel;

	/// <summary>
	/// 装備不可アイコン表示スプライト.	
	/// </summary>
	public UISprite								RefEquipImpossibleIconSprite;

	/// <summary>
	/// 装備不可暗転表示スプライト.
	/// </summary>
	public UISprite								RefEquipImpossibleDarkSprite;

	/// <summary>
	/// 装備品アイコンテクスチャ.
	/// </summary>
	public UITexture							RefEquipmentIconTexture;

	/// <summary>
	/// 選択ボタン.
	/// </summary>
	public UIButton								RefSelectButton;

	/// <summary>
	/// 選択数の表示エリア.
	/// </summary>
	public GameObject							RefSelectNumberObj;

	/// <summary>
	/// レアリティ表示エリア.
	/// </summary>
	public GameObject							RefRarityObj;

	/// <summary>
	/// レアリティ値ラベル.
	/// </summary>
	public UILabel								RefRarityValueLabel;

	/// <summary>
	/// ソートされているデータ情報表示.
	/// </summary>
	public UILabel								RefEquipmentSortDataLabel;

	/// <summary>
	/// 選択数の値.
	/// </summary>
	public UILabel								RefSelectNumberLabel;

	/// <summary>
	/// Tween親トランスフォーム.
	/// </summary>
	public Transform							RefTweenParentTransform;

	/// <summary>
	/// 装備している装備品情報.
	/// </summary>
	private DRData.DRDataUserEquipment						EquipmentData;

	/// <summary>
	/// 選択管理マネージャ.
	/// </summary>
	private DREquipmentSelectManager				EquipmentSelectManager;

	/// <summary>
	/// 装備品データが終わったか.
	/// </summary>
	private bool								IsFinishedAdd;

	/// <summary>
	/// 装備可能か判定.
	/// </summary>
	private bool								IsEquippable;

	/// <summary>
	/// リストの現在のインデックス.
	/// </summary>
	private int									NowIndex;


	/// <summary>
	/// 装備品データが終わったか.
	/// </summary>
	public bool IsFinishedAddSlideData
	{
		// Stays false until FinishAddSlideData sets it. Nothing in this class clears it again.
		get
		{
			return IsFinishedAdd;
		}
	}

	/// <summary>
	/// 情報を設定する.
	/// </summary>
	/// <param name="equipmentData">装備品データ.</param>
	/// <param name="isEquippable">装備可能フラグ.</param>
	/// <param name="equipmentSelectManager">Equipment select manager.</param>
	/// <param name="nowIndex">Now index.</param>
	public void SetEquipmentData(DRData.DRDataUserEquipment equipmentData, bool isEquippable, DREquipmentSelectManager equipmentSelectManager, int nowIndex)
	{
		// The same true flag is passed to all four stat labels.
		bool								isDefault	= true;

		// The fields are stored before the null check, so CheckEquippable and GetNowIndex stay
		// valid even for an empty entry.
		EquipmentData							= equipmentData;
		EquipmentSelectManager					= equipmentSelectManager;
		IsEquippable							= isEquippable;
		NowIndex								= nowIndex;

		// With no data, the labels and icon keep whatever they showed before.
		if (EquipmentData == null)
		{
			return;
		}

		// ソートされているパラメータのデータの設定.
		InitializeEquipmentSortParameterUI();

		// 装備Nameの設定.
		RefEquipmentNameLabel.text				= EquipmentData.MasterEquipMent.EquipmentName;

		// 装備可能により、暗転アイコンを表示するかどうか決定する.
		RefEquipImpossibleDarkSprite.gameObject.SetActive(IsEquippable != true);
		// An entry that cannot be equipped gets both the dark overlay and the icon, and its select
		// button is disabled.
		RefEquipImpossibleIconSprite.gameObject.SetActive(IsEquippable != true);

		RefSelectButton.isEnabled				= IsEquippable;

		// 装備アイコンテクスチャの設定.
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexEquipmentIcon, EquipmentData.MasterEquipMent, RefEquipmentIconTexture );

		// パラメータの設定.
		int		originValue	= 0;
		// Each stat is shown with a zero origin in white. The cost label also passes false.
		DRCommonUIUtility.SettingCorrectionParameters( RefHpValueLabel, EquipmentData.MasterEquipMent.Hp,								originValue, Color.white, isDefault );
		DRCommonUIUtility.SettingCorrectionParameters( RefAttackValueLabel, EquipmentData.MasterEquipMent.Attack,						originValue, Color.white, isDefault );
		DRCommonUIUtility.SettingCorrectionParameters( RefRecoveryValueLabel, EquipmentData.MasterEquipMent.RecoveryCapacity,			originValue, Color.white, isDefault );
		DRCommonUIUtility.SettingCorrectionParameters( RefCostValueLabel, EquipmentData.MasterEquipMent.Cost,						originValue, Color.white, isDefault, false );

		RefEquipmentLimitLabel.text				= EquipmentData.MasterEquipMent.LimitDescription;

		// 所持している装備品から遷移したときは、選択ボタンを表示しないようにする.
		RefSelectButton.gameObject.SetActive(DREquipmentSelectUIUtility.ListType != DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment);
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	public void FinishAddSlideData()
	{
		IsFinishedAdd				= true;
	}

	/// <summary>
	/// 選択ボタンを押したとき.
	/// Inspectorにて設定.
	/// </summary>
	public void OnSelectButtonClick()
	{
		switch ( DREquipmentSelectUIUtility.ListType )
		{
			// 装備変更から選択している装備品データの設定.
			case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
				// Stored before the scene change, so the attach screen reads this entry as its
				// chosen equipment.
				DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData				= EquipmentData;
				// With no target unit yet, the unit select scene opens and returns to the
				// equipment select scene.
				if( DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData == null )
				{
					DRUnitSelectUIUtility.SetUpUnitSelectUI(DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
					                                        DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase,
					                                        "EquipmentSelectScene",
					                                        "Formation_UnitSelect_Equipment_Unit");
					DRCommonUIUtility.ChangeScene( "UnitSelectScene",
					                               EquipmentSelectManager.RefSlideFadeUIData );
				}
				else
				{
					DRCommonUIUtility.ChangeScene( "AttachEquipScene",
					                               EquipmentSelectManager.RefSlideFadeUIData );
				}
				break;

			case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
				// 既に追加されているとき.
				if (EquipmentSelectManager.CheckAddedSaleEquipmentDataList(EquipmentData))
				{
					RefSelectNumberObj.SetActive(false);
					EquipmentSelectManager.RemoveSelectedSaleEquipment(EquipmentData);
					EquipmentSelectManager.RefreshEquipmentListData();
				}
				else
				{
					// 売却の際、20件まで.
					if (EquipmentSelectManager.GetSelectedSaleEquipmentDataNum() >= 20)
					{
						return;
					}

					RefSelectNumberObj.SetActive(true);
					// The label shows the number returned by AddSaleEquipmentData.
					RefSelectNumberLabel.text = EquipmentSelectManager.AddSaleEquipmentData(EquipmentData).ToString();
				}
				break;
		}
	}

	/// <summary>
	/// 装備品詳細ボタンを押したとき.
	/// </summary>
	public void OnEquipmentDetailButtonClick()
	{
		// The detail scene opens with the equipment select scene as its return target.
		DRCommonUIUtility.ChangeEquipmentDetailScene("EquipmentSelectScene", EquipmentData);
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
	}

	/// <summary>
	/// 選択数の設定.
	/// </summary>
	/// <param name="isSelected"></param>
	/// <param name="number"></param>
	public void SettingSelectNumber(bool isSelected, int number)
	{
		// The number is written even when the badge is hidden.
		RefSelectNumberObj.SetActive(isSelected);
		RefSelectNumberLabel.text							= number.ToString();
	}

	/// <summary>
	/// 装備可能か判定.
	/// </summary>
	/// <returns></returns>
	public bool CheckEquippable()
	{
		return IsEquippable;
	}

	/// <summary>
	/// 現在のインデックス取得.
	/// </summary>
	/// <returns></returns>
	public int GetNowIndex()
	{
		return NowIndex;
	}

	/// <summary>
	/// ソートされているパラメータのデータの設定.
	/// </summary>
	private void InitializeEquipmentSortParameterUI()
	{
		// 装備品データ値の取得. 指定していないソートタイプのときは、-1が返ってくる.
		int equipmentParameterValue			= DRCommonUIUtility.GetEquipmentDataValue(EquipmentData, EquipmentSelectManager.RefSortButtonManager.NowSortType);

		// A value of -1 means the current sort type has no value, so both the rarity area and the
		// sort label are cleared.
		if (equipmentParameterValue < 0)
		{
			// エラー値のため、データを表示しない. 実装不備でも映ってほしくないため.
			RefRarityObj.SetActive(false);
			RefEquipmentSortDataLabel.text					= string.Empty;
		}
		else if (EquipmentSelectManager.RefSortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			// レアリティのデータを設定する.
			RefRarityObj.SetActive(true);
			// The rarity sort fills the rarity area and leaves the sort label as it was.
			RefRarityValueLabel.text						= equipmentParameterValue.ToString();
		}
		else
		{
			// Any other sort writes its value to the sort label and leaves the rarity area as it
			// was.
			RefEquipmentSortDataLabel.text					= equipmentParameterValue.ToString();
		}
	}
}
