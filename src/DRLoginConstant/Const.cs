/*
 * Read-only login constants: localization keys for a free-space attention message and a close
 * button, plus one integer.
 */
using UnityEngine;

namespace DRLoginConstant
{
	public class Const
	{
		public static readonly string	LOCALIZE_ATTENTION_FREESPACE = "Login_Attention_FreeSpace" ;
	    public static readonly string	LOCALIZE_BUTTON_CLOSE		= "Common_Close" ;

		public static readonly int		ATTENTION_FREESPACE		= 200 ;
	}
}
