/*
 * Plays a sequence of splash screens and then moves on to the boot title scene. Update counts
 * frames while no fade is running. On the tenth frame it either fades to the next splash or tries
 * to leave the scene. A fade runs ChangeSplashFadeOut, then ChangeSplashFadeIn when that tween
 * finishes, then EnableSplashCollision. That last step clears IsChangeFade and resets the counter,
 * so the next splash waits another ten frames.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRSplashManager : MonoBehaviour
{
	public GameObject RefSplashFadeObj;		// スプラッシュを切り替えるための暗転フェードオブジェクト
	public List<GameObject> RefSplashObjList = new List<GameObject>();		// 表示するスプラッシュのオブジェクト

	private int NowSplash;			// 現在表示しているスプラッシュ
	private int WaitCount;			// 一定時間待つためのカウント
	private bool IsChangeFade;		// フェードの動作中かどうか
	private bool IsFinishedConnection;	// 通信が終了したかどうか

	// Use this for initialization
	void Start()
	{
		// 現在のスプラッシュ画像を指定
		NowSplash = 0;
		RefSplashObjList[NowSplash].SetActive(true);
		RefSplashObjList[NowSplash].collider2D.enabled = true;

		// デバッグビルド以外では通信終了済みとして扱う
		if(Debug.isDebugBuild == false)
		{
			// In debug builds this flag stays false until OnFinishConnection runs, and until then
			// OnNextScene does nothing.
			IsFinishedConnection = true;
		}

		// 保留している透明度0のマスクを削除
		GameObject backGround = GameObject.Find("_SysBackground");
		// Expects an object named _SysBackground with a TemporaryMask child; a null result from
		// either lookup throws here.
		Transform tmpMask = backGround.transform.FindChild("TemporaryMask");
		Destroy(tmpMask.gameObject);
	}

	// 動き全般
	void Update()
	{
		// フェードが動いていたら抜ける
		if(IsChangeFade == true)
		{
			return;
		}

		// 一定時間たったらフェードを開始する
		if(++WaitCount == 10)
		{
			// The last splash has index Count - 1, and reaching it hands off to the scene change
			// instead of starting another fade.
			if(NowSplash < RefSplashObjList.Count - 1)
			{
				OnNextSplash();
			}
			else
			{
				OnNextScene();
			}
		}
	}

	/// <summary>
	/// 通信が終了した時の処理
	/// </summary>
	private void OnFinishConnection()
	{
		IsFinishedConnection = true;
	}

	/// <summary>
	/// 次のスプラッシュを表示する処理
	/// </summary>
	public void OnNextSplash()
	{
		// フェードアウトを始める
		ChangeSplashFadeOut();
	}

	/// <summary>
	/// 次のページに遷移する処理
	/// </summary>
	public void OnNextScene()
	{
		if(IsFinishedConnection == false)
		{
			return;
		}

		// ゲーム起動Scene
		DRSceneTransCtrl.Inst.PushScene("BootTitleScene", DRFadeManager.FadeType.DarkFade, true, false);
	}

	/// <summary>
	/// スプラッシュを切り替えるための暗転フェードアウト
	/// </summary>
	private void ChangeSplashFadeOut()
	{
		IsChangeFade = true;

		// フェード中にドラッグしたら終了処理を起こさせないために当たり判定を切る
		RefSplashObjList[NowSplash].collider2D.enabled = false;

		TweenAlpha setting = RefSplashFadeObj.GetComponent<TweenAlpha>();
		setting.eventReceiver = this.gameObject;
		setting.callWhenFinished = string.Empty;
		setting.from = 0.0f;
		setting.to = 1.0f;

		// The callback is added as one-shot, so it is removed after it fires and repeated fades do
		// not stack handlers.
		EventDelegate.Add(setting.onFinished, new EventDelegate.Callback(ChangeSplashFadeIn), true);
		setting.ResetToBeginning();
		setting.Play(true);
	}

	/// <summary>
	/// スプラッシュを切り替えるための暗転フェードイン
	/// </summary>
	private void ChangeSplashFadeIn()
	{
		// 現在のスプラッシュを非表示にして、次のスプラッシュを表示する
		RefSplashObjList[NowSplash].SetActive(false);
		NowSplash++;
		RefSplashObjList[NowSplash].SetActive(true);

		TweenAlpha setting = RefSplashFadeObj.GetComponent<TweenAlpha>();
		setting.eventReceiver = this.gameObject;
		setting.callWhenFinished = string.Empty;
		setting.from = 1.0f;
		setting.to = 0.0f;

		EventDelegate.Add(setting.onFinished, new EventDelegate.Callback(EnableSplashCollision), true);
		setting.ResetToBeginning();
		setting.Play(true);
	}

	/// <summary>
	/// スプラッシュ切り替え時に切った当たり判定を元に戻す
	/// </summary>
	private void EnableSplashCollision()
	{
		IsChangeFade = false;
		RefSplashObjList[NowSplash].collider2D.enabled = true;

		WaitCount = 0;
	}
}
