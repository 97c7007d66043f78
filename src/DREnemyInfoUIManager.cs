/*
 * Shows level or class information over each enemy in the current wave, as a toggle. Each press of
 * the info button cycles Type through None, Level, Class and back to None, then Setup rebuilds the
 * display. Create walks the wave's lesser, support, servant and escape lists and fills pooled info
 * objects in order by Index. It instantiates a new object when the pool is too short and reuses
 * one otherwise. SetActive then hides unused slots and shows either the label or the icon. Reset
 * hides everything, and runs on disable, at scene finish and when Type is None.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 敵情報UIのマネージャー
/// </summary>
public class DREnemyInfoUIManager : MonoBehaviour
{
	/// <summary>
	/// 敵情報の種類
	/// </summary>
	private enum InfoType
	{
		None	= 0,
		Level	= 1,
		Class	= 2,
	}

	[SerializeField] GameObject RefEnemyInfoPf;
	[SerializeField] UISprite	RefInfoButtonObj;
	[SerializeField] UILabel	RefInfoTypeLabelObj;

	/// <summary>
	/// These three lists are parallel: the same index holds one info object, its icon sprite and
	/// its level label.
	/// </summary>
	private List<GameObject> InfoList = new List<GameObject>();
	private List<UISprite>	IconSprite = new List<UISprite>();
	private List<UILabel>	LevelLabel = new List<UILabel>();

	/// <summary>表示している情報の種類</summary>
	private InfoType Type;

	/// <summary>使用中のオブジェクトのインデックス</summary>
	private int Index;

	// 多言語テキストデータ
	private static string LevelString;
	private static string ClassString;

	//-----------------------------------
	// 初期化
	//-----------------------------------
	void Start()
	{
		// The strings are static, so every instance shares the values fetched by the last Start.
		LevelString = Localization.Get( "Battle_EnemyInfo_Type_Level" );
		ClassString = Localization.Get( "Battle_EnemyInfo_Type_Class" );
	}

	/// <summary>
	/// シーン完了時に呼ばれます
	/// </summary>
	void OnFinishScene()
	{
		Reset();
	} // OnFinishScene()

	//-----------------------------------
	// オブジェクト有効化
	//-----------------------------------
	void OnEnable()
	{
		// Re-enabling brings back the mode that was chosen before the object was disabled.
		if( Type == InfoType.None )
		{
			Reset();
		}
		else
		{
			Setup();
		}
	}

	//-----------------------------------
	// オブジェクト無効化
	//-----------------------------------
	void OnDisable()
	{
		Reset();
	}

	/// <summary>
	/// 敵情報ボタンが押された
	/// </summary>
	public void OnEnemyInfo()
	{
		// Cycles None to Level to Class and back to None, logging each new mode.
		switch( Type )
		{
		case InfoType.None:
			JALMEVIOAnalytic.Log( JALMEVIOAnalytic.BATTLE, "Enemy Info : Level" );
			Type = InfoType.Level;
			break;
		case InfoType.Level:
			JALMEVIOAnalytic.Log( JALMEVIOAnalytic.BATTLE, "Enemy Info : Class" );
			Type = InfoType.Class;
			break;
		case InfoType.Class:
			JALMEVIOAnalytic.Log( JALMEVIOAnalytic.BATTLE, "Enemy Info : None" );
			Type = InfoType.None;
			break;
		}

		Setup();
	}

	/// <summary>
	/// 初期セットアップ
	/// </summary>
	private void Setup()
	{
		// オブジェクトの生成
		Create();

		// オブジェクトの有効化
		SetActive();

		if( Type == InfoType.None )
		{
			RefInfoButtonObj.spriteName = "Battle_Button_Info_Off";
		}
		else
		{
			// The label names the mode in the localized text fetched in Start.
			RefInfoTypeLabelObj.text = (Type == InfoType.Level)? LevelString : ClassString;
			RefInfoButtonObj.spriteName = "Battle_Button_Info_On";
		}
	}

	//-----------------------------------
	// 敵情報オブジェクトの生成
	//-----------------------------------
	private void Create()
	{
		DREnemyManager.EnemyWaveInfo	wave	= DREnemyManager.Inst.WaveInfo;
		// Starting again from slot 0 lets the objects built for earlier waves be reused.
		Index = 0;

		// 雑魚敵
		for( int i=0 ; i<wave.AppearedLesserInfos.Count ; i++ )
		{
			if( wave.AppearedLesserInfos[i] == null )
			{
				continue;
			}

			// Enemies take slots in the order lesser, support, servants, escaped.
			CreateInfo( wave.AppearedLesserInfos[i].Ctrl );
		}

		// 怪獣
		if( wave.AppearedSupportInfo != null )
		{
			CreateInfo( wave.AppearedSupportInfo.Ctrl );
		}

		// ボス
		for( int i=0 ; i<wave.AppearedServants.Count ; i++ )
		{
			if( wave.AppearedServants[i] == null )
			{
				continue;
			}

			CreateInfo( wave.AppearedServants[i].Ctrl );
		}

		// 逃げ情報を表示
		for( int i=0 ; i<wave.EscapeInfos.Count ; i++ )
		{
			if( wave.EscapeInfos[i] == null )
			{
				continue;
			}

			CreateInfo( wave.EscapeInfos[i] );
		}
	}

	/// <summary>
	/// 敵情報オブジェクトの生成
	/// </summary>
	private void CreateInfo( DREnemyCtrlBase enemy )
	{
		// 死亡中の場合は作らない
		if( enemy.IsDying == true )
		{
			// A dying enemy does not take a slot, because Index is not advanced.
			return;
		}

		// オブジェクトの生成
		if( InfoList.Count - 1 < Index )
		{
			// インスタンス化
			GameObject infoObj = DRUtility.Instantiate( RefEnemyInfoPf, transform );

			// 座標を設定
			infoObj.transform.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, enemy.transform.position );

			// レベル表示オブジェクトを取得
			UISprite	iconSprite	= infoObj.GetComponentInChildren<UISprite>();
			// A new object takes its icon and label from the first UISprite and UILabel found in
			// the prefab instance.
			iconSprite.spriteName = DRUtility.GetClassIconSpriteName( enemy.EnemyUnitData.Class );

			// 確認しやすくするためにボーナスモードのときはアイコンを非表示にする
			if( enemy.EnemyUnitData.Class == DRData.EClass.Bonus )
			{
				// Making the icon transparent hides it for Bonus-class enemies while the object
				// stays active.
				Color transparent = iconSprite.color; transparent.a = 0;
				iconSprite.color = transparent;
			}

			// 文字を設定
			UILabel		levelLabel	= infoObj.GetComponentInChildren<UILabel>();
			// Appends the level to whatever text the prefab label already carries.
			levelLabel.text += enemy.EnemyBattleInfo.Level;

			// リストに追加
			InfoList.Add( infoObj );
			// All three lists are appended together so their indices stay aligned.
			IconSprite.Add( iconSprite );
			LevelLabel.Add( levelLabel );
		}
		// 使用済みオブジェクトを再利用
		else
		{
			// 座標を設定
			InfoList[Index].transform.localPosition = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, enemy.transform.position );
			IconSprite[Index].spriteName = DRUtility.GetClassIconSpriteName( enemy.EnemyUnitData.Class );
			// A reused slot replaces the label text with "Lv.", a line break and the level.
			LevelLabel[Index].text = "Lv.\n" + enemy.EnemyBattleInfo.Level;

			// 確認しやすくするためにボーナスモードのときはアイコンを非表示にする
			Color transparent = IconSprite[Index].color;
			// The alpha is set both ways because a reused slot may still be transparent from a
			// Bonus enemy.
			transparent.a = (enemy.EnemyUnitData.Class == DRData.EClass.Bonus)? 0 : 1;
			IconSprite[Index].color = transparent;
		}

		// カウントを加算
		++Index;
	}

	/// <summary>
	/// 敵情報オブジェクトの有効化
	/// </summary>
	private void SetActive()
	{
		// 使用していないオブジェクトを非表示
		for( int i=Index ; i<InfoList.Count ; i++ )
		{
			// Slots past Index were used by a larger wave before and are hidden here.
			if( InfoList[i] != null )
			{
				InfoList[i].SetActive( false );
			}
		}

		// アクティブ状態の変更
		if( Type == InfoType.None )
		{
			// In None mode everything is hidden, including slots below Index.
			Reset();
		}
		else if( Type == InfoType.Level )
		{
			// Only the first Index slots are shown; leftovers from a larger wave are hidden
			// above.
			for( int i=0 ; i<Index ; i++ )
			{
				if( InfoList[i] == null )
				{
					continue;
				}

				InfoList[i].SetActive( true );
				// Level mode shows the label and hides the icon; Class mode below does the
				// reverse.
				IconSprite[i].gameObject.SetActive( false );
				LevelLabel[i].gameObject.SetActive( true );
			}
			RefInfoTypeLabelObj.gameObject.SetActive( true );
		}
		else if( Type == InfoType.Class )
		{
			for( int i=0 ; i<Index ; i++ )
			{
				if( InfoList[i] == null )
				{
					continue;
				}

				InfoList[i].SetActive( true );
				IconSprite[i].gameObject.SetActive( true );
				LevelLabel[i].gameObject.SetActive( false );
			}
			RefInfoTypeLabelObj.gameObject.SetActive( true );
		}
	}

	/// <summary>
	/// 敵情報オブジェクトをリセットします
	/// </summary>
	private void Reset()
	{
		// Null entries are skipped, such as objects destroyed along with the scene.
		for( int i=0 ; i<InfoList.Count ; i++ )
		{
			if( InfoList[i] == null )
			{
				continue;
			}

			IconSprite[i].gameObject.SetActive( false );
			LevelLabel[i].gameObject.SetActive( false );
			InfoList[i].SetActive( false );
		}
		RefInfoTypeLabelObj.gameObject.SetActive( false );
	}
}
