/*
 * Keeps a node panel's clipping in step with a scrolling list panel. After each frame's updates,
 * it computes where the list's clip region sits relative to this object. While that offset lies
 * within plus or minus drawRange, it copies the list's clipping mode, x, width, height and
 * softness to the node panel, with y shifted by fixedClipRangeY. Outside that range, the node
 * panel keeps its last values.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRUIPanelSyncClipping : MonoBehaviour
{
	[SerializeField] private UIPanel refListPanel;
	[SerializeField] private UIPanel refNodePanel;
	[SerializeField] private float listOriginPosY; 	// リストパネルの座標原点
	[SerializeField] private float fixedClipRangeY;	// クリッピングが無い状態での、子パネルのクリッピング設定Y
	[SerializeField] private float drawRange =  480.0f; // クリッピングを適応する真となる範囲

	private void LateUpdate()
	{
		// クリッピング処理
		FixedClipping();
	}

	/// <summary>
	/// リストパネルを初期化する
	/// </summary>
	/// <param name="listPanel">List panel.</param>
	public void InitListPanel(UIPanel listPanel)
	{
		this.refListPanel = listPanel;
	}

	/// <summary>
	///親パネルから子パネルにクリッピングを適応させる処理
	/// </summary>
	private void FixedClipping()
	{
		float clipRangeY = this.ClipRangeY;

		// クリッピング処理
		if (clipRangeY >= -this.drawRange && clipRangeY <= this.drawRange)
		{
			// 親のクリッピング設定を子にも適応
			this.refNodePanel.clipping = this.refListPanel.clipping;
			this.refNodePanel.baseClipRegion = new Vector4(this.refListPanel.baseClipRegion.x, clipRangeY - this.fixedClipRangeY, this.refListPanel.baseClipRegion.z, this.refListPanel.baseClipRegion.w);
			this.refNodePanel.clipSoftness = new Vector2(this.refListPanel.clipSoftness.x, this.refListPanel.clipSoftness.y);
		}
	}

	/// <summary>
	/// 親であるリストパネルのクリッピングにおける、座標Yを返します。
	/// </summary>
	/// <value>The clip range y.</value>
	private float ClipRangeY
	{
		get
		{
			// Clip centre y minus this object's y plus the origin, plus half the clip height. For
			// example, clip y 0, height 800, local y 100 and origin 0 give 300, which is inside
			// the default 480 range.
			return (this.refListPanel.baseClipRegion.y - (this.transform.localPosition.y + this.listOriginPosY)) + (this.refListPanel.baseClipRegion.w / 2f);
		}
	}
}
