
/// <summary>
/// Groups a nested per-item data holder under DRTempData, pairing a DRDataDrop record with an
/// HPBySpawnTiming value and a Spawned flag.
/// </summary>
public class DRTempData
{
	public class DREnemyHitItemCtrlData
	{
		public bool				Spawned = false ;
		public int				HPBySpawnTiming ;
		public DRData.DRDataDrop	RefItemMaster ;
		
		/// <summary>
		/// Leaves HPBySpawnTiming at 0 and RefItemMaster null; Spawned starts false with either
		/// constructor.
		/// </summary>
		public DREnemyHitItemCtrlData()
		{
		}
		
		public DREnemyHitItemCtrlData( int hPBySpawnTiming, DRData.DRDataDrop refItemMaster )
		{
			HPBySpawnTiming = hPBySpawnTiming ;
			RefItemMaster = refItemMaster ;
		}
	}
}
