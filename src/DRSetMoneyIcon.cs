/*
 * When the scene starts, a coroutine waits one frame at a time until the phase manager and its
 * quest group data exist. It then shows the special-point icon for Special quest groups that have
 * a special point table, and the money icon otherwise.
 */
using UnityEngine;
using System.Collections;
using DRData;

//	使用方法
//	1. UISpriteを持つオブジェクトをつける

/// <summary>
/// クエストグループによってアイコンを変える
/// アイコンは動的に変更を加えなくて済むようにここで統一
/// </summary>
public class DRSetMoneyIcon : MonoBehaviour {

	/// <summary>
	/// This sprite's name is replaced once the quest group is known.
	/// </summary>
	[SerializeField]
	private UISprite RefUISprite;				//	状態を切り替えるスプライト
	
	//	フィールド
	public static bool IsUseSpecialPointDebug = false;

	//	シーン開始時に呼ばれる
	void OnStartScene () {
		//	StartSceneで呼び出す
		StartCoroutine(SetIconTexture());
	}

	/// <summary>
	/// アイコン切り替え
	/// </summary>
	IEnumerator SetIconTexture () {
		// Yielding 0 waits one frame before checking again.
		while ( DRPhaseManager.Inst == null ) { yield return 0; }
		DRPhaseManager phase = DRPhaseManager.Inst;
		while ( phase.QuestGroupData == null ) { yield return 0; }

		// フィールドがあって、クエストグループが特別設定の場合
		bool IsEvent = ( phase.QuestGroupData.Type == DRData.EQuestType.Special ) && ( phase.QuestGroupData.SpecialPointTable != null );

		// フィールドがあればアイコン切り替え
		RefUISprite.spriteName = IsEvent ? "SpecialPoint01" : "Cmn_Icon_Money";
	}
}
