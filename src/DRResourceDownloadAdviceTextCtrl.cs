/*
 * Cycles the description label through the tip texts every TextChangeTerm seconds or on a click,
 * wrapping to the first tip after the last.
 */
using static DRConstant;
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRResourceDownloadAdviceTextCtrl : MonoBehaviour
{
	public float TextChangeTerm = 1.0f;

	private float LocalTime;
	private int NowTipsID;
	private UILabel DescriptionLabel;

	public void OnAdviceClick()
	{
		LocalTime = 0;
		ChangeText();
	}

	void ChangeText()
	{
		List<DRData.DRDataTip> tips = new List<DRDataTip>(DRDataManager.Instance.MiscManager.TipDict.Values);
		if (NowTipsID < tips.Count)
		{
			// The replace turns literal backslash-n sequences in the tip text into real line
			// breaks.
			DescriptionLabel.text = tips[NowTipsID].Description.Replace("\\n", "\n");
		}
		NowTipsID++;

		if (NowTipsID >= DRDataManager.Instance.MiscManager.TipDict.Values.Count)
		{
			NowTipsID = 0;
		}
	}

	void Start()
	{
		DescriptionLabel = gameObject.GetComponent<UILabel>();
	}

	void Update()
	{
		LocalTime += Time.deltaTime;

		if (LocalTime >= TextChangeTerm)
		{
			LocalTime = 0;
			ChangeText();
		}
	}
	void OnStartScene()
	{
		// The int Range excludes its maximum, so with 5 tips the starting tip is 0 to 3.
		NowTipsID = UnityEngine.Random.Range(0, DRDataManager.Instance.MiscManager.TipDict.Values.Count - 1);
		ChangeText();
	}
}
