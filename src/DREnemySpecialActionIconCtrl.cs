/*
 * Animates an icon over an enemy in three TweenScale stages: start, loop and end. Setup binds the
 * enemy and offsets the icon by unit size and icon type. Play activates the object and resets the
 * loop and end tweens, then scales in from 0 to 1. The start tween's finish callback either starts
 * the loop or calls End. End shrinks from the current scale, and OnEndScaleFinished deactivates
 * the object. Each LateUpdate follows the enemy's screen position and ends the icon once the enemy
 * is null or dying. Update pauses and resumes the tweens whenever the enemy-unit clock stops or
 * restarts.
 */
using UnityEngine;


/// <summary>
/// 敵の特殊行動アイコンを管理するコントロールクラスです。
/// </summary>
public class DREnemySpecialActionIconCtrl : MonoBehaviour
{
	public enum IconType
	{
		SpecialAction = 0,
		ReactSkill,
		Danger,
	};

	private enum PlayState
	{
		Start = 0,
		Loop,
		End,
	};

	[SerializeField] TweenScale 	RefStartScale	= null;
	[SerializeField] TweenScale 	RefLoopScale	= null;
	[SerializeField] TweenScale 	RefEndScale		= null;
	[SerializeField] GameObject 	RefIconObj		= null;
	
	private bool IsUseLoop = true;
	private bool IsActive = false;
	/// <summary>
	/// Saved enabled state of the start, loop and end tweens, at indices 0, 1 and 2.
	/// </summary>
	private bool[] IsPlay = new bool[ 3 ];
	private Vector3 CorrectionPosition = new Vector3( 0f, 0f, 0f );
	private PlayState State = PlayState.Start;

	private DREnemyCtrlBase			EnemyCtrl = null;
	private IconType				IconTypeID = IconType.SpecialAction;

	void Update()
	{
		CheckActive();
	} 

	void LateUpdate()
	{
		// This is checked every frame, and End guards itself with State, so repeated calls start
		// the end tween only once.
		if( EnemyCtrl == null || EnemyCtrl.IsDying == true )
		{
			End();
			return;
		}

		SetPosition();
	}

	/// <summary>
	/// Invoked by name through the callWhenFinished that Play sets.
	/// </summary>
	public void OnStartScaleFinished()
	{
		if( IsUseLoop == true )
		{
			if( RefLoopScale != null )
			{
				RefLoopScale.Play( true );
			}

			State = PlayState.Loop;
		}
		else
		{
			End();
		}
	}

	/// <summary>
	/// Deactivating the object also stops its Update and LateUpdate.
	/// </summary>
	public void OnEndScaleFinished()
	{
		gameObject.SetActive( false );
	}

	private void CheckActive()
	{
		// An enemy delta of zero or less means enemy time is frozen, so the tweens are paused; a
		// positive delta resumes them.
		float enemyDeltaTime = DRTime.deltaTime[ (int)DRTime.Group.EnemyUnit ];
		if( IsActive == true )
		{
			if( enemyDeltaTime <= 0.0f )
			{
				ChangeActive( false );
			}
		}
		else
		{
			if( 0.0f < enemyDeltaTime )
			{
				ChangeActive( true );
			}
		}
	}

	private void ChangeActive( bool isActive )
	{
		if( isActive == true )
		{
			if( RefStartScale != null )
			{
				RefStartScale.enabled = IsPlay[0];
			}
			if( RefLoopScale != null )
			{
				RefLoopScale.enabled = IsPlay[1];
			}
			if( RefEndScale != null )
			{
				RefEndScale.enabled = IsPlay[2];
			}
		}
		else
		{
			if( RefStartScale != null )
			{
				// Records which tweens were running before disabling them, so resuming re-enables
				// only those.
				IsPlay[0] = RefStartScale.enabled;
			}
			if( RefLoopScale != null )
			{
				IsPlay[1] = RefLoopScale.enabled;
			}
			if( RefEndScale != null )
			{
				IsPlay[2] = RefEndScale.enabled;
			}

			if( RefStartScale != null )
			{
				RefStartScale.enabled = RefLoopScale.enabled = RefEndScale.enabled = isActive;
			}
		}

		IsActive = isActive;
	}

	// エフェクトの生成.
	public void Setup( DREnemyCtrlBase enemy, IconType iconType ) 
	{
		EnemyCtrl = enemy;
		IconTypeID = iconType;
		CorrectionPosition = Vector3.zero;
		// The default danger size is 30×25 for M and S units. LL and L override it with larger
		// values.
		int dangerX = 30;
		int dangerY = 25;

		// Picks the offset by unit size. For example, L gives (22, 37), M gives (6, 7), and S
		// keeps zero.
		switch( EnemyCtrl.EnemyUnitData.Size ) 
		{
		case DRData.EUnitSize.LL:
			CorrectionPosition = new Vector3( 35f, 65f, 0f );
			dangerX = 50;
			dangerY = 45;
			break;
			
		case DRData.EUnitSize.L:
			CorrectionPosition = new Vector3( 22f, 37f, 0f );
			dangerX = 40;
			dangerY = 35;
			break;
			
		case DRData.EUnitSize.M:
			CorrectionPosition = new Vector3( 6f, 7f, 0f );
			break;

		case DRData.EUnitSize.S:
			break;
		}

		// オフセットを生成
		Vector3 iconScale = RefIconObj.transform.localPosition;
		Vector3 outputPos = Vector3.zero;

		switch( IconTypeID )
		{
		case IconType.Danger:
			// The danger icon moves 3 units down and is resized instead of being offset by unit
			// size.
			outputPos = new Vector3( iconScale.x, iconScale.y - 3f, iconScale.z );
			UISprite dangerSprite = RefIconObj.GetComponent<UISprite>();
			if( dangerSprite != null )
			{
				dangerSprite.SetDimensions( dangerX, dangerY );
			}
			break;

		case IconType.ReactSkill:
			// アイコンの位置をエネミーのサイズにあわせて調整
			outputPos = new Vector3( iconScale.x - CorrectionPosition.x, iconScale.y + CorrectionPosition.y, iconScale.z );
			break;

		case IconType.SpecialAction:
			// アイコンの位置をエネミーのサイズにあわせて調整
			outputPos = new Vector3( iconScale.x + CorrectionPosition.x, iconScale.y + CorrectionPosition.y, iconScale.z );
			break;
		}
		RefIconObj.transform.localPosition = outputPos;
	}

