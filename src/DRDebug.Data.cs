using UnityEngine;

public partial class DRDebug
{
	/// <summary>
	/// Errors and warnings of the data layer, written to the log.
	/// </summary>
	public static void LogError( object message )
	{
		Debug.LogError( message );
	}

	public static void LogWarning( object message )
	{
		Debug.LogWarning( message );
	}
}
