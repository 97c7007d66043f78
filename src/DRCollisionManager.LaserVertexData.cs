/*
 * Builds a laser's hit area as a rectangle of four 2D corners on the XZ plane, with Vector2.y
 * holding Z. The rectangle is CollisionRadius wide and 25 units (twice CenterZ) long along the
 * transform's forward axis.
 */
using UnityEngine;

public partial class DRCollisionManager {

	public class LaserVertexData {

		private const float CenterZ = 12.5f;

		public Vector2[] Vertex { private set; get; }

		public LaserVertexData(Transform shotTrans, DRData.DRDataShotLaser laser) {
			// Corners 0→1→2→3 run round the rectangle in order, which IsHitLaser's edge table
			// relies on.
			Vertex = new Vector2[4];

			Vector3 side = shotTrans.right * (laser.CollisionRadius * 0.5f);
			Vector3 front = shotTrans.forward * CenterZ;

			Vertex[0].x = side.x + front.x;
			Vertex[0].y = side.z + front.z + CenterZ;
			Vertex[1].x = side.x - front.x;
			Vertex[1].y = side.z - front.z + CenterZ;
			Vertex[2].x = -side.x - front.x;
			Vertex[2].y = -side.z - front.z + CenterZ;
			Vertex[3].x = -side.x + front.x;
			Vertex[3].y = -side.z + front.z + CenterZ;
		}
	}
}