	/// <summary>アイコンを生成する</summary>
	public void Play( bool isUseLoop = true )
	{
		if( gameObject.activeSelf == false )
		{
			gameObject.SetActive( true );
		}

		// Without all three tweens, the object is shown but not animated.
		if( RefStartScale == null || RefLoopScale == null || RefEndScale == null )
		{
			return;
		}

		// Stops leftover loop or end tweens and rewinds them, so a replay starts clean.
		if( RefLoopScale.enabled == true )
		{
			RefLoopScale.ResetToBeginning();
			RefLoopScale.enabled = false;
		}

		if( RefEndScale.enabled == true )
		{
			RefEndScale.ResetToBeginning();
			RefEndScale.enabled = false;
		}

		RefStartScale.from = new Vector3( 0f, 0f, 0f );
		RefStartScale.to = new Vector3( 1f, 1f, 1f );
		RefStartScale.callWhenFinished = "OnStartScaleFinished";
		RefStartScale.ResetToBeginning();
		RefStartScale.Play( true );
		// Only the start tween is marked as playing.
		IsPlay[0] = true; IsPlay[1] = IsPlay[2] = false;

		IsUseLoop = isUseLoop;
		State = PlayState.Start;
	}

	/// <summary>ループを 一回過去に戻して 再生する</summary>
	public void ReplayLoop()
	{
		if( RefLoopScale != null )
		{
			RefLoopScale.Play( true );
		}
	} // ReplayLoop()

	/// <summary>ループを終了します</summary>
	public void StopLoop( Vector3 stopScale )
	{
		// Freezing applies only while looping. The icon is then held at stopScale.
		if( State != PlayState.Loop )
		{
			return;
		}
		
		if( RefLoopScale != null && RefLoopScale.enabled == true )
		{
			RefLoopScale.ResetToBeginning();
			RefLoopScale.enabled = false;
		}

		RefIconObj.transform.localScale = stopScale;
	}

	/// <summary>表示終わり</summary>
	public void End() 
	{
		if( State == PlayState.End )
		{
			// 既に終わっている
			return;
		}

		if( RefStartScale == null || RefLoopScale == null || RefEndScale == null )
		{
			return;
		}

		// The end tween starts from the current scale, so stopping mid-animation does not snap.
		RefEndScale.from = RefIconObj.transform.localScale;
		RefEndScale.ResetToBeginning();

		if( RefStartScale.enabled == true )
		{
			RefStartScale.enabled = false;
			RefStartScale.ResetToBeginning();
		}

		if( RefLoopScale.enabled == true )
		{
			RefLoopScale.enabled = false;
			RefLoopScale.ResetToBeginning();
		} 

		RefEndScale.Play( true );

		State = PlayState.End;
	}

	/// <summary>アピールが始まる</summary>
	public void StartAppeal()
	{
		if( RefStartScale == null )
		{
			return;
		}

		// Reuses the start tween to grow from 1 to 1.635. It clears the callback so finishing does
		// not start the loop or End; Play sets the callback again.
		RefStartScale.from = new Vector3( 1f, 1f, 1f );
		RefStartScale.to = new Vector3( 1.635f, 1.635f, 1f );
		RefStartScale.callWhenFinished = string.Empty;
		RefStartScale.ResetToBeginning();
		RefStartScale.Play( true );
	} // StartAppeal()

	/// <summary>座標を再設定する</summary>
	public void SetPosition() 
	{
		// HPバーの座標設定
		Vector3 pos = DRUtility.GetPositionToScreen( DRPhaseManager.Inst.Ref3DCamera, EnemyCtrl.transform.position );
		// The root follows the enemy with no offset; the size-based offset lives on the child icon
		// set in Setup.
		transform.localPosition = pos;
	} // SetPosition()

	/// <summary>スケールを再設定する</summary>
	public void ResetScale( Vector3 scale )
	{
		// Resizes the icon sprite to its pixel-perfect dimensions.
		RefIconObj.GetComponent<UISprite>().MakePixelPerfect();
	} // ResetScale()

	/// <summary>アイコンのスプライトを取得する</summary>
	public UISprite GetIconSprite() 
	{
		return RefIconObj.GetComponent<UISprite>();
	}
}
