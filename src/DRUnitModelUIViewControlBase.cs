/*
 * Holds one unit's character model for a UI view and ties it to its animation controller, facial
 * animation and renderer setup. LoadCharacter has the DRCustomCharacterLoader on the same
 * GameObject build the model from unit data, and SetUpModelData takes the built object, sets its
 * layers, creates AnimCtrl and FacialAnimCtrl, copies the loader's weapon types, recolors and
 * reshades the renderers and starts the first animation. NowUnitModelType selects whether UnitData
 * or UnitBaseData feeds the class and skeleton ID that the animation controller reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DRUnitModelUIViewControlBase : MonoBehaviour
{
    [Serializable]
    public class ModelTransform
    {
        /// <summary>
        /// Defaults place the model 60 units down and back, turned half around Y and scaled 60
        /// times; SetUpModelTransform applies them as local values.
        /// </summary>
        public Vector3 ModelPosition = new Vector3( 0, -60, -60 );
        public Vector3 ModelRotation = new Vector3( 0, 180, 0 );
        public Vector3 ModelScale = new Vector3( 60, 60, 60 );
    }

    public enum UnitModelTypeID
    {
        /// <summary>
        /// 所持プレイヤーユニットデータ
        /// </summary>
        InstanceUnitData,

        /// <summary>
        /// ベースプレイヤーユニットデータ
        /// </summary>
        BaseUnitData,
    };

    /// <summary>
    /// 小要素TransformObject
    /// </summary>
    public GameObject CtrlsObj { get; protected set; }

    /// <summary>
    /// レンダラーの配列
    /// </summary>
    public List<Renderer> RefRenderers { get; protected set; }

    /// <summary>
    /// アニメーション制御
    /// </summary>
    public DRUIViewUnitAnimationCtrl AnimCtrl { get; protected set; }

    /// <summary>
    /// フェイシャルアニメーションコントロール
    /// </summary>
    public DRFacialAnimationCtrl FacialAnimCtrl { get; protected set; }

    /// <summary>
    /// 射出属性
    /// </summary>
    public string ShotWeaponType { get; protected set; }

    /// <summary>
    /// 攻撃属性
    /// </summary>
    public string AttackWeaponType { get; protected set; }

    /// <summary>
    /// コマンドスタック
    /// </summary>
    protected Stack<DRCharacterCmdBase> CmdList = new Stack<DRCharacterCmdBase>();

    /// <summary>
    /// コマンドスタック
    /// </summary>
    public Stack<DRCharacterCmdBase> RefCmdList
    {
        get { return CmdList; }
        set { CmdList = value; }
    }

    /// <summary>
    /// 要素
    /// </summary>
    public DRCharacterCmdBase NowCmd
    {
        get
        {
            // Returns the top of the command stack without removing it, or null when the stack is
            // empty.
            if ( 0 < RefCmdList.Count )
            {
                return RefCmdList.Peek();
            }
            return null;
        }
    }

    protected DRCharacterManager Mg;
    public DRCharacterManager Manager     
    { 
        get { return Mg; } 
        set { Mg = value; }
    }

    /// <summary>
    /// モデルオブジェクト
    /// </summary>
    public GameObject Model { get; protected set; }
    
    /// <summary>
    /// 指令
    /// </summary>
    protected DRConstant.PlayerCmdType NowCmdType;

    /// <summary>
    /// アニメーションタイプ
    /// </summary>
    protected DRConstant.AnimType playAnimType;

    /// <summary>
    /// 所持ユニットデータ
    /// </summary>
    public DRData.DRDataPlayerUnitInstance UnitData;

    /// <summary>
    /// ベースユニットデータ
    /// </summary>
    public DRData.DRDataPlayerUnitBase UnitBaseData;

    protected UnitModelTypeID UnitModelType;
    /// <summary>
    /// 現在のユニットのモデルの種別( インスタンス : 必殺発動、ベース : 図鑑用 )
    /// </summary>
    public UnitModelTypeID NowUnitModelType
    {
        get { return UnitModelType; }
        set { UnitModelType = value; }
    }

    /// <summary>
    /// プレイヤー側
    /// </summary>
    /// <returns>プレイヤー側 true : 味方, false : 敵</returns>
    public bool IsPlayer()
    {
        return true;
    }

    /// <summary>
    /// 表示対象かどうか
    /// </summary>
    /// <param name="isActive">表示対象</param>
    public void SetActiveModel( bool isActive )
    {
        if( Model != null )
        {
            // Only when the model is already active and stays active is the controller created if
            // missing and the last played type replayed; a model switched on from inactive is only
            // activated.
            if ( Model.activeSelf && isActive )
            {
                if ( AnimCtrl == null )
                {
                    AnimCtrl = new DRUIViewUnitAnimationCtrl();
                    AnimCtrl.Init( this );
                }

                PlayAnimation( playAnimType );
            }

            Model.SetActive( isActive );
        }
    }

    /// <summary>
    /// キャラクタモデルの削除
    /// </summary>
    public void ModelDestroy() 
    {
        if( Model == null )
        {
            return;
        }

        // Unity defers Destroy to the end of the frame; clearing Model right away makes later
        // calls here and in SetActiveModel see no model.
        GameObject.Destroy( Model );
        Model = null;
    }

    /// <summary>
    /// アニメーションの再生
    /// </summary>
    /// <param name="animType">アニメーションのタイプ</param>
    /// <param name="crossFade">クロスフェードするか</param>
    public void PlayAnimation( DRConstant.AnimType animType, bool crossFade = true )
    {
        // The type is remembered so SetActiveModel can replay it; AnimCtrl must already exist, and
        // the clip is always requested with a crossfade.
        playAnimType = animType;
        AnimCtrl.PlayAnim( animType, true );
    }

    /// <summary>
    /// 色の初期化
    /// </summary>
    /// <param name="refModelObj">変更するモデルのオブジェクト</param>
    protected virtual void InitRenderer( GameObject refModelObj )
    {
        // A fresh list replaces any earlier one, so the renderers of a previous model are dropped.
        RefRenderers = new List<Renderer>();

        // renderer のリストを取得
        var rendererList = refModelObj.GetComponentsInChildren<Renderer>();
        foreach ( var renderer in rendererList )
        {
            RefRenderers.Add( renderer );
        }

        // Renderer の属性の色を指定の値に変更
        SetMeshRenderVertexColor( DRConstant.CharacterDefaultColor );

        // materialの差し替え
        foreach ( var renderer in RefRenderers )
        {
            // Every shared material of every renderer gets the shader found by name; the color
            // step above reads RefRenderers, so the list is filled before it.
            foreach( var material in renderer.sharedMaterials )
            {
                material.shader = Shader.Find( "BRASALIO/Character/VertexColoredAlpha" );
            }
        }
    }

    /// <summary>
    /// Mesh の色を変える
    /// </summary>
    /// <param name="setColor">キャラクターを指定した色に変える . RGBA</param>
    protected void SetMeshRenderVertexColor( Color setColor )
    {
        foreach( var renderer in RefRenderers )
        {
            // Reading renderer.material gives the renderer its own material instance, so the color
            // change does not reach other objects sharing the original material.
            renderer.material.SetColor( "_Color", setColor );
        }
    }

    /// <summary>
    /// モデルをロードしてアニメーションする状態にする
    /// </summary>
    /// <param name="unitData">指定するユニットデータ</param>
    protected void LoadCharacter( DRData.DRDataPlayerUnitBase unitData )
    {
        // Size is fixed to M; the seventh argument is SortOrder when IsUseUniqueModelFaceTexture
        // is set and -1 otherwise, and SortOrder also fills the next two. ReLoad follows Load on
        // the loader of this same GameObject.
        DRCustomCharacterInfo data = new DRCustomCharacterInfo( unitData.Class, unitData.Element, DRData.EUnitSize.M, unitData.Rank, unitData.ModelBodyID, unitData.SkeletonID, unitData.IsUseUniqueModelFaceTexture ? unitData.SortOrder : -1, unitData.SortOrder, unitData.SortOrder, unitData.IsModelCasting );

        var loader = gameObject.GetComponent<DRCustomCharacterLoader>();
        loader.Load( data );
        loader.ReLoad();
    }

    /// <summary>
    /// モデルをロードしてアニメーションする状態にする
    /// </summary>
    /// <param name="unitData">指定するユニットデータ</param>
    protected void LoadCharacter( DRData.DRDataPlayerUnitInstance unitData )
    {
        // Same as the base-data overload, built from the owned unit's fields.
        DRCustomCharacterInfo data = new DRCustomCharacterInfo( unitData.Class, unitData.Element, DRData.EUnitSize.M, unitData.Rank, unitData.ModelBodyID, unitData.SkeletonID, unitData.IsUseUniqueModelFaceTexture ? unitData.SortOrder : -1, unitData.SortOrder, unitData.SortOrder,unitData.IsModelCasting );

        var loader = gameObject.GetComponent<DRCustomCharacterLoader>();
        loader.Load( data );
        loader.ReLoad();
    }

    /// <summary>
    /// モデルの実情報の初期化
    /// </summary>
    /// <param name="playerModelObj">プレイヤモデルのオブジェクト</param>
    /// <param name="layerName">レイヤー</param>
    /// <param name="animType">アニメーションタイプ</param>
    protected void SetUpModelData( GameObject playerModelObj, string layerName, DRConstant.AnimType animType = DRConstant.AnimType.Natual )
    {
        // モデルを実体化
        Model = playerModelObj;

        // レイヤー設定
        ChangeModelObjectLayer( layerName );

        // 位置初期化
        transform.localPosition = new Vector3( 0, 0, 0 );

        // モデルアニメーション設定
        SetUpAnimationController( playerModelObj );

        // The weapon types are copied after AnimCtrl exists but before PlayAnimation, because
        // GetAnimName reads them to build the first clip name; renderers are then taken from the
        // loader's Character, not from the object passed in.
        var loader = GetComponent<DRCustomCharacterLoader>();
        ShotWeaponType = loader.CharacterInfo.ShotWeaponType;
        AttackWeaponType = loader.CharacterInfo.AttackWeaponType;

        // 色の初期化
        InitRenderer( loader.Character );

        // アニメーション再生
        playAnimType = animType;
        PlayAnimation( playAnimType );
    }

    /// <summary>
    /// モデルのレイヤー変更
    /// </summary>
    /// <param name="layerName">レイヤー</param>
    protected void ChangeModelObjectLayer( string layerName )
    {
        // Only the model, its children and their children get the layer; anything deeper keeps its
        // own.
        Model.layer = LayerMask.NameToLayer( layerName );
        foreach ( Transform child1 in Model.transform )
        {
            child1.gameObject.layer = LayerMask.NameToLayer( layerName );
            foreach ( Transform child2 in child1 )
            {
                child2.gameObject.layer = LayerMask.NameToLayer( layerName );
            }
        }
    }

    protected void SetUpModelTransform( ModelTransform modelTransform )
    {
        Model.transform.localPosition = modelTransform.ModelPosition;
        // Euler turns the stored degrees into a rotation; the default (0, 180, 0) is a half turn
        // about Y.
        Model.transform.localRotation = Quaternion.Euler( modelTransform.ModelRotation );
        Model.transform.localScale    = modelTransform.ModelScale;
    }

    /// <summary>
    /// モデルのアニメーション制御の初期化
    /// </summary>
    /// <param name="playerModelObj"></param>
    protected void SetUpAnimationController( GameObject playerModelObj )
    {
        // A new controller replaces any existing one, discarding its priority and slowdown state.
        AnimCtrl = new DRUIViewUnitAnimationCtrl();
        AnimCtrl.Init( this );

        // フェイシャルアニメーションアセットから取得してくる
        FacialAnimCtrl = new DRFacialAnimationCtrl();
        // The facial component is searched for under the passed model object.
        FacialAnimCtrl.Init( playerModelObj.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.PlayerUnit );
    }
}
