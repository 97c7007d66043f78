/*
 * Shows the detail screen's title bar, with the unit's name, number label and rarity, and handles
 * its back button. OnStartScene saves the previous scene name first, because OnSceneChange uses it
 * to choose where to go.
 */
using UnityEngine;

using DRData;

public class DRUnitDetailTitleBar : MonoBehaviour
{
	public UILabel RefUnitNameLabel;
	public UILabel RefUnitNumberLabel;
    public UISprite RefRarityIconSprite;

    string PreviousSceneName = string.Empty;

	void OnStartScene()
	{
        PreviousSceneName = DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName;

        InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}

	public void OnSceneChange()
	{
		// Goes back normally unless the previous scene was GachaTopScene and the owned count has
		// reached UnitCountMyMax. In that case UnitOverScene opens with the previous scene stored
		// as its next step. With a cap of 100, owning 100 units after gacha leads there.
		if(DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count < DRDataManager.Instance.UnitManager.UnitCountMyMax || !PreviousSceneName.Equals("GachaTopScene"))
		{
			DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
			DRSceneTransCtrl.Inst.PushScene(PreviousSceneName);
		}
        else
        {
            DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName = PreviousSceneName;
            DRSceneTransCtrl.Inst.PushScene("UnitOverScene");
        }
	}

	private void InitializePlayerUnitDetail()
	{
		DRDataPlayerUnitInstance _playerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if(_playerUnitData == null)
		{
			return;
		}

		SettingUnitData(_playerUnitData.Name, _playerUnitData.SortOrder, _playerUnitData.Rank);
	}

	private void InitializePictorialBookUnitDetail()
	{
		DRDataPlayerUnitBase _playerUnitBaseDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if(_playerUnitBaseDetail == null)
		{
			return;
		}
		
		SettingUnitData(_playerUnitBaseDetail.Name, _playerUnitBaseDetail.SortOrder, _playerUnitBaseDetail.Rank);
	}

	private void SettingUnitData(string unitName, int unitNumber, int unitRank)
	{
		RefUnitNameLabel.text = unitName;
		RefUnitNumberLabel.text = Localization.Get("Formation_Pictorial_No").Replace("{0}", unitNumber.ToString());
        // The width grows 23 per rank, so rank 5 gives 115.
        RefRarityIconSprite.width = unitRank * 23;
	}
}
