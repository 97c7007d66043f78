/*
 * Abstract base for battle characters. It holds the command stack, the manager reference, the
 * animation controllers, the weapon type strings and a cache of the model's shared materials.
 * Update forwards to the animation and facial controllers when they are present. OnStartScene
 * caches the transform and takes its parent object as the character root, so the component must
 * sit under a parent. The top of the stack is the running command, and PopCmd finishes and
 * disables it. InitRenderer must run before the shader and colour helpers, since they iterate the
 * cached material list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class DRCharacterCtrlBase : MonoBehaviour 
{

	#region プロパティ
	/// <summary> コマンドスタック </summary>
	protected Stack< DRCharacterCmdBase > CmdList = new Stack<DRCharacterCmdBase>();
	
	protected DRCharacterManager Mg;
	
	/// <summary> キャラクタルートのゲームオブジェクト </summary>
	public GameObject CtrlsObj
	{
		get;
		protected set;
	}
	
	/// <summary> キャラクタのアニメーションコントロールクラス </summary>
	public DRCharacterAnimationCtrl AnimCtrl
	{
		get;
		protected set;
	}
	/// <summary> キャラクタの表情アニメーションコントロールクラス </summary>
	public DRFacialAnimationCtrl FacialAnimCtrl
	{
		get;
		protected set;
	}
	/// <summary> ガンの武器の種類 </summary>
	public string ShotWeaponType
	{
		get;
		set;
	}
	/// <summary> 装備武器の種類 </summary>
	public string AttackWeaponType
	{
		get;
		set;
	}
	
	/// <summary> 当たり判定の半径 </summary>
	public float SphereRadius
	{
		get;
		protected set;
	}
	
	/// <summary> モデルデータのTransform </summary>
	public Transform MyTransform
	{
		get;
		protected set;
	}

	/// <summary> モデルデータのトランスフォーム </summary>
	public Transform ModelTrans
	{
		get;
		protected set;
	}

	/// <summary> このキャラが使用しているマテリアル一覧を配列で保存しておく </summary>
	protected  List< Material > CachedSharedMaterials
	{ 
		get; private set; 
	}
	
	#region プロパティ

	public Stack<DRCharacterCmdBase> RefCmdList
	{
		get { return CmdList; }
		set { CmdList = value; }
	}
	
	public DRCharacterCmdBase NowCmd
	{
		get
		{
			// An empty stack gives null rather than throwing.
			if( 0 < RefCmdList.Count ) return RefCmdList.Peek(); 
			return null;
		}
	}

	public DRCharacterManager Manager
	{
		get { return Mg; }
		set { Mg = value; }
	}

	#endregion
	#endregion
	#region イベント
	
	protected virtual void OnStartScene()
	{
		MyTransform = transform;

		CtrlsObj = MyTransform.parent.gameObject;
	}
	protected virtual void OnFinishScene(){}
	
	#endregion
	
	#region 内部メソッド


	#endregion
	#region メソッド
	#region update
	protected virtual void Update()
	{
		if( AnimCtrl != null ) AnimCtrl.Update();
		if( FacialAnimCtrl != null ) FacialAnimCtrl.Update();
	}
	#endregion

	// キャラクターが実行しているコマンドを停止させる
	public void PopCmd()
	{
		if( CmdList == null )
		{
			return;
		}
		
		if( 0 < CmdList.Count )
		{
			// Popped before OnFinishCmd, so the command is already off the stack when it finishes.
			// Disabling it stops its Update calls, and the command below it becomes NowCmd.
			DRCharacterCmdBase cmd = CmdList.Pop();
			cmd.OnFinishCmd();
			cmd.enabled = false;
		}
	}
	
	/// <summary>
	/// モデルデータにセットされたマテリアルのリストを取得
	/// </summary>
	protected virtual void InitRenderer( GameObject refModelObj )
	{
		CachedSharedMaterials = new List<Material>();

		Renderer[] renders = refModelObj.GetComponentsInChildren<Renderer>();
		for( int i = 0, loopLng = renders.Length; i < loopLng; ++i )
		{
			// sharedMaterials are the material assets themselves, so the shader and colour changes
			// below affect every renderer that uses them, not only this character.
			CachedSharedMaterials.AddRange( renders[i].sharedMaterials );
		}		

		// Every cached material starts at DRConstant.CharacterDefaultColor.
		ResetMeshRenderVertexColor();
	}

	/// <summary>
	/// シェーダーを変更
	/// </summary>
	protected void SetShader( string path )
	{
		for( int i = 0, loopLng = CachedSharedMaterials.Count; i < loopLng; ++i )
		{
			// The shader is looked up by name once for each material.
			CachedSharedMaterials[ i ].shader = Shader.Find( path );
		}		
	}

	/// <summary>
	/// シェーダのカラーを元の色に戻す
	/// </summary>
	protected void ResetMeshRenderVertexColor()
	{
		// デフォルトステータスに戻す
		for( int i = 0, loopLng = CachedSharedMaterials.Count; i < loopLng; ++i )
		{
			CachedSharedMaterials[ i ].SetColor( "_Color", DRConstant.CharacterDefaultColor );
		}
	}

	/// <summary>
	/// シェーダのカラーを変更
	/// </summary>
	public void SetMeshRenderVertexColor( Color setColor )
	{
		for ( int i = 0, loopLng = CachedSharedMaterials.Count; i < loopLng; ++i )
		{
			CachedSharedMaterials [ i ].SetColor( "_Color", setColor );
		}
	}

	/// <summary>
	/// プレイヤーかどうか
	/// </summary>
	public virtual bool IsPlayer()
	{
		// Base answer is false; DRCharacterAnimationCtrl.Init uses this to choose between player
		// and enemy unit data and casts the owner to match.
		return false;
	}
	#endregion
	
}
