public static partial class DRUtility
{
	/// <summary>
	/// Checks on values sent to the game server.
	/// </summary>
	public static partial class Communication
	{
		/// <summary>
		/// An invite code is one or more upper-case letters and digits.
		/// </summary>
		public static bool ValidationInviteCode(string inviteCode)
		{
			if (string.IsNullOrEmpty(inviteCode))
			{
				return false;
			}
			foreach (char c in inviteCode)
			{
				if (!((c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
				{
					return false;
				}
			}
			return true;
		}
	}
}
