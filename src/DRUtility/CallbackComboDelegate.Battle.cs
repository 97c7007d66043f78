public static partial class DRUtility
{
	/// <summary>
	/// Called by a combo shot when it has finished.
	/// </summary>
	public delegate void CallbackComboDelegate(DRComboShotCtrl ctrl);
}
