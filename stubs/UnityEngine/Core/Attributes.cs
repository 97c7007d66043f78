// Part of the Unity stand-in: the attributes the scripts put on classes and fields.
using System;

namespace UnityEngine {
	/// <summary>Unity serializes (and Instantiate copies) this private field.</summary>
	public sealed class SerializeField : Attribute {
	}

	/// <summary>Keeps a field out of the inspector.</summary>
	public sealed class HideInInspector : Attribute {
	}

	/// <summary>A heading over a field in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;

		public HeaderAttribute(string header) {
			this.header = header;
		}
	}

	/// <summary>Limits a number field in the inspector.</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute {
		public readonly float min;
		public readonly float max;

		public RangeAttribute(float min, float max) {
			this.min = min;
			this.max = max;
		}
	}

	/// <summary>Components that AddComponent adds first when the object lacks them.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	/// <summary>The script also runs in the editor; no effect in a player.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	/// <summary>Where the script shows in the editor's component menu.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}
}
