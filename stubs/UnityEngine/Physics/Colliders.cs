// Part of the Unity stand-in: colliders, which keep their shape and enabled state; nothing collides.
namespace UnityEngine
{
	/// <summary>A 3D collider; only its enabled state is kept.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	/// <summary>A box-shaped 3D collider.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
	}

	/// <summary>A sphere-shaped 3D collider.</summary>
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}

	/// <summary>A 2D collider.</summary>
	public class Collider2D : Behaviour
	{
	}

	/// <summary>A box-shaped 2D collider.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}
}
