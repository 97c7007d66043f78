/*
 * Checks sign-in form fields against anchored regular expressions and returns a
 * JALMEVIOAuthenState for each: EMPTY for an empty string, OK on a match, and a failure state
 * specific to the field otherwise.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Text.RegularExpressions;

/****************************************************
 * Class user for checking the authentication
 * User name : 6-20 letters ( only a-z A-Z 0-9 . - @ _ )
 * Password : 8-20 letters ( any characters )
 * Email : Email format is ' xxx@domainName.com ' ( Allow 2 levels domain )
 * ****************************************************/
namespace GARVONO
{
    // For real time checking
    public class JALMEVIOAuthentication : MonoBehaviour
    {

        #region Constants

        /// <summary>
        /// Anchors plus {6,20} enforce the length, so "abc12" (5 characters) fails just as a
        /// disallowed character would.
        /// </summary>
        public const string USER_NAME_PATTERN = @"^[a-zA-Z0-9-.@_]{6,20}$";
        /// <summary>
        /// '.' does not match a newline, so a password containing a line break fails even if its
        /// length is 8 to 20.
        /// </summary>
        public const string PASSWORD_PATTERN = @"^.{8,20}$";
        public const string EMAIL_PATTERN = @"^[_A-Za-z0-9-]+(\.[_A-Za-z0-9-]+)*@[A-Za-z0-9-]+(\.[A-Za-z0-9]+)*(\.[A-Za-z]{2,})$";

        #endregion
        
        public JALMEVIOAuthenState CheckUserName(string userName)
        {
            // This is an equality test, so null is not reported as EMPTY; it reaches
            // Regex.IsMatch, which throws ArgumentNullException.
            if (userName == string.Empty)
				return JALMEVIOAuthenState.EMPTY;
            
            Regex rx = new Regex(USER_NAME_PATTERN);
            if (rx.IsMatch(userName))
			   return JALMEVIOAuthenState.OK;
            else
			   return JALMEVIOAuthenState.SPACIAL_CHARACTER;
		}

        public JALMEVIOAuthenState CheckPassword(string password)
        {
            if (password == string.Empty)
				return JALMEVIOAuthenState.EMPTY;

            Regex rx = new Regex(PASSWORD_PATTERN);
            if (rx.IsMatch(password))
				return JALMEVIOAuthenState.OK;
            else
				return JALMEVIOAuthenState.NOT_MATCH_LENGTH;
         }

        public JALMEVIOAuthenState CheckEmail(string email)
        {
            if (email == string.Empty)
               return JALMEVIOAuthenState.EMPTY;

            Regex rx = new Regex(EMAIL_PATTERN);
            if (rx.IsMatch(email))
               return JALMEVIOAuthenState.OK;
            else
               return JALMEVIOAuthenState.WRONG_EMAIL_FORMAT;
        }
    }
}
