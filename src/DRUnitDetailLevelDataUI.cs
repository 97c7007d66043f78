/*
 * Shows the level, maximum level and experience progress of the unit on the detail screen.
 * OnStartScene runs both initializers, and each returns at once when its kind of unit is missing.
 * An owned unit gets the full level display, while a pictorial book unit gets only the maximum
 * level, with the other parts hidden.
 */
using UnityEngine;

using DRData;

public class DRUnitDetailLevelDataUI : MonoBehaviour
{
	public GameObject RefUnitLevelNameObj;
	public UILabel RefUnitLevelLabel;
	public UILabel RefUnitMaxLevelLabel;
	public UILabel RefNextLevelExpLabel;
	public UISlider RefExpSlider;

	void OnStartScene()
	{
		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}

	public void OnSceneChange()
	{
		DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName);
	}

	private void InitializePlayerUnitDetail()
	{
		DRDataPlayerUnitInstance _playerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if(_playerUnitData == null)
		{
			return;
		}

		RefUnitLevelNameObj.SetActive(true);

		RefUnitLevelLabel.gameObject.SetActive(true);
		RefUnitLevelLabel.text = _playerUnitData.Level.ToString();

		RefUnitMaxLevelLabel.text = Localization.Get("Detail_Max_Level").Replace("{0}", _playerUnitData.LevelMax.ToString());

		RefNextLevelExpLabel.gameObject.SetActive(true);
		
		RefExpSlider.gameObject.SetActive(true);
		
		if(_playerUnitData.Level < _playerUnitData.LevelMax)
		{
            // Experience still needed is the next level's table total minus current experience: a
            // total of 500 for level 6 and 420 experience at level 5 give 80.
            int _nextLevelExp = _playerUnitData.ExpsTable.ValueDict.DRGetValue(_playerUnitData.Level + 1) - _playerUnitData.Experience;
			RefNextLevelExpLabel.text = string.Format(Localization.Get("Detail_Next_Exp"), _nextLevelExp.ToString());
			
			RefNextLevelExpLabel.SetDimensions(20, 20);

            float _currentLevelExp = _playerUnitData.ExpsTable.ValueDict.DRGetValue(_playerUnitData.Level);
            float _nextLevelTableExp = _playerUnitData.ExpsTable.ValueDict.DRGetValue(_playerUnitData.Level + 1);
			// InverseLerp gives the fraction of the way from this level's total to the next,
			// clamped to 0–1: totals 300 and 500 with 420 experience give 0.6.
			float _nextLevelExpValue = Mathf.InverseLerp(_currentLevelExp,_nextLevelTableExp, _playerUnitData.Experience);

			RefExpSlider.value = _nextLevelExpValue;
		}
		else
		{
			// At the maximum level the bar is emptied and the label shows the level-stop text
			// instead of a count.
			RefExpSlider.value = 0.0f;

			RefNextLevelExpLabel.text = Localization.Get("Detail_Count_Stop_Level");
			RefNextLevelExpLabel.SetDimensions(17, 17);
		}
	}

	private void InitializePictorialBookUnitDetail()
	{
		DRDataPlayerUnitBase _playerUnitBaseDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();

		if(_playerUnitBaseDetail == null)
		{
			return;
		}

		RefUnitLevelNameObj.SetActive(false);

		RefUnitLevelLabel.gameObject.SetActive(false);
		RefNextLevelExpLabel.gameObject.SetActive(false);
		RefExpSlider.gameObject.SetActive(false);

		RefUnitMaxLevelLabel.text = Localization.Get("Detail_Max_Level").Replace("{0}", _playerUnitBaseDetail.LevelMax.ToString());
	}
}
