/*
 * Shows an enemy skill description and removes it after its fade ends. Start sets the lifetime to
 * the alpha tween's delay plus duration, resets the text position and stretches the background's
 * target Y scale by the number of text lines. Update freezes every tween while Time.deltaTime is
 * zero. Otherwise it counts the lifetime down and destroys the object once it drops below zero. A
 * tween's finish event can destroy it sooner.
 */
using UnityEngine;

public class DREnemySkillDescriptionLabelComponent : MonoBehaviour
{
	//説明文全体の位置を変更するために、説明文をまとめたオブジェクト
	public Transform RefSkillDescriptionDataTransform = null;

	//スキル説明文の文字
	public UILabel RefSkillDescriptionLabel = null;

	// 当たり判定背景設定
	public TweenScale RefSkillDescriptionBGScale = null;

	//動作終了を判定する時間(スキル説明文だけのオブジェクトに
	// 様々なアクションを入れても意味ないけど、一応余裕をもって生存させておく)

	private float _tweenTime;

	private UITweener[] _tweens;
	private ParticleSystem[] _particles;

	TweenAlphaCC2 _tweenAlpha;

	void Start()
	{
		_tweens = GetComponentsInChildren<UITweener>();

		_tweenTime = 0.0f;

		// TweenAlphaCC2 must be on this same object; for example, a delay of 0.5 s and a duration
		// of 2 s give a lifetime of 2.5 s.
		_tweenAlpha = GetComponent<TweenAlphaCC2>();

		//最大時間
		_tweenTime = _tweenAlpha.delay + _tweenAlpha.duration;

		//何もなしの状態に
		RefSkillDescriptionDataTransform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );

		int lineNumber = 1;
		// Split always returns at least one element, so "A\nB\nC" gives 3 lines and a target scale
		// of (1, 3, 1).
		string[] lines = RefSkillDescriptionLabel.text.Split( "\n".ToCharArray() );
		if ( lines != null )
		{
			lineNumber = lines.Length;
		}

		RefSkillDescriptionBGScale.to = new Vector3( 1.0f, (float)lineNumber, 1.0f );
	}

	void Update()
	{
		// Unscaled frame time of zero is treated as a pause, and the lifetime does not decrease
		// then.
		float deltaTime = Time.deltaTime;

		//ゲームがポーズされている時は何もしない
		if ( deltaTime == 0.0f )
		{
			//連動するアニメーションもすべて止める
			foreach ( UITweener tween in _tweens )
			{
				tween.enabled = false;
			}

			_tweenAlpha.enabled = false;
			return;
		}
		else
		{
			//連動するアニメーションもすべて動作させる
			foreach ( UITweener tween in _tweens )
			{
				tween.enabled = true;
			}

			_tweenAlpha.enabled = true;
		}

		//残り時間を減らす
		_tweenTime -= deltaTime;

		// スペル説明終了
		if ( _tweenTime < 0 )
		{
			//説明文オブジェクト削除
			GameObject.Destroy( gameObject );
		}
	}

	// アニメーション終了時のイベント
	void OnFinishedEvent(UITweener Tween) {
		
		//説明文オブジェクト削除
		GameObject.Destroy( gameObject );
	}
}
