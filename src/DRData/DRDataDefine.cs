namespace DRDataDefine
{
	/// <summary>
	/// Values of the servants table.
	/// </summary>
	public static class DRDataServants
	{
		/// <summary>
		/// The servants' "behavior" column.
		/// </summary>
		public enum EHavior
		{
			Mole = 1,
		}
	}
}
