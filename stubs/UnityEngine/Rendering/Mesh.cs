// Part of the Unity stand-in: Mesh and CombineInstance, geometry kept as vertices and a submesh count.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Geometry: its vertices and how many submeshes it has. Nothing is drawn.</summary>
	public class Mesh : Object
	{
		Vector3[] m_Vertices = new Vector3[0];

		public Vector3[] vertices
		{
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = (Vector3[])value.Clone(); }
		}

		public int subMeshCount { get; set; } = 1;

		/// <summary>Appends the vertices of each part; each part becomes a submesh unless merged.</summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var all = new List<Vector3>();
			foreach (CombineInstance part in combine)
			{
				if (part.mesh == null) continue;
				foreach (Vector3 v in part.mesh.m_Vertices) all.Add(useMatrices ? part.transform.MultiplyPoint3x4(v) : v);
			}
			m_Vertices = all.ToArray();
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	/// <summary>One part handed to Mesh.CombineMeshes.</summary>
	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}
}
