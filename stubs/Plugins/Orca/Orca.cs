// Stand-in for the Orca hints-and-tips service SDK (Orca): there is no service here, so no page is ever recommended.
/// <summary>Recommended strategy pages fetched from the service by page hash.</summary>
public static class Orca
{
	public static void Configure(string appKey, string secretKey)
	{
	}

	/// <summary>Asks the service for the page of hash; no answer comes here.</summary>
	public static void GetRecommendPage(string hash, int kind, string optionalData)
	{
	}

	public static bool IsRecommendPage(string hash)
	{
		return false;
	}

	public static void ShowRecommendPage(string hash)
	{
	}
}
