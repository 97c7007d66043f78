// Part of the Unity stand-in: renderers, which keep their materials and settings; nothing is drawn.
namespace UnityEngine
{
	/// <summary>Draws its GameObject with materials; here only the materials and flags are kept.</summary>
	public class Renderer : Component
	{
		Material[] m_Shared = new Material[0];
		bool m_Instanced;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		public Material[] sharedMaterials
		{
			get { return (Material[])m_Shared.Clone(); }
			set { m_Shared = value != null ? (Material[])value.Clone() : new Material[0]; m_Instanced = false; }
		}

		public Material sharedMaterial
		{
			get { return m_Shared.Length > 0 ? m_Shared[0] : null; }
			set { if (m_Shared.Length == 0) m_Shared = new Material[1]; m_Shared[0] = value; m_Instanced = false; }
		}

		/// <summary>This renderer's own copies of its materials, made on first use as the engine does.</summary>
		public Material[] materials
		{
			get
			{
				if (!m_Instanced)
				{
					for (int i = 0; i < m_Shared.Length; i++)
					{
						if (m_Shared[i] != null) m_Shared[i] = new Material(m_Shared[i]) { name = m_Shared[i].name + " (Instance)" };
					}
					m_Instanced = true;
				}
				return (Material[])m_Shared.Clone();
			}
			set { sharedMaterials = value; m_Instanced = true; }
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; m_Instanced = true; }
		}
	}

	/// <summary>Renders the mesh of a MeshFilter.</summary>
	public class MeshRenderer : Renderer
	{
	}

	/// <summary>Renders a mesh bent by bones.</summary>
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
		public Transform[] bones { get; set; } = new Transform[0];
	}
}
