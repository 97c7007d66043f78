/*
 * Holds one base_units row as display and model data for a unit, loaded either in the constructor
 * when DRDataManager.PreloadData is set or on the first property read. Every getter checks
 * _initialized and, when it is false, runs PostInitialize, which calls InitializeFromDB and then
 * LinkDataReferences. InitializeFromDB fills the backing fields through private setters, which do
 * not check the flag, and sets _initialized at its end. The three image path getters build their
 * paths once from SortOrder and cache them.
 */
using System;
using System.Text;

namespace DRData
{
  /// <summary>
  /// ユニットベースデータ
  /// </summary>
  public class DRDataUnitBase : ADRDatabaseInitializedData
  {
    public DRDataUnitBase(Int64 id) : base(id)
    {
      if (DRDataManager.PreloadData)
      {
        this.InitializeFromDB();
      }
      else
      {
        // Deferring the load leaves every field at its default until a getter triggers
        // PostInitialize.
        _initialized = false;
      }
    }

    /// <summary>
    /// キャラクターの表示順
    /// </summary>
    public int SortOrder
    {
      get
      {
        // The first read of any property performs the whole database load; later reads go straight
        // to the backing field.
        if(_initialized == false) PostInitialize();
        return _sortOrder;
      }
      private set { _sortOrder = value; }
    }

    /// <summary>
    /// ユニットの名称（英語）
    /// </summary>
    public string Name
    {
      get
      {
        if(_initialized == false) PostInitialize();
        return _name;
      }
      private set { _name = value; }
    }

