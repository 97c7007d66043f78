using System;

namespace DRData
{
  /// <summary>
  /// ユニットデータの基底クラス
  /// </summary>
  public abstract class DRDataUnit : ADRDatabaseInitializedData
  {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="id"></param>
    public DRDataUnit(Int64 id) : base(id)
    {
      // With PreloadData off, loading is put off until the first getter calls PostInitialize.
      if (DRDataManager.PreloadData)
      {
        this.InitializeFromDB();
      }
      else
      {
        _initialized = false;
      }
    }

    /// <summary>
    /// 対応するユニットの参照
    /// </summary>
    public DRDataUnitBase UnitBase
    {
      get
      {
        // Lazy load: the first access runs InitializeFromDB and LinkDataReferences, which set
        // _initialized so later accesses skip the work.
        if(_initialized == false) PostInitialize();
        return _unitBase;
      }
      protected set { _unitBase = value; }
    }

    /// <summary>
    /// ユニットのコリジョン半径サイズ
    /// </summary>
    public float CollisionRadius
    {
      get
      {
        if(_initialized == false) PostInitialize();
        return _collisionRadius;
      }
      protected set { _collisionRadius = value; }
    }

    /// <summary>
    /// ガンセット
    /// </summary>
    public DRDataGunSet GunSet
    {
      get
      {
        if(_initialized == false) PostInitialize();
        return _gunSet;
      }
      protected set { _gunSet = value; }
    }

    /// <summary>
    /// 表示順
    /// </summary>
    public int SortOrder
    {
      get { return this.UnitBase.SortOrder; }
    }

    /// <summary>
    /// ユニットの名称（英語）
    /// </summary>
    public string Name
    {
      get { return this.UnitBase.Name; }
    }

    /// <summary>
    /// 説明
    /// </summary>
    public string Description
    {
      get { return this.UnitBase.Description; }
    }

    /// <summary>
    /// レアリティ
    /// </summary>
    public int Rank
    {
      get { return this.UnitBase.Rank; }
    }

    /// <summary>
    /// クラス
    /// </summary>
    public EClass Class
    {
      get { return this.UnitBase.Class; }
    }

    /// <summary>
    /// 絵画像情報フルパス(Resources/texture/unit_fullから)
    /// </summary>
    public System.Text.StringBuilder ImageFullPath
    {
      get { return this.UnitBase.ImageFullPath; }
    }

    /// <summary>
    /// 顔画像情報フルパス(Resources/texture/unit_faceから)
    /// </summary>
    public System.Text.StringBuilder ImageFacePath
    {
      get { return this.UnitBase.ImageFacePath; }
    }

    /// <summary>
    /// 絵画像情報フルパス(Resources/texture/unit_skillから)
    /// </summary>
    public System.Text.StringBuilder ImageSkillPath
    {
      get { return this.UnitBase.ImageSkillPath; }
    }

    /// <summary>
    /// 属性
    /// </summary>
    public EElement Element
    {
      get { return this.UnitBase.Element; }
    }

    /// <summary>
    /// 属性(サブ).nullable
    /// </summary>
    public EElement? ElementSub
    {
      get { return this.UnitBase.ElementSub; }
    }

    /// <summary>
    /// モデル
    /// </summary>
    public int ModelBodyID
    {
      get { return this.UnitBase.ModelBodyID; }
    }

    /// <summary>
    /// 固有の顔テクスチャ(サーランダー用)を使用するか
    /// </summary>
    public bool IsUseUniqueModelFaceTexture
    {
      get { return this.UnitBase.IsUseUniqueModelFaceTexture; }
    }

    /// <summary>
    /// スケルトン
    /// </summary>
    public int SkeletonID
    {
      get { return this.UnitBase.SkeletonID; }
    }

    /// <summary>
    /// キャストモデルかどうか.
    /// </summary>
    /// <value> キャストモデルならtrue.</value>
    public bool IsModelCasting {
      get { return this.UnitBase.IsModelCasting; }
    }

    /// <summary>
    /// 明示的にユニットの初期化 (非同期で共通初期化と個別初期化を実行した際に使用される事を想定)
    /// </summary>
    protected void PostInitialize()
    {
      // InitializeFromDB must set _initialized to true; otherwise every property access would
      // reload.
      this.InitializeFromDB();
      this.LinkDataReferences();
    }


    /// <summary>
    /// モデルを表示するかどうか.
    /// </summary>
    /// <value> モデルを表示するかどうか</value>
    public bool ShowModel {
      get { return this.UnitBase.ShowModel; }
    }

    /// <summary>
    /// マスターデータをデータベースからロードする
    /// </summary>
    public override void InitializeFromDB()
    {
      _initialized = true;
    }

    /// <summary>
    /// DBロード後に実行される参照リンク付け
    /// ※この関数の実行タイミングは DRDataManager 内に寄る
    ///   この関数の実行タイミングが呼ばれるより前にDRDataを使用しない事。
    /// </summary>
    public override void LinkDataReferences()
    {
      // Until InitializeFromDB has run, linking does nothing.
      if(!_initialized) return;
    }

    /*
     * MemberVariables
     */
    // データ初期化
    protected bool _initialized;

    #region Member Variables
    private DRDataUnitBase _unitBase; // 対応するユニットベースデータの参照
    private float _collisionRadius; // コリジョン半径
    private DRDataGunSet _gunSet; // ガンセット
    #endregion
  }
}
