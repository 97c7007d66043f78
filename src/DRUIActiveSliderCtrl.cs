/*
 * Keeps a slider icon and a hand hint aligned horizontally with the active player unit on screen.
 * After the tutorials, the hand is shown with its tween whenever the player is not giving input.
 * UpdateSlider runs in LateUpdate unless ManualUpdateSlider is set, in which case a manager must
 * call it. Show and IsShow work on a shared root object.
 */
using UnityEngine;

/// <summary>
/// メインスライダー制御クラス
/// </summary>
/// <remarks>
/// メインスライダーの制御を実行
/// </remarks>
[RequireComponent(typeof(UISprite))]
public class DRUIActiveSliderCtrl : MonoBehaviour
{
	//	コンポーネント

	//	メインスライダーのアイコン
	public GameObject	RefUIActiveSliderIcon;

	//	タッチを促す手のアイコン
	public GameObject	RefUIHandIcon;

	//	移動を促す時の矢印アイコン
	public GameObject	RefUIArrow;

	//	処理が共通の UI 達を含む親オブジェクト
	public GameObject RefUIActiveSliderRoot;

	//  マネージャから手動で
	//  アップデートさせるならオンに
	public bool	ManualUpdateSlider	= false;

	//	スライダーの通常状態
	private Vector3 SpriteLocalPos;
	
	/// <summary>
	/// This is only fetched when all tutorials are finished; otherwise it stays null and the tween
	/// steps are skipped.
	/// </summary>
	private TweenPosition HandTween;
	
	/// <summary>
	/// This holds the previous frame's input state, which starts as false.
	/// </summary>
	private bool IsInputting;

	/// <summary>
	/// 表示 / 非表示
	/// </summary>
	public void Show ( bool isEnable )
	{
		// SetActive is only called when the state actually changes.
		if(RefUIActiveSliderRoot.activeSelf != isEnable) {
			RefUIActiveSliderRoot.SetActive(isEnable);
		}
	}
	
	/// <summary>
	/// 表示状態
	/// </summary>
	public bool IsShow()
	{
		return RefUIActiveSliderRoot.activeSelf;
	}

	//	フィールド初期化
	private void Awake ()
	{
		// The starting y and z are kept for later, while x follows the player.
		SpriteLocalPos = RefUIActiveSliderIcon.transform.localPosition;
		
		if ( ! DRTutorialUtility.IsEndAllTutorial() ) {
			SetActiveHandIcon( false );
		} else {
			HandTween = RefUIHandIcon.GetComponentInChildren<TweenPosition>();
		}
	}

	/// <summary>
	///  LateUpdate はすべての更新が終わってから処理される
	/// </summary>
	private void LateUpdate ()
	{
		// Running in LateUpdate means the player position used has already moved this frame.
		if ( ! ManualUpdateSlider ) UpdateSlider();
	}

	/// <summary>
	/// スライダー位置と可視制御を同時に更新する
	/// </summary>
	public void UpdateSlider ()
	{
		//  スライダーのアイコンの表示位置を更新する
		//  プレイヤーユニットの位置が null で死亡時はこれを実行しない
		if ( DRPlayerManager.Inst == null || DREnemyManager.Inst == null ) {
			return;
		}
		
		if(DRPlayerManager.Inst.ActivePlayerCtrl) {
			Vector3 worldPos = DRPlayerManager.Inst.ActivePlayerCtrl.transform.position;
			// Only the screen x is used, so the icons slide sideways at a fixed height.
			Vector3 screenPos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, worldPos);
			Vector3 localPos = new Vector3(screenPos.x, SpriteLocalPos.y, SpriteLocalPos.z);
			RefUIActiveSliderIcon.transform.localPosition = localPos;
			RefUIHandIcon.transform.localPosition = localPos;	
		}


		//	ゲーム開始からタッチ入力することが一回以上ある状態にならないと
		//	以下の処理は行わない
		if ( ! DRTutorialUtility.IsEndAllTutorial() ) {
			return;
		}

        // 時間が止まっているときはどうしようもないので入力情報をみずにハンド芸を止める
        if (DRTime.Paused) {
            // While time is paused the hand is hidden, whatever the input.
            SetActiveHandIcon(false);
            return;
        }

		bool isInputting = DRUtility.IsPlayerInputting();
		
		//  入力状態が変わらないなら処理をしない
		if ( IsInputting != isInputting ) {
			
			// The hand appears when input stops and hides when input starts; lifting a finger
			// shows it and replays the tween from the beginning.
			SetActiveHandIcon( ! isInputting );
			
			if ( HandTween != null ) {
				if ( ! isInputting ) {
					HandTween.ResetToBeginning();
				}
				// The tween plays forward when input stops and in reverse when input starts.
				HandTween.Play( ! isInputting ); 
			}
		}
		
		IsInputting = isInputting;
	}


	/// <summary>
	/// ハンドアイコンの可視切り替え
	/// </summary>
	private void SetActiveHandIcon ( bool isActive )
	{
		// SetActive is only called when the visibility actually changes.
		if(RefUIHandIcon.activeSelf != isActive) {
			RefUIHandIcon.SetActive(isActive);
		}
	}
}
