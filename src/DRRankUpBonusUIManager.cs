/*
 * At scene start, chooses between the rank-up bonus panel and the rank-cap panel, activates only
 * that one, and slides it from its FromPos to its ToPos.
 */
using UnityEngine;
using DRData;

public class DRRankUpBonusUIManager : MonoBehaviour {

	#region Exported Variables
	
	public RankUIData			RankUpBonusData;
	public RankUIData			RankCapData;
	public DRUIMoveSceneStart	SlideFadeUIData;
	
	#endregion
	
	#region Main Functions
	
	void Update () {}

	private void OnStartScene()
	{
		SlideFadeUIData.InitializeMoveUI();
		
		// Looks up the data for the player's next level. A null result means there is no further
		// level, so the cap panel is shown.
		DRDataLevelUp levelUp		= DRDataManager.Instance.TableManager.GetLevelUp(DRDataManager.Instance.UserManager.Player.Level+1);
		
		if(levelUp != null)
		{
			RankUpBonusData.RankUIObj.SetActive(true);
			RankCapData.RankUIObj.SetActive(false);
			// The last argument passes the target y position of the slide.
			SlideFadeUIData.AddMoveUI(RankUpBonusData.RankUIObj,false,RankUpBonusData.FromPos,RankUpBonusData.ToPos,RankUpBonusData.ToPos.y);
		}
		else
		{
			RankUpBonusData.RankUIObj.SetActive(false);
			RankCapData.RankUIObj.SetActive(true);
			SlideFadeUIData.AddMoveUI(RankCapData.RankUIObj,false,RankCapData.FromPos,RankCapData.ToPos,RankCapData.ToPos.y);
		}
		
		SlideFadeUIData.StartMoveUI();
	}
	
	#endregion
	
	#region Classes
	
	[System.Serializable]
	public class RankUIData
	{
		public GameObject		RankUIObj;
		/// <summary>
		/// Both positions default to zero, so they must be set in the inspector or the panel will
		/// not move.
		/// </summary>
		public Vector3			FromPos					= Vector3.zero;
		public Vector3			ToPos					= Vector3.zero;
	}
	
	#endregion
}
