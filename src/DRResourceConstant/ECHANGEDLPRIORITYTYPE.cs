/*
 * Direction of a priority change; TOHIGH is 0 and so the default value.
 */
namespace DRResourceConstant
{
	public enum ECHANGEDLPRIORITYTYPE
	{
		TOHIGH = 0,
		TOLOW = 1,
	}
}
