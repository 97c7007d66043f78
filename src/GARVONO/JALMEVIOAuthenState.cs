/*
 * Outcomes of an input check; OK is 0 and so the default value.
 */
namespace GARVONO
{
	public enum JALMEVIOAuthenState
	{
		OK,
		SPACIAL_CHARACTER,
		WRONG_EMAIL_FORMAT,
		EMPTY,
		NOT_MATCH_LENGTH
	}
}
