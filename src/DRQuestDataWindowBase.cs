/*
 * Base behaviour for one entry in a quest selection list. Once its scroll tween has finished, it
 * lets a special mover place it every frame. When it is selected, it tells the owning list manager
 * to slide out and then asks its scene changer to switch scenes. SetQuestListParam links the entry
 * to its manager and passes the manager's slide/fade data to the scene changer. Derived windows
 * use the icon and name helpers to fill their labels.
 */
using UnityEngine;
using System.Collections.Generic;
using SpicyPixel;
using SpicyPixel.Threading;

/// <summary>
/// ミッション選択画面のボタン基底クラス
/// </summary>
public class DRQuestDataWindowBase : MonoBehaviour
{
	#region Public Attribute

	/// <summary>
	/// Set only through SetQuestListParam, so it stays null until then; OnSelectQuest tolerates
	/// that null.
	/// </summary>
	public DRQuestDataListManagerBase RefListManager { get; private set; }

	#endregion


	#region Protected Attribute

	/// <summary>
	/// スクロールのTween
	/// </summary>
	[SerializeField]
	protected TweenPosition RefTweenPos = null;

	/// <summary>
	/// 決めたクエストのデータを受け取ってシーン遷移
	/// </summary>
	[SerializeField]
	protected DRSceneChange RefSceneChanger = null;

	/// <summary>
	/// 最初のboudsを取る
	/// </summary>
	[SerializeField]
	protected DRQuestDataSpecialMover RefSpecialMover = null;

	/// <summary>
	/// クエストの名前
	/// </summary>
	[SerializeField]
	protected UILabel RefQuestNameLabel = null;

	/// <summary>
	/// クエストの名前（先頭の1文字）
	/// </summary>
	[SerializeField]
	protected UILabel RefQuestHeadNameLabel = null;
	#endregion


	#region Public Functions

	void LateUpdate()
	{
		// Positioning waits while the scroll tween is still playing, so the tween and the mover
		// never move the entry in the same frame. Without a special mover there is nothing to
		// update.
		if( RefTweenPos.enabled || RefSpecialMover == null )
		{
			return;
		}

		PositionUpdate();
	}

	/// <summary>
	/// クエスト選択
	/// </summary>
	public virtual void OnSelectQuest()
	{
		if( RefListManager )
		{
			RefListManager.SetQuestDataOutMove();
		}

		RefSceneChanger.OnSceneChange();
	}

	/// <summary>
	/// クエストリストをセットする
	/// </summary>
	/// <param name="ListManager"></param>
	public void SetQuestListParam( DRQuestDataListManagerBase ListManager )
	{
		RefListManager = ListManager;
		RefSceneChanger.SlideFadeUIData = ListManager.RefSlideFadeUIData;
	}

	public virtual void PositionUpdate()
	{
		RefSpecialMover.PositionUpdate();
	}

	/// <summary>
	/// 特定移動を計算を自分で書き込むかどうかのセット
	/// </summary>
	public void AutoCalculateSpecialMove( bool enable )
	{
		RefSpecialMover.SetAutoCalcPos( enable );
	}

	/// <summary>
	/// 特定移動の座標計算（簡易版）
	/// </summary>
	/// <returns></returns>
	public float CalculateSpecialMovePosition()
	{
		RefSpecialMover.InitializeIndex();
		return RefSpecialMover.CalcSlidePosX();
	}

	#endregion


	#region Protected Functions

	/// <summary>
	/// 属性に合わせたスプライトを持ってくる
	/// </summary>
	/// <returns>属性名</returns>
	protected string GetElementAreaIconName( DRData.EElement type )
	{

		// Starts as the None sprite, so an element value with no case below still gets a valid
		// icon name.
		string kSpriteName = "Quest_AreaIcon_None";

		switch( type )
		{
			case DRData.EElement.Fire:
				{
					kSpriteName = "Quest_AreaIcon_Fire";
				}
				break;

			case DRData.EElement.Water:
				{
					kSpriteName = "Quest_AreaIcon_Water";
				}
				break;

			case DRData.EElement.Wood:
				{
					// Wood maps to the sprite named Leaf.
					kSpriteName = "Quest_AreaIcon_Leaf";
				}
				break;

			case DRData.EElement.Light:
				{
					kSpriteName = "Quest_AreaIcon_Light";
				}
				break;

			case DRData.EElement.Dark:
				{
					kSpriteName = "Quest_AreaIcon_Dark";
				}
				break;

			case DRData.EElement.None:
				{
					kSpriteName = "Quest_AreaIcon_None";
				}
				break;
		}

		return kSpriteName;
	}

	/// <summary>
	/// 名前データの設定
	/// </summary>
	/// <param name="questName"></param>
	protected void SettingQuestNameData( string questName )
	{
		// questName must have at least one character. Its first character goes to the head label
		// and the rest to the main label, so "Forest" gives "F" and "orest". An empty string makes
		// the index on the next line throw.
		string kTextWithoutHead = questName;
		string kTextHead = questName[0].ToString();

		kTextWithoutHead = kTextWithoutHead.Remove( 0, 1 );

		RefQuestHeadNameLabel.text = kTextHead;
		RefQuestNameLabel.text = kTextWithoutHead;

		Vector3 kLabelPos = RefQuestHeadNameLabel.transform.localPosition;
		float offset = kLabelPos.x + RefQuestHeadNameLabel.width;
	}

	#endregion
}
