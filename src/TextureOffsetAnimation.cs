using UnityEngine;

/// <summary>
/// Scrolls the texture of its renderer's material at a fixed speed, on the clock of its time
/// group (so that pausing or slowing that group slows the scroll too).
/// </summary>
public class TextureOffsetAnimation : MonoBehaviour
{
	public Vector2 Speed = Vector2.zero;

	public DRTime.Group? TimeGroup { get; set; }

	private Renderer TargetRenderer;

	void Start()
	{
		TargetRenderer = GetComponent<Renderer>();
	}

	void Update()
	{
		if (TargetRenderer == null || TargetRenderer.material == null)	return;
		Vector2 offset = TargetRenderer.material.mainTextureOffset + Speed * (TimeGroup.HasValue ? DRTime.deltaTime[(int)TimeGroup.Value] : Time.deltaTime);
		offset.x -= Mathf.Floor(offset.x);
		offset.y -= Mathf.Floor(offset.y);
		TargetRenderer.material.mainTextureOffset = offset;
	}
}