    /// <summary>
    /// 説明
    /// </summary>
    public string Description
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _description;
      }
      private set { _description = value; }
    }

    /// <summary>
    /// クラス
    /// </summary>
    public EClass Class
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _class;
      }
      private set { _class = value; }
    }

    /// <summary>
    /// レアリティ
    /// </summary>
    public int Rank
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _rank;
      }
      private set { _rank = value; }
    }

    /// <summary>
    /// 属性
    /// </summary>
    public EElement Element
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _element;
      }
      private set { _element = value; }
    }

    /// <summary>
    /// 属性(サブ).nullable
    /// </summary>
    public EElement? ElementSub
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _elementSub;
      }
      private set { _elementSub = value; }
    }

    public int SkeletonID
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _skeletonID;
      }
      private set { _skeletonID = value; }
    }

    /// <summary>
    /// 絵画像情報フルパス(Resources/texture/unit_fullから)
    /// </summary>
    public System.Text.StringBuilder ImageFullPath
    {
      get
      {
        if(_initialized == false) PostInitialize();
        // The path is built on the first read, and the same StringBuilder instance is returned on
        // every later call, so it reflects the SortOrder seen at that first read.
        if(_imageFullPath == null)
        {
          this._imageFullPath = new StringBuilder();
          this._imageFullPath.Append("texture/unit_full/tex_unit_full_");
          // SortOrder is zero-padded to four digits, so 12 gives
          // texture/unit_full/tex_unit_full_0012.bin; a zero or negative SortOrder uses 0001
          // instead.
          this._imageFullPath.Append((this.SortOrder <= 0) ? "0001" : this.SortOrder.ToString("D4"));
          this._imageFullPath.Append(".bin");
        }
        return _imageFullPath;
      }
    }

    /// <summary>
    /// 顔画像情報フルパス(Resources/texture/unit_faceから)
    /// </summary>
    public System.Text.StringBuilder ImageFacePath
    {
      get
      {
        if (_initialized == false) PostInitialize();
        if (_imageFacePath == null)
        {
          this._imageFacePath = new StringBuilder();
          this._imageFacePath.Append("texture/unit_face/tex_unit_face_");
          // Same padding rule as ImageFullPath: SortOrder 7 gives
          // texture/unit_face/tex_unit_face_0007.bin.
          this._imageFacePath.Append((this.SortOrder <= 0) ? "0001" : this.SortOrder.ToString("D4"));
          this._imageFacePath.Append(".bin");
        }
        return _imageFacePath;
      }
    }

    /// <summary>
    /// 絵画像情報フルパス(Resources/texture/unit_skillから)
    /// </summary>
    public System.Text.StringBuilder ImageSkillPath
    {
      get
      {
        if(_initialized == false) PostInitialize();
        if(_imageSkillPath == null)
        {
          this._imageSkillPath = new StringBuilder();
          this._imageSkillPath.Append("texture/unit_skill/tex_unit_skill_");
          this._imageSkillPath.Append((this.SortOrder <= 0) ? "0001" : this.SortOrder.ToString("D4"));
          this._imageSkillPath.Append(".bin");
        }
        return _imageSkillPath;
      }
    }

    /// <summary>
    /// モデル
    /// </summary>
    public int ModelBodyID
    {
      get
      {
        if(_initialized == false) PostInitialize();
        return _modelBodyID;
      }
      private set { _modelBodyID = value; }
    }

    /// <summary>
    /// 固有の顔テクスチャ(サーランダー用)を使用するか
    /// </summary>
    public bool IsUseUniqueModelFaceTexture
    {
      get
      {
        if(_initialized == false) PostInitialize();
        return _isUseUniqueModelFaceTexture;
      }       
      private set { _isUseUniqueModelFaceTexture = value; }
    }

    /// <summary>
    /// キャストモデルかどうか
    /// </summary>
    public bool IsModelCasting
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _isModelCasting;
      } 
      private set { _isModelCasting = value; }
    }

    /// <summary>
    /// モデルを表示するかどうか
    /// </summary>
    public bool ShowModel
    {
      get
      {
        if (_initialized == false) PostInitialize();
        return _showModel;
      }
      private set { _showModel = value; }
    }

    /// <summary>
    /// マスターデータをデータベースからロードする
    /// </summary>
    private void PostInitialize()
    {
      // LinkDataReferences returns at once unless InitializeFromDB has set _initialized, so the
      // order of these two calls matters.
      this.InitializeFromDB();
      this.LinkDataReferences();
    }

    /// <summary>
    /// マスターデータをデータベースからロードする
    /// </summary>
    public override void InitializeFromDB()
    {
      // DBにアクセスしてデータを取得
      var database = DRDatabaseManager.Instance;
      // Left empty if the query fails or finds no row; SkeletonID then keeps its default value.
      string skeletonIDTmp = string.Empty; // スケルトンIDの文字列
      try
      {
        // The shared builder is cleared before reuse so that no text from an earlier query stays
        // in it.
        this.CommandStatementBuilder.Length = 0;
        this.CommandStatementBuilder.Append("SELECT order_number , name , flavor , rank , ");
        this.CommandStatementBuilder.Append("unit_main_trademark_id , unit_sub_trademark_id , unit_class_id , ");
        this.CommandStatementBuilder.Append("unit_body , skeleton_id , is_model_casting , is_use_model_face_texture , show_model ");
        this.CommandStatementBuilder.Append("FROM base_units WHERE id = ");
        this.CommandStatementBuilder.Append(this.ID);

        // SQLiteリーダーをロードする
        var reader = database.ExecuteQuery(this.CommandStatementBuilder.ToString());
        // With no matching row the fields keep their defaults, and the method still marks the data
        // as initialized further down.
        if (reader.HasRows)
        {
          var index = 0;
          reader.Read(); // SQLiteデータを最初から最後まで読み込む

          // Column indexes follow the order of the SELECT list, so adding or reordering a column
          // there needs the same change to these reads.
          this.SortOrder = reader.GetInt32(index); index++; // 1 order_number
          this.Name = reader.GetString(index); index++; // 2 name
          this.Description = reader.GetString(index); index++; // 3 flavor
          this.Rank = reader.GetInt32(index); index++; // 4 rank
          this.Element =(EElement)reader.GetInt32(index); index++; // 5 unit_main_trademark_id
          // A NULL sub-element is kept as null, while a NULL unit_body becomes 0 and NULL casting
          // or face-texture flags become false.
          this.ElementSub = reader.IsDBNull(index) ? null : (EElement?)reader.GetInt32(index); index++; // 6 unit_sub_trademark_id
          this.Class = (EClass)reader.GetInt32(index); index++; // 7 unit_class_id
          this.ModelBodyID = reader.IsDBNull(index) ? 0 : reader.GetInt32(index) ; index++; // 8 unit_body
          // skeleton_id is read as a string and converted only after the query, outside the try
          // block.
          skeletonIDTmp = reader.GetString(index); index++; // 9 skeleton_id
          this.IsModelCasting = reader.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(index)) ; index++; // 10 is_model_casting
          this.IsUseUniqueModelFaceTexture = reader.IsDBNull(index) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(index)); index++; // 11 is_use_model_face_texture
          this.ShowModel = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index)); index++; // 12 show_model
        }
        else
        {
        }
        reader.Dispose();
      }
      catch ( Exception )
      {
      }

      // Parsing runs outside the try, so a value that is not a whole number after trimming makes
      // int.Parse throw out of InitializeFromDB before _initialized is set.
      if ( string.IsNullOrEmpty(skeletonIDTmp) ) {
        // 取得できなかった場合は既定値のまま
      } else if ( SysGame.CommunicationEnabled ) {
        // 先頭の1文字を取り除き、残りをint型に変換してIDとして格納
        skeletonIDTmp = skeletonIDTmp.Remove(0, 1);
        // With SysGame.CommunicationEnabled the first character is dropped before parsing, so a
        // stored value such as x42 becomes 42; otherwise the whole string must already be numeric.
        this.SkeletonID = int.Parse(skeletonIDTmp);
      } else {
        // そのまま格納
        this.SkeletonID = int.Parse(skeletonIDTmp);
      }

      // The flag is set even after a failed or empty query, so a later getter does not retry the
      // load.
      _initialized = true;
    }

    /// <summary>
    /// DBロード後に実行される参照リンク付け
    /// ※この関数の実行タイミングは DRDataManager 内に寄る
    ///   この関数の実行タイミングが呼ばれるより前にDRDataを使用しない事。
    /// </summary>
    public override void LinkDataReferences()
    {
      // No references are resolved here; the method only returns early when the data has not been
      // loaded.
      if (!_initialized) return;
    }

    // データ初期化
    private bool _initialized;
    #region Member Variables
    /// <summary>
    /// The backing fields are written only by InitializeFromDB through the private setters.
    /// </summary>
    private int _sortOrder;       // キャラクターの表示順
    private string _name;         // 名称
    private string _description;  // 説明文
    private EClass _class;        // クラス
    private int _rank;            // レアリティ
    private EElement _element;    // 属性
    private EElement? _elementSub; // 属性(サブ).nullable
    private int _skeletonID;      // スケルトンID

    /// <summary>
    /// These three caches stay null until the matching path getter first runs.
    /// </summary>
    private StringBuilder _imageFullPath; //< 絵画像情報フルパス(Resources/texture/unit_fullから)
    private StringBuilder _imageFacePath; //< 顔画像情報フルパス(Resources/texture/unit_faceから)
    private StringBuilder _imageSkillPath; //< キャラクター顔画像情報フルパス(Resources/texture/unit_skillから)
    private int _modelBodyID; // モデル
    private bool _isUseUniqueModelFaceTexture; // 固有の顔テクスチャ(サーランダー用)を使用するか
    private bool _isModelCasting; // キャストモデルかどうか
    private bool _showModel; // モデルを表示するかどうか
    #endregion
  }
}
