/*
 * Pushes the formation screen's sub-scenes onto the scene stack, with each public method serving
 * as a button handler. Every handler first checks the configured fade. For a slide fade, it hands
 * the slide-fade UI data to the fade utility before the push, so the fade has its target
 * coordinates when the transition starts. Handlers that lead to a unit or equipment list first
 * configure that list through static utilities (list type, selection mode, a scene name and a text
 * key). They also read or reset the selection state held in DRTemporaryGameData, which the next
 * scene reads.
 */
using UnityEngine;
using DRData;


/// <summary>
/// フォーメーションシーン遷移制御
/// </summary>
public class DRFormationBackButtonManager : MonoBehaviour
{
	/// <summary>
	/// シーン遷移演出
	/// </summary>
	public DRFadeManager.FadeType	FadeType;

	/// <summary>
	/// スライドフェードの遷移演出が選択されていた場合の座標を保持するUIデータ
	/// </summary>
	public DRUIMoveSceneStart	SlideFadeUIData;


	/// <summary>
	/// 強化（合成）先ユニット選択シーンへ遷移処理
	/// </summary>
	public void	OnReinforcedUnitSelectSceneChange()
	{
		// Only the slide fade needs coordinate data; other fade types push the scene without it.
		if( this.FadeType == DRFadeManager.FadeType.SlideFade )
		{
			DRFadeUtility.SetSlideFadeTargetData( this.SlideFadeUIData );
		}
		
		//選択したキャラクターの情報の初期化
		DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticMaterialUnitDataList.Clear();
		// The third argument names FormationTopScene here, the same value the top screen's
		// reinforce button passes for the same list.
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
		                                         DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase,
		                                         "FormationTopScene",
		                                         "Formation_UnitSelect_Base" );
		// The list UI must already be configured by the call above, because UnitSelectScene is
		// pushed immediately afterwards.
		DRSceneTransCtrl.Inst.PushScene( "UnitSelectScene" , this.FadeType , true , false );
	}


	/// <summary>
	/// 進化先ユニット選択シーンへ遷移処理
	/// </summary>
	public void	OnEvolutionUnitSelectSceneChange()
	{
		//キャラクター進化で選択したデータが存在しなければ、何もしない
		if( DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData == null )
		{
			// Without a selected base unit there is nothing to evolve, so neither the fade data
			// nor the scene stack is touched.
			return;
		}

		if( this.FadeType == DRFadeManager.FadeType.SlideFade )
		{
			DRFadeUtility.SetSlideFadeTargetData( this.SlideFadeUIData );
		}

		// Only an evolution table with exactly one entry takes the direct route. A null table,
		// zero entries or several entries all go to pattern selection. For example, a count of 3
		// opens EvolutionPatternSelectScene, while a count of 1 goes straight to unit selection.
		if( DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.EvolutionTable != null
		   &&DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.EvolutionTable.EvolutionList.Count == 1 )
		{
			//進化先が一つしかない場合、選択したユニット先を飛ばす
			DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
			                                         DRUnitSelectUIUtility.SelectTypeID.EvolutionBase,
			                                         "FormationTopScene",
			                                         "Formation_UnitSelect_Evolution" );
			DRSceneTransCtrl.Inst.PushScene( "UnitSelectScene" , this.FadeType , true , false );
		}
		else
		{
			// No list setup is done on this path; the pattern selection scene is pushed as is.
			DRSceneTransCtrl.Inst.PushScene( "EvolutionPatternSelectScene" , this.FadeType , true , false );
		}
	}
	
	
	/// <summary>
	/// 装備キャラクター選択シーンへ遷移処理
	/// </summary>
	public void	OnAttachEquipBaseUnitSelectSceneChange()
	{
		if( this.FadeType == DRFadeManager.FadeType.SlideFade )
		{
			DRFadeUtility.SetSlideFadeTargetData( this.SlideFadeUIData );
		}

		//装備が選択されていたらキャラクター選択画面にジャンプ
		if( DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null )
		{
			// Both branches clear the chosen target unit, so a target picked earlier never carries
			// into the new selection.
			DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();
			// Unlike the other branch, the scene name passed here is EquipmentSelectScene, since
			// an equipment is already chosen and only the wearer remains to be picked.
			DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
                                                     DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase,
                                                     "EquipmentSelectScene",
                                                     "Formation_UnitSelect_Equipment_Unit" );
			DRSceneTransCtrl.Inst.PushScene( "UnitSelectScene" , this.FadeType , true , false );
		}
		//選択されていなかったら装備一覧で選択からはじめる
		else
		{
			DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();
			// With no equipment chosen, the flow starts from the equipment list instead of the
			// unit list.
			DREquipmentSelectUIUtility.SetUpEquipmentSelectUI( DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment,
                                                               "FormationTopScene",
                                                               "Formation_EquipmentSelect_Select" );
			DRSceneTransCtrl.Inst.PushScene( "EquipmentSelectScene" , this.FadeType , true , false );
		}
	}
	
	
	/// <summary>
	/// ユニット画面へ遷移処理
	/// </summary>
	public void	OnUnitDetailSceneChange()
	{
		if( this.FadeType == DRFadeManager.FadeType.SlideFade )
		{
			DRFadeUtility.SetSlideFadeTargetData( this.SlideFadeUIData );
		}
		
		// No list setup or temporary data is needed before the unit detail scene.
		DRSceneTransCtrl.Inst.PushScene( "UnitDetailScene" , this.FadeType , true , false );
	}
}
