/*
 * Tints the renderers on a background object by a colour tween and restores their original colours
 * afterwards. Play gathers the renderers, caches their material instances and starting colours,
 * and gives each renderer a copy of the template tween. LateUpdate multiplies the cached colours
 * by the tween values each frame. Update removes the tweens and this component once the first
 * tween stops.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 背景の色を変更するアニメーションスクリプト.
/// </summary>
public class DRDecorateBgColorChangeCtrl : MonoBehaviour
{
	public TweenColor[] TwColor;	// 背景色を操作するアニメーションスクリプト.
	
	private bool IsPlay;			// 再生状態のフラグ.
	
	#region member

	private List<Color> DefaultColor;
	/// <summary>
	/// UseMaterial, DefaultColor and TwColor share indices: entry i of each belongs to the same
	/// renderer.
	/// </summary>
	private List<Material> UseMaterial;			// 変更したマテリアルを格納する.
	#endregion
	
	#region unity_method

	private void Update()
	{
		// Until Play runs, the lists are null, so both Update and LateUpdate must return early.
		if(!IsPlay) 
		{
			return;
		}
		
		// 再生中でなければ処理しない.
		if(TwColor[0].enabled)
		{
			return;
		}
		
		// 再生終了していたら破棄する.
		for(int i = 0; i < TwColor.Length; i++)
		{
			Destroy(TwColor[i]);
		}
		// Destroy is deferred to the end of the frame and LateUpdate runs after Update, so the
		// colour-restore branch in LateUpdate still runs once in the frame the tween ends.
		Destroy(this);
	}
	
	/// <summary>
	/// LateUpdate.
	/// </summary>
	void LateUpdate()
	{
		if(!IsPlay) 
		{
			return;
		}
		
		// 再生中は変色し、再生終了時は元の色に戻す.
		if(TwColor[0].enabled)
		{
			for(int i = 0; i < UseMaterial.Count; i++)
			{
				if(UseMaterial[i] != null)
				{
					// Colour multiplication is per channel. For example, a default of (1, 0.5,
					// 0.5, 1) times a tween value of (0.5, 0.5, 0.5, 1) gives (0.5, 0.25, 0.25,
					// 1).
					UseMaterial[i].color = DefaultColor[i] * TwColor[i].value;
				}
			}
		}
		else
		{
			for(int i = 0; i < UseMaterial.Count; i++)
			{
				if(UseMaterial[i] != null)
				{
					// Restoring from the cached start colour undoes the tint exactly, whatever
					// value the tween stopped on.
					UseMaterial[i].color = DefaultColor[i];
				}
			}
		}
	}
	#endregion
	
	#region public

	/// <summary>
	/// 再生をを行う関数.
	/// </summary>
	/// <param name="twColor">背景色を操作するアニメーションスクリプト</param>
	public void Play(TweenColor twColor)
	{
		List<Renderer> rendererList = new List<Renderer>();
		UseMaterial = new List<Material>();
		DefaultColor = new List<Color>();
		
		// このUIパーツのスプライトをListにAdd.
		if(renderer != null)
		{
			rendererList.Add(renderer);
			// Reading .material gives this renderer its own material instance, so tinting it does
			// not change other objects that share the same material asset.
			UseMaterial.Add(renderer.material);
			DefaultColor.Add(renderer.material.color);
		}
		
		// GetComponentsInChildren also searches this object itself, not only its children.
		MeshRenderer[] meshRendererArray = transform.GetComponentsInChildren<MeshRenderer>();
		if(meshRendererArray != null)
		{
			for(int i = 0; i < meshRendererArray.Length; i++)
			{
				rendererList.Add(meshRendererArray[i]);
				UseMaterial.Add(meshRendererArray[i].material);
				DefaultColor.Add(meshRendererArray[i].material.color);
			}
		}
		
		
		TwColor = new TweenColor[rendererList.Count];
		// それぞれに背景色変色アニメーション部品を付与.
		for(int i = 0; i < rendererList.Count; i++)
		{
			// The new tween copies every setting from the template, so all renderers animate with
			// the same curve, timing and colours.
			TweenColor tw = rendererList[i].gameObject.AddComponent<TweenColor>();
			tw.animationCurve = twColor.animationCurve;
			tw.delay = twColor.delay;
			tw.duration = twColor.duration;
			tw.from = twColor.from;
			tw.ignoreTimeScale = twColor.ignoreTimeScale;
			tw.method = twColor.method;
			tw.steeperCurves = twColor.steeperCurves;
			tw.style = twColor.style;
			tw.to = twColor.to;
			tw.tweenGroup = twColor.tweenGroup;
			
			TwColor[i] = rendererList[i].GetComponent<TweenColor>();
			// Each copy is rewound and played forward at once, so the tint starts in the same
			// frame Play is called.
			TwColor[i].ResetToBeginning();
			TwColor[i].Play(true);
		}
		
		IsPlay = true;
	}
	#endregion
}
