// Stand-in for the Prime31 plug-in's JSON helper (Prime31.Json): writes JSON through MiniJSON.
namespace Prime31
{
	/// <summary>JSON text from dictionaries, lists and plain values.</summary>
	public static class Json
	{
		public static string jsonEncode(object obj)
		{
			return MiniJSON.Json.Serialize(obj);
		}
	}
}
