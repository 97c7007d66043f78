/*
 * Lets a user pick an effect path from a scrolling list, spawn two copies of that prefab, and
 * multiply one copy's particle start sizes by a typed factor for side-by-side comparison.
 * CreateEffectPathList fills the list from RefEffectPathList using the "EffectPathPool" pool, and
 * each scroll that centers a cell updates the selected path. The create button loads the prefab
 * from Resources and records every particle system's original start size. The decision button
 * restores those sizes and then applies the parsed rate, so it needs CreateEffect to have built
 * both copies first.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

public class DRTestEffectViewer : MonoBehaviour
{
	public Transform RefDefaultScaleEffectTransform;
	public Transform RefChangeScaleEffectTransform;
	public UILabel RefChangeScaleLabel;
	public UILabel RefInputLabel;
	public GameObject RefPathLabelObj;
	public UICenterOnChild RefUICenterOfChild;
	public List<string> RefEffectPathList = new List<string>();

	/// <summary>
	/// Spawned label cells, kept so they can be despawned before the list is rebuilt.
	/// </summary>
	private List<GameObject> EffectPathList = new List<GameObject>();
	/// <summary>
	/// Vertical spacing between cells: the third cell (row 2) sits at y = -60.
	/// </summary>
	private float ListHeight = 30f;

	/// <summary>
	/// Holds the centered label's text, while NowCreateEffectPath holds the path last passed to
	/// CreateEffect.
	/// </summary>
	private string NowSelectEffectPath = string.Empty;
	private string NowCreateEffectPath = string.Empty;

	private EffectData DefaultScaleEffect = null;
	private EffectData ChangeScaleEffect = null;

	/// <summary>
	/// One spawned instance; DefaultScaleList holds start sizes captured at creation, index-aligned
	/// with ParticleSystemArray.
	/// </summary>
	public class EffectData
	{
		public GameObject EffectObject;
		public ParticleSystem[] ParticleSystemArray;
		public List<float> DefaultScaleList = new List<float>();
	}

	private void OnEnable()
	{
		// OnDisable removes this same handler, so repeated enable cycles do not stack
		// subscriptions.
		RefUICenterOfChild.onFinished += OnScrollMoveFinish;
	}
	private void OnDisable()
	{
		RefUICenterOfChild.onFinished -= OnScrollMoveFinish;
	}

	private void OnStartScene()
	{
		CreateEffectPathList();

		// An empty list leaves the selection empty, which makes CreateEffect return before loading
		// anything.
		NowSelectEffectPath = 0 < RefEffectPathList.Count ? RefEffectPathList[0] : string.Empty;
	}

	public void OnScrollMoveFinish()
	{
		// The selection is the centered cell's label text, so CreateEffect only finds it when it
		// equals an entry of RefEffectPathList exactly.
		NowSelectEffectPath = RefUICenterOfChild.centeredObject.GetComponentInChildren<UILabel>().text;
	}

	public void OnCreateEffectButtonClick()
	{
		// Pressing again with the same selection keeps the current effects instead of destroying
		// and respawning them.
		if (NowCreateEffectPath == NowSelectEffectPath)
			return;

		NowCreateEffectPath = NowSelectEffectPath;

		CreateEffect();
	}

	public void OnDecisionButtonClick()
	{
		// Both copies must exist, which only happens after CreateEffect has loaded a prefab
		// successfully.
		if (DefaultScaleEffect == null ||
			ChangeScaleEffect == null ||
			ChangeScaleEffect.ParticleSystemArray == null)
			return;

		float rate = 1;
		// Unparsable text such as "abc" falls back to 1, and the label then reads "x1"; "2.5"
		// gives "x2.5".
		if (!float.TryParse(RefInputLabel.text, out rate))
			rate = 1;

		// Resetting first makes the rate apply to the original sizes: pressing twice with 2 gives
		// 2x, not 4x.
		ResetEffectScale();
		SettingEffectScale(rate);
	}

	private void CreateEffectPathList()
	{
		var objPool = PathologicalGames.PoolManager.Pools["EffectPathPool"];

		for (int i = 0; i < EffectPathList.Count ; i++)
		{
			// Previously spawned cells go back to the pool before new ones are spawned.
			objPool.Despawn(EffectPathList[i].transform);
		}
		EffectPathList.Clear();

		var row = 0;
		// column stays 0, so rows 0, 1 and 2 land at y = 0, -30 and -60.
		var column = 0.0f;

		for (int i = 0; i < RefEffectPathList.Count ; i++)
		{
			var cell = objPool.Spawn(RefPathLabelObj.transform);
			// Cells become children of the centering object so it can scroll to and center them.
			cell.transform.parent = RefUICenterOfChild.gameObject.transform;
			cell.localPosition = new Vector3(0, column - ListHeight * row , 0);
			cell.gameObject.GetComponentInChildren<UILabel>().text = RefEffectPathList[i];
			EffectPathList.Add(cell.gameObject);

			row++;
		}
	}
	
	private void CreateEffect()
	{
		// The previous pair is destroyed before the lookup, so an unmatched or unloadable path
		// leaves neither copy on screen.
		if (DefaultScaleEffect != null)
		{
			if (DefaultScaleEffect.EffectObject != null)
				Destroy(DefaultScaleEffect.EffectObject);
			DefaultScaleEffect.ParticleSystemArray = null;
		}
		if (ChangeScaleEffect != null)
		{
			if (ChangeScaleEffect.EffectObject != null)
				Destroy(ChangeScaleEffect.EffectObject);
			ChangeScaleEffect.ParticleSystemArray = null;
		}
		string path = RefEffectPathList.Find(data => data == NowSelectEffectPath);
		if (string.IsNullOrEmpty(path))
			return;

		GameObject effectPrefab = Resources.Load(path) as GameObject;
		if (effectPrefab == null)
			return;

		DefaultScaleEffect = new EffectData();
		DefaultScaleEffect.EffectObject = DRUtility.Instantiate(effectPrefab, RefDefaultScaleEffectTransform);
		DefaultScaleEffect.ParticleSystemArray = DefaultScaleEffect.EffectObject.GetComponentsInChildren<ParticleSystem>();
		DefaultScaleEffect.DefaultScaleList.Clear();
		for (int i = 0; i < DefaultScaleEffect.ParticleSystemArray.Length; i++)
		{
			// Sizes are stored in the order returned by GetComponentsInChildren, which
			// ResetEffectScale relies on.
			DefaultScaleEffect.DefaultScaleList.Add(DefaultScaleEffect.ParticleSystemArray[i].startSize);
		}

		ChangeScaleEffect = new EffectData();
		ChangeScaleEffect.EffectObject = DRUtility.Instantiate(effectPrefab, RefChangeScaleEffectTransform);
		ChangeScaleEffect.ParticleSystemArray = ChangeScaleEffect.EffectObject.GetComponentsInChildren<ParticleSystem>();
		ChangeScaleEffect.DefaultScaleList.Clear();
		for (int i = 0; i < ChangeScaleEffect.ParticleSystemArray.Length; i++)
		{
			ChangeScaleEffect.DefaultScaleList.Add(ChangeScaleEffect.ParticleSystemArray[i].startSize);
		}

		// Both copies get the color DRUtility.AttributeToColor returns for Fire, and the sizes are
		// reset, which sets the label to "x1.0".
		SettingEffectColor(DRData.EElement.Fire);
		ResetEffectScale();
	}

	private void SettingEffectColor(DRData.EElement element)
	{
		if (DefaultScaleEffect.ParticleSystemArray != null)
		{
			for (int i = 0; i < DefaultScaleEffect.ParticleSystemArray.Length; i++)
			{
				DefaultScaleEffect.ParticleSystemArray[i].startColor = DRUtility.AttributeToColor(element);
			}
		}
		if (ChangeScaleEffect.ParticleSystemArray != null)
		{
			for (int i = 0; i < ChangeScaleEffect.ParticleSystemArray.Length; i++)
			{
				ChangeScaleEffect.ParticleSystemArray[i].startColor = DRUtility.AttributeToColor(element);
			}
		}
	}

	private void SettingEffectScale(float scaleRate)
	{
		for (int i = 0; i < ChangeScaleEffect.ParticleSystemArray.Length; i++)
		{
			// This multiplies the current size: a start size of 0.5 with rate 3 becomes 1.5, hence
			// the reset beforehand.
			ChangeScaleEffect.ParticleSystemArray[i].startSize *= scaleRate;
		}
		RefChangeScaleLabel.text = "x" + scaleRate;
	}

	private void ResetEffectScale()
	{
		for (int i = 0; i < ChangeScaleEffect.ParticleSystemArray.Length; i++)
		{
			// Entry i of DefaultScaleList was captured from system i, restoring each size to its
			// value at creation.
			ChangeScaleEffect.ParticleSystemArray[i].startSize = ChangeScaleEffect.DefaultScaleList[i];
		}
		RefChangeScaleLabel.text = "x1.0";
	}
}
