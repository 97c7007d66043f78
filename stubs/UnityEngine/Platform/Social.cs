// Part of the Unity stand-in: UnityEngine.SocialPlatforms and UnityEngine.Serialization, namespaces the scripts import.
namespace UnityEngine.SocialPlatforms
{
	/// <summary>The social platform (game centre) entry point. No platform is attached; the scripts only import the namespace.</summary>
	public static class Social
	{
	}
}

namespace UnityEngine.Serialization
{
	/// <summary>Names a field's earlier name so saved data under that name still loads.</summary>
	[System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : System.Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }

		public string oldName { get; private set; }
	}
}
