/*
 * Plays flipbook facial animation by moving the main texture offset of a renderer material whose
 * name contains "face", or of the renderer's material when none does. Initialize runs from Awake
 * and is retried on each Update until clips and a material exist. SetAnimation and PlayAnimation
 * then pick a clip. Update then drives a Start/Play/Stop state machine that advances frames by the
 * time group's delta time.
 */
using UnityEngine;

using System.Collections.Generic;

public class DRFacialAnimation : MonoBehaviour {

	/// <summary>
	/// Base offsets of the four quarters of the sheet. The index that picks a clip in SetAnimation
	/// also picks its entry here, so only clip indices 0 to 3 have one.
	/// </summary>
	private static readonly Vector2[] UV = new Vector2[] {
		new Vector2(0,0),
		new Vector2(0.5f,0),
		new Vector2(0,0.5f),
		new Vector2(0.5f,0.5f),
	};


	[SerializeField] public Vector2 Tiles = new Vector2( 2, 2 );
	[SerializeField] bool playAutomatically = false;
	[SerializeField] List<DRFacialAnimationClip> facialClips;

	public enum FacialAnimState {
		Start,
		Play,
		Stop
	}

	//Internal
	bool isInit = false;
	DRFacialAnimationClip targetClip;

	FacialAnimState animState;

	Material			targetMaterial;
	Vector2				textureOffset = new Vector2();
	float				animTime	= 0;
	int					animStep	= 0;
	Vector2				uv;


	public DRTime.Group TimeGroup
	{
		get;
		set;
	}

	public FacialAnimState AnimState { get{ return animState; } }

	/// <summary>
	/// True only for clips with more than one frame; a single-frame clip counts as static.
	/// </summary>
	public bool IsAnim { get{ return targetClip != null ? targetClip.faceAnimArray.Length > 1 : false; } }

	float DeltaTime { get{ return DRTime.deltaTime[ (int)TimeGroup ]; } } 

	/// <summary>
	/// Renderer.materials hands out per-instance copies, so the chosen copy is destroyed along with
	/// this component.
	/// </summary>
	void OnDestroy()
	{
		Destroy( targetMaterial );
		targetMaterial = null;
	}
	void Awake()
	{
		Initialize();
	}
	void Update()
	{
		// Nothing plays until initialization succeeds; each frame tries again instead.
		if( isInit == false ) {
			Initialize();
			return;
		}
		switch( animState )
		{
			case FacialAnimState.Start: 	InternalStart();	break;
			case FacialAnimState.Play:		InternalPlay();		break;
			case FacialAnimState.Stop:		InternalStop();		break;
		}
	}
	public void AddClip( DRFacialAnimationClip clip )
	{
		// Clips are deduplicated by asset name, so a different clip object with a name already
		// present is ignored.
		var ret = facialClips.FindIndex( obj => obj.name == clip.name );

		if( ret == -1 ) {
			facialClips.Add( clip );
		}
	}
	public void SetAnimation( string animationName )
	{
		SetAnimation( GetAnimationID( animationName ) );
	}
	public void SetAnimation( int id )
	{
		// Initialize runs first so that targetMaterial exists before InternalStart writes its
		// offset.
		Initialize();

		targetClip	= facialClips[ id ];
		uv			= UV[ id ];
	
		animState	= FacialAnimState.Start;
		// Starting immediately shows the clip's first frame in this call rather than on the next
		// Update, then moves the state to Play.
		InternalStart();

	}
	public void PlayAnimation()
	{
		Initialize();

		// A clip that is already set resumes from its current step and time without a reset.
		if( targetClip == null ) {
			targetClip	= facialClips[ 0 ];
			uv			= UV[ 0 ];
			InitTextureSetting();
		}
		animState	= FacialAnimState.Play;
	}
	public void StopAnimation()
	{
			animState	= FacialAnimState.Stop;
	}

	public string GetAnimationName( int id )
	{
		return facialClips[ id ].name;
	}
	public int GetAnimationID( string name )
	{
		return facialClips.FindIndex( obj => obj.name == name );
	}
	public int GetCurrentClipID()
	{
		return GetAnimationID( targetClip.name );
	}
	public string GetCurrentClipName()
	{
		return targetClip.name;
	}
	void Initialize()
	{
		// Returns at once after the first successful run, so repeated calls from Awake, Update and
		// the public methods cost nothing.
		if( isInit ) return;
		isInit = true;

		//マテ設定
		foreach( Material m in GetComponent<Renderer>().materials ) 
		{
			// The loop keeps overwriting, so the last matching material is the one used.
			if( m.name.Contains( "face" ) == false ) continue;

			targetMaterial = m;
		} 
		targetMaterial = targetMaterial ?? renderer.material;
		
		//クリップ設定
		if( facialClips == null ) {
			facialClips = new List<DRFacialAnimationClip>();
		}
		// Any of these leaves isInit false, so the next Update retries.
		if( (facialClips.Count == 0) || (facialClips[ 0 ] == null) || (targetMaterial == null) ) {
			isInit = false;
			return;
		}
		targetClip	= facialClips[ 0 ];
		uv			= UV[ 0 ];

		//アニメーション開始処理
		if( playAutomatically ) {
			animState = FacialAnimState.Start;
			InternalStart();
		}
		else {
			animState = FacialAnimState.Stop;
		}
	}

	void InternalStart()
	{
		InitTextureSetting();
		animState = FacialAnimState.Play;
	}
	void InternalPlay()
	{
		animTime += DeltaTime;

		//現在表示されている物よりも遅い場合次に表示する物が決定する
		if( animTime > targetClip.faceAnimArray[ animStep ].time ) {
			animTime = 0;
			animStep++;
			if( animStep == targetClip.faceAnimArray.Length ) {
				if( targetClip.isLoop ) {
					animStep = 0;
				} 
				else {
					// A non-looping clip stays on its last frame's offset, because this path
					// returns before writing a new offset.
					animState = FacialAnimState.Stop;
					return;
				}
			}
			targetMaterial.mainTextureOffset = GetTextureOffset( animStep );
		}
	}
	void InternalStop()
	{
	}

	void InitTextureSetting()
	{
		animTime = 0;
		animStep = 0;
		targetMaterial.mainTextureOffset = GetTextureOffset( 0 );
	}
	/// <summary>
	/// Size of one tile as a fraction of the texture; for example, Tiles (2,2) gives (0.5,0.5).
	/// </summary>
	Vector2 GetTextureScale()
	{
		return new Vector2(){
			x = 1 / Tiles.x,
			y = 1 / Tiles.y,
		};
	}
	Vector2 GetTextureOffset( int index )
	{
		// The step's id over Tiles moves the offset within the clip's area; the y offset is
		// negated, so for example UV (0.5, 0.5) with id (0, 0) becomes offset (0.5, -0.5).
		textureOffset.x = uv.x + targetClip.faceAnimArray[ index ].id.x / Tiles.x;
		textureOffset.y = -( uv.y + targetClip.faceAnimArray[ index ].id.y / Tiles.y );
		return textureOffset;
	}

}
