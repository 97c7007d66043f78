/*
 * EURL and EURLTYPE give the matching names the same numbers, 0 to 10, so a cast between them maps
 * one environment to the same one. EURL adds GUID (11) and EURLTYPE adds DEBUG (999).
 */
namespace DRWWWConstant
{
	public enum EURL
	{
		Fullbokko = 0,
		Review = 1,
		Master = 2,
		Staging01 = 3,
		Staging02 = 4,
		Staging03 = 5,
		Develop03 = 6,
		Develop01 = 7,
		Test01 = 8,
		Test02 = 9,
		Test03 = 10,
		GUID = 11,
	}

	public enum EURLTYPE
	{
		RELEASE_FULLBOKKO = 0,
		RELEASE_REVIEW = 1,
		RELEASE_MASTER = 2,
		RELEASE_STAGING01 = 3,
		RELEASE_STAGING02 = 4,
		RELEASE_STAGING03 = 5,
		RELEASE_DEVELOP03 = 6,
		RELEASE_DEVELOP01 = 7,
		RELEASE_TEST01 = 8,
		RELEASE_TEST02 = 9,
		RELEASE_TEST03 = 10,
		DEBUG = 999,
	}
}
