/*
 * Pairs a user name with the player unit base that the unit manager returns for the given ID.
 */
namespace DRData
{
	public class DRGachaWinner
	{
		public DRGachaWinner( string userName, long baseUnitId )
		{
			this.UserName = userName;
			this.GotUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(baseUnitId);
		}


		public string UserName { get; private set; }
		public DRDataPlayerUnitBase GotUnit { get; private set; }
	}
}
