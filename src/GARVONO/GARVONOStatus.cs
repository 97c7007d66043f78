/*
 * Account kinds, numbered 0 to 4 from NewUser to BindingAccount.
 */
namespace GARVONO
{
	public enum GARVONOStatus
	{
		NewUser,
		GuestAccount,
		FacebookAccount,
		EvranexAccount,
		BindingAccount
	}
}
