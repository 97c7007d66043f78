/*
 * Animates a trailing gauge behind a slider that has just changed. Each frame the two sliders are
 * compared; when they differ, the trail waits Delay seconds and then moves one slider toward the
 * other at Rate units per second until they meet, after which it goes idle again. For damage, Mine
 * follows Target; for recovery, Target follows Mine. IsDamage picks the direction,
 * SetTrailBarValue and SetTrailBarColor shape the trailing bar, and Reset and SyncImmediately jump
 * both sliders to a settled state.
 */
using UnityEngine;

/// <summary>
/// ゲージがごっそり減ったときに、残像っぽく減っているゲージが表示されるやつ
/// </summary>
public class DRUIGaugeTrail : MonoBehaviour
{
	/// <summary>
	/// 内部ステート
	/// </summary>
	private enum EState
	{
		/// <summary>
		/// 待機
		/// </summary>
		Idle,

		/// <summary>
		/// 減りを待っている中
		/// </summary>
		Delay,

		/// <summary>
		/// 減っている中
		/// </summary>
		Chase,		// ダメージをおって減っている

		/// <summary>
		/// 回復中
		/// </summary>
		ChaseRecover,		// 回復をおって増えている
	};

// -------------------------------------------------------------------
// インスペクタから参照するもの
// -------------------------------------------------------------------
	
	public UISlider RefUISliderMine; ///< 自分の値を示すUISlider
	public UISlider RefUISliderTarget; ///< 相手の値を示すUISlider

	public bool IsDamageFlag; ///< 減らすときだけ使う
	/// <summary>
	/// 減少しているかどうか
	/// </summary>
	public bool IsDamage
	{
		get
		{
			return IsDamageFlag;
		}
		// Setting this always returns the trail to Idle, so any change restarts gap detection and
		// a fresh Delay wait on the next frame.
		set
		{
			IsDamageFlag = value;
			_state = EState.Idle;

			// ターゲット変更時勾配はあってほしくないので、
			// どちらか遅いほうと強制同期を入れている
			if( _state == EState.Chase )
			{
				RefUISliderMine.value = RefUISliderTarget.value;
			}
			else if( _state == EState.ChaseRecover )
			{
				RefUISliderTarget.value = RefUISliderMine.value;
			}
		}
	}
	
// -------------------------------------------------------------------
// パラメータテーブルエディットできるところ公開
// -------------------------------------------------------------------
	
	public float Rate = 50.0f; ///< 一秒ごとのど~のくらい進ませるか
	public float Delay = 1.0f;///< 減らすのを始める時間
	
// -------------------------------------------------------------------
// 各メソッド
// -------------------------------------------------------------------

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// UISliderは値を設定しないと描画されないので、
		// とりあえず自分の初期値をセットしている
		RefUISliderMine.value = RefUISliderMine.value;
	}
	
    /// <summary>
    /// シーン開始
    /// </summary>
    void OnStartScene()
    {
        Reset();
    }

    /// <summary>
    /// シーン終了
    /// </summary>
    void OnFinishScene()
    {
        Reset();
    }
	/// <summary>
	/// パラメータを更新する
	/// </summary>
	private void Update()
	{
		// ステートごとに分岐する
		switch( _state )
		{
		case EState.Idle:
			// 値が違うかどうかを何度もやるのはちょっと無駄だが……
			// 差をとって差を絶対値に直してそのまま代入
			float diff = RefUISliderTarget.value - RefUISliderMine.value;
			diff = (diff < 0) ? -diff : diff;
			// Any nonzero gap starts the wait, and the timer is reset here, so each new gap waits
			// the full Delay.
			if( diff > 0.0f )
			{
				_delayTimer = 0.0f;
				_state = EState.Delay;
			}
			break;
		case EState.Delay:
			// ディレイ中
			_delayTimer += Time.deltaTime;
			// The direction is read only when the wait ends, so the IsDamage value at that moment
			// decides which slider moves.
			if( _delayTimer > Delay )
			{
				// 一定時間が過ぎたら、移動ステートに変化させる。向きによって分岐
				_state = IsDamage ? EState.Chase : EState.ChaseRecover;
			}
			break;
		case EState.Chase:
			// 移動中
			// 変化量を計算して……
			float diffChase = RefUISliderTarget.value - RefUISliderMine.value;
			float stepChase = Mathf.Sign(diffChase) * Rate * Time.deltaTime;
			// 変化量のほうが目標位置までの距離よりも大きくなってしまったら
			// 到着させて待機ステートへ。
			if( ((diffChase > 0) ? diffChase : -diffChase) <= ((stepChase > 0) ? stepChase : -stepChase)  )
			{
				RefUISliderMine.value = RefUISliderTarget.value;
				_state = EState.Idle;
			}
			else
			{
				RefUISliderMine.value += stepChase;
			}
			break;
		case EState.ChaseRecover:
			// 移動中
			// 変化量を計算して……
			float diffChaseRecover = RefUISliderMine.value - RefUISliderTarget.value;
			float stepChaseRecover = Mathf.Sign(diffChaseRecover) * Rate * Time.deltaTime;
			// 変化量のほうが目標位置までの距離よりも大きくなってしまったら
			// 到着させて待機ステートへ。
			if( ((diffChaseRecover > 0) ? diffChaseRecover : -diffChaseRecover) <= ((stepChaseRecover > 0) ? stepChaseRecover : -stepChaseRecover)  )
			{
				RefUISliderTarget.value = RefUISliderMine.value;
				_state = EState.Idle;
			}
			else
			{
				RefUISliderTarget.value += stepChaseRecover;
			}
			break;
		}
	}

	/// <summary>
	/// シーンとかまたぐときにやって欲しいリセット処理
	/// </summary>
	public void Reset()
	{
		// 両方満タンで。
		RefUISliderMine.value = 1.0f;
		RefUISliderTarget.value = 1.0f;
		
		// 待機ステートに変更する
		_state = EState.Idle;
	}
	
	/// <summary>
	/// With isDamage true, Mine jumps to Target; with false, Target jumps to Mine. Either way the
	/// gap closes at once.
	/// </summary>
	public void SyncImmediately( bool isDamage )
	{
		// 渡してきた方を優先させて強制同期する
		if( isDamage )
		{
			RefUISliderMine.value = RefUISliderTarget.value;
		}
		else
		{
			RefUISliderTarget.value = RefUISliderMine.value;
		}

		// ステートは待機に戻す
		_state = EState.Idle;
	}

	public void SetTrailBarColor( Color color )
	{
		// The child sprite is looked up on first use and cached.
		if( this.MineUISprite == null )
		{
			this.MineUISprite = this.RefUISliderMine.GetComponentInChildren<UISprite>();
		}

		// ゲージの色をセットする
		this.MineUISprite.color = color;
	}

	public void SetTrailBarValue( float v )
	{
		// Only Mine is set; the Idle check in Update sees the new gap and starts the trail.
		this.RefUISliderMine.value = v;
	}

// -------------------------------------------------------------------
// メンバ変数
// -------------------------------------------------------------------

	private UISprite MineUISprite;
	private float _delayTimer; // ディレイまでの経過時間を計測する変数
	/// <summary>
	/// Starts as Idle, the enum's first value.
	/// </summary>
	private EState _state; // 現在のステート
}
