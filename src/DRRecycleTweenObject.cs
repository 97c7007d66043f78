/*
 * Recyclable wrapper for an NGUI object driven by tweens, plus the MonoBehaviour that hides the
 * object once its tweens finish. The constructor sorts child tweeners into position, scale and
 * alpha lists and attaches DRTweenPlayEndCheck. It hands the check the position and alpha lists,
 * with null for scale. Play activates the object and restarts every listed tween. The check's
 * Update then waits until all tweens in its lists are disabled, reparents the object under the
 * recycle manager and deactivates it. Setup places the object before Play.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRRecycleTweenObject
{
	public DRRecycleTweenObject(GameObject obj, bool isActive)
	{
		Obj = obj;
		MyTransform = obj.transform;
		// Initial local position, which Setup later replaces with a world position.
		MyTransform.localPosition = new Vector3(0f, 100f, 0f);

		// 必要そうなコンポーネントを抜き出し
		TweenPositions = new List<TweenPosition>(4);
		TweenScales = new List<TweenScale>(4);
		TweenAlphas = new List<TweenAlpha>(4);

		// Tweeners of any other type are ignored, and the continue statements keep any tweener
		// from landing in two lists.
		UITweener[] uiTweens = Obj.GetComponentsInChildren<UITweener>();
		foreach (UITweener t in uiTweens)
		{
			TweenPosition pos = t as TweenPosition;
			if (pos != null)
			{	// 移動
				TweenPositions.Add(pos);
				continue;
			}
			TweenScale scl = t as TweenScale;
			if (scl != null)
			{	// スケール
				TweenScales.Add(scl);
				continue;
			}
			TweenAlpha alp = t as TweenAlpha;
			if (alp != null)
			{	// 透明度
				TweenAlphas.Add(alp);
				continue;
			}
		}
		
		// 再生しているか判定するコンポーネントを設定
		TweenPlayCheck = Obj.AddComponent<DRTweenPlayEndCheck>();
		// Scale tweens are not passed, so the end check does not wait for them and can hide the
		// object while a scale tween is still running.
		TweenPlayCheck.Setup(Obj, TweenPositions, null, TweenAlphas);

		// アクティブの状態が違ったら戻す
		if (isActive)
		{
			Obj.SetActive(isActive);
		}
	}

	public GameObject Obj { get; private set; }
	public Transform MyTransform { get; private set; }
	public List<TweenPosition> TweenPositions { get; private set; }
	public List<TweenScale> TweenScales { get; private set; }
	public List<TweenAlpha> TweenAlphas { get; private set; }

	private DRTweenPlayEndCheck TweenPlayCheck;

	// 再生
	private void PlayPosition(bool forward)
	{
		if (TweenPositions.Count == 0)
		{
			return;
		}
		for (int i = 0; i < TweenPositions.Count; i++)
		{	// リセット準備→有効化→リセット→再生
			// The tween is rewound before it is enabled, so a replay starts from the beginning
			// rather than where the last run stopped.
			TweenPositions[i].ResetToBeginning();
			TweenPositions[i].enabled = true;
			TweenPositions[i].Play(forward);
		}
	}
	private void PlayScale(bool forward)
	{
		if (TweenScales.Count == 0)
		{
			return;
		}
		for (int i = 0; i < TweenScales.Count; i++)
		{	// リセット準備→有効化→リセット→再生
			TweenScales[i].ResetToBeginning();
			TweenScales[i].enabled = true;
			TweenScales[i].Play(forward);
		}
	}
	private void PlayAlpha(bool forward)
	{
		if (TweenAlphas.Count == 0)
		{
			return;
		}
		for (int i = 0; i < TweenAlphas.Count; i++)
		{	// リセット準備→有効化→リセット→再生
			TweenAlphas[i].ResetToBeginning();
			TweenAlphas[i].enabled = true;
			TweenAlphas[i].Play(forward);
		}
	}

	// 座標のみ
	public void Setup(Transform parent, Vector3 worldPos)
	{
		// The parent is set first and the position is given in world space, so the object lands at
		// worldPos whatever the parent's transform is.
		MyTransform.parent = parent;
		MyTransform.position = worldPos;
	}
	
	// 座標と回転
	public void Setup(Transform parent, Vector3 worldPos, Quaternion worldRot)
	{
		MyTransform.parent = parent;
		MyTransform.position = worldPos;
		MyTransform.rotation = worldRot;
	}
	
	public void Play(bool forward = true)
	{
		// Activating the object fires the end check's OnEnable, which re-arms it; if the object is
		// already active the check keeps its current state.
		if(!Obj.activeSelf)
		{
			Obj.SetActive(true);
		}
		PlayPosition(forward);
		PlayScale(forward);
		PlayAlpha(forward);
	}

	/// <summary>
	/// Destroying the object also removes the attached end check component; the wrapper cannot be
	/// reused afterwards.
	/// </summary>
	public virtual void Destroy()
	{
		if (TweenPositions != null)
		{
			for (int i = 0; i < TweenPositions.Count; i++)
			{
				TweenPositions [i] = null;
			}
			TweenPositions = null;
		}
		if (TweenScales != null)
		{
			for (int i = 0; i < TweenScales.Count; i++)
			{
				TweenScales [i] = null;
			}
			TweenScales = null;
		}
		if (TweenAlphas != null)
		{
			for (int i = 0; i < TweenAlphas.Count; i++)
			{
				TweenAlphas [i] = null;
			}
			TweenAlphas = null;
		}

		TweenPlayCheck = null;

		MyTransform = null; 
		GameObject.Destroy(Obj);
		Obj = null;
	}
}

/// <summary>
/// OnEnable arms the check, and it disarms itself after one completed run, so it fires once per
/// activation.
/// </summary>
public class DRTweenPlayEndCheck : MonoBehaviour
{
	private GameObject Obj;
	private List<TweenPosition> TweenPositions;
	private List<TweenScale> TweenScales;
	private List<TweenAlpha> TweenAlphas;
	private bool IsActive;

	private void OnEnable()
	{
		IsActive = true;
	}

	/// <summary>
	/// A null list is skipped, and an empty list counts as finished. For example, with two position
	/// tweens where one is still enabled, cnt ends at 1 and Update returns. The check relies on the
	/// tweens switching themselves off when they finish; a tween that stays enabled keeps the
	/// object shown.
	/// </summary>
	private void Update()
	{
		if (!IsActive)
		{
			return;
		}
		if (TweenPositions != null)
		{
			int cnt = TweenPositions.Count;
			for (int i = 0; i < TweenPositions.Count; i++)
			{
				if (!TweenPositions [i].enabled)
				{
					cnt--;
				}
			}
			if (cnt > 0)
			{
				return;
			}
		}
		if (TweenScales != null)
		{
			int cnt = TweenScales.Count;
			for (int i = 0; i < TweenScales.Count; i++)
			{
				if (!TweenScales [i].enabled)
				{
					cnt--;
				}
			}
			if (cnt > 0)
			{
				return;
			}
		}
		if (TweenAlphas != null)
		{
			int cnt = TweenAlphas.Count;
			for (int i = 0; i < TweenAlphas.Count; i++)
			{
				if (!TweenAlphas [i].enabled)
				{
					cnt--;
				}
			}
			if (cnt > 0)
			{
				return;
			}
		}
		// The check disarms itself before hiding the object, so a later reactivation through
		// OnEnable is needed to run it again.
		IsActive = false;


		Obj.transform.parent = DRObjectRecycleManager.Inst.transform;
		Obj.SetActive(false);
	}

	/// <summary>
	/// The lists are the wrapper's own instances, so the tweens added in the constructor are the
	/// ones checked here.
	/// </summary>
	public void Setup(GameObject obj, List<TweenPosition> pos, List<TweenScale> scl, List<TweenAlpha> alp)
	{
		Obj = obj;
		TweenPositions = pos;
		TweenScales = scl;
		TweenAlphas = alp;
	}
}
