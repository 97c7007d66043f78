/*
 * Plays a scene-exit sequence. MoveMapAnimation stores the next scene name, the target map
 * position and the arrow flag, then starts a coroutine that waits for the slide-fade UI before
 * moving the background. When OnFinishedMoveMap runs, shared UI is re-enabled and the next scene
 * is pushed with no fade.
 */
using DRData;
using static DRUtility;
using UnityEngine;
using System.Collections;

/// <summary>
/// 背景をマップ位置へ移動させる
/// </summary>
public class DRBackgroundMapMover : MonoBehaviour
{
	protected string NextSceneName;
	protected Vector3 TargetMapPos;
	protected bool UseFocusArrow;
	protected DRUIMoveSceneStart SlideFadeUIData;

	// 自身のポインター
	static DRBackgroundMapMover Instance;

	void OnFinishedDataSlide()
	{
		DRBackgroundUIUtility.EnableMapFocusArrow(UseFocusArrow);
		// The string names OnFinishedMoveMap, which nothing else in this class calls, so renaming
		// that method breaks the chain.
		DRBackgroundUIUtility.MoveBackGroundUI(DRBackgroundUIUtility.GetBackgroundPos(), TargetMapPos, this.gameObject, "OnFinishedMoveMap");
	}

	void OnFinishedMoveMap()
	{
		DRSharedUIUtility.EnableSharedUI(true, true, true, true, false);

		DRSceneTransCtrl.Inst.PushScene(NextSceneName, DRFadeManager.FadeType.None, true, false);
	}

	public void MoveMapAnimation(DRSceneChange changer, DRUIMoveSceneStart slideFadeData, Vector3 targetPos, bool useArrow)
	{
		DRFadeUtility.SetEnableFadeCollision(true);
		NextSceneName = changer.NextSceneName;
		TargetMapPos = targetPos;
		UseFocusArrow = useArrow;
		if (!UseFocusArrow)
		{
			DRBackgroundUIUtility.EnableMapFocusArrow(false);  // 矢印を使わない場合は移動前に非表示にしておく
		}

		SlideFadeUIData = slideFadeData;
		StartCoroutine(StartSlideFadeOut());
	}

	private IEnumerator StartSlideFadeOut()
	{
		if (SlideFadeUIData)
		{
			SlideFadeUIData.FinishScene();
			// Polls once per frame until every listed UI element reports its move finished; a null
			// SlideFadeUIData skips the wait entirely.
			while (SlideFadeUIData.MoveFinishedUICount < SlideFadeUIData.GetMoveUIListNum())
			{
				yield return 0;
			}
		}

		OnFinishedDataSlide();
	}
}
