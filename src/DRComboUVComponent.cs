/*
 * Scales a UITexture's tiling and the object's size together. Start records the base scale and the
 * texture's material. SettingTiling sets uvRect to (0, 0, u, v) and multiplies the base x and y
 * scale by u and v, keeping z. Example: base (2, 3) with u=2, v=0.5 gives (4, 1.5). Before Start
 * has run, the call does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRComboUVComponent : MonoBehaviour {

    private Transform _transform;

    private Vector4 _BaseScale;

    private List<Material> _materialList;

    private UITexture _texture;

	// Use this for initialization
	void Start () {
        _materialList = new List<Material>();
        _transform = gameObject.transform;
        _BaseScale = _transform.localScale;

        _texture = gameObject.GetComponent<UITexture>();

        _materialList.Add(_texture.material);
	}
	
    /// <summary>
    /// 拡大率を入れる
    /// </summary>
    public void SettingTiling(float u, float v)
    {
        if (_texture != null)
        {
            _texture.uvRect = new Rect(0, 0, u, v);
        }

        if (_materialList != null && 0 < _materialList.Count)
        {
            _transform.localScale = new Vector3(_BaseScale.x * u, _BaseScale.y * v, _transform.localScale.z);
        }

    }
}
