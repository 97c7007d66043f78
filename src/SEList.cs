/// <summary>
/// Names of the sound effects played by name (SysSound.PlaySE takes ToString() of a value).
/// </summary>
public enum SEList
{
	SE_Cmn_Button_Unit,
	SE_Cmn_Sell,
}
