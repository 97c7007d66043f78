/*
 * Holds a unit's class, element, size, rank and part IDs, serialized by Unity, and turns them into
 * asset names for DRCustomCharacter. Rank selects the body naming scheme, class decides which IDs
 * fill it, and material names add an element suffix to the model names. IsMultiModelUnit and
 * IsMultiMaterialUnit tell the builder whether to load a separate head and face material, and
 * GenerateWait writes the two weapon-type strings back into the instance.
 */
using UnityEngine;

[System.Serializable]
public class DRCustomCharacterInfo
{
	/// <summary>
	/// D2, D3 and D4 pad to two, three and four digits, so class 2, bone 5 and body 7 give
	/// "chr_c02r01s005_b_0007". Some formats hard-code the rank part as r01 or r03.
	/// </summary>
	private const string DRCCI_N_BODY_FORMAT         	 = "chr_c{0:D2}r01s{1:D3}_b_{2:D4}";
	private const string DRCCI_N_BODY_S_SP_FORMAT        = "chr_c{0:D2}r{1:D2}s{2:D3}_b_0001";
	private const string DRCCI_N_BODY_SP_FORMAT          = "chr_c{0:D2}r{1:D2}s{2:D3}_b_0000";
	
	private const string DRCCI_R_BODY_MULTI_FORMAT   	 = "chr_c{0:D2}r03s{1:D3}_b_{2:D4}";
	private const string DRCCI_R_BODY_SINGLE_FORMAT  	 = "chr_c{0:D2}r{1:D2}s{2:D3}_b_{3:D4}";
	private const string DRCCI_SR_BODY_FORMAT        	 = "chr_c{0:D2}r{1:D2}s{2:D3}_b_{3:D4}";
	
	private const string DRCCI_HEAD_FORMAT           = "chr_c{0:D2}r03s{1:D3}_h_{2:D4}";
	
	/// <summary>
	/// The common face takes only a number; the unique face puts class, rank and bone before the
	/// number.
	/// </summary>
	private const string DRCCI_MAT_FORMAT_CMN_FACE   = "chr_cmn_f_{0:D4}";
	private const string DRCCI_MAT_FORMAT_UNIQUE_FACE= "chr_c{0:D2}r{1:D2}s{2:D3}_f_{3:D4}";

	// クラス
	[SerializeField] DRData.EClass m_class = DRData.EClass.Knight;
	
	// 属性
	[SerializeField] DRData.EElement m_attrib  = DRData.EElement.None;
	
	// サイズ
	[SerializeField] DRData.EUnitSize m_size  = DRData.EUnitSize.S;
	
	// ランク
	[SerializeField] int m_rank = 1;
	
	// サイズか属性 
	[SerializeField] 
	int    m_type = 0;
	
	// クラス品種
	[SerializeField] int   m_unitId;
	
	// 骨格
	[SerializeField] int   m_boneId;
	
	// 体間
	[SerializeField] int   m_bodyId;
	
	// 顔間
	[SerializeField] int   m_faceId;
	
	// 首間
	[SerializeField] int   m_headId;

    // 射撃武器の武器種
	private string m_shotWpnType;

    // 攻撃武器の武器種
    private string m_atkWpnType;

    /// <summary>
    /// When set, rank 3–4 units of the listed classes use a single body named with their own rank
    /// instead of an r03 body plus a separate head.
    /// </summary>
    [SerializeField]
    private bool m_bModelCasting;

    // コンストラクタ
    public DRCustomCharacterInfo()
	{
		m_class  = DRData.EClass.Knight;
		m_attrib = DRData.EElement.None;
		m_size   = DRData.EUnitSize.S;
		
		m_bodyId   = 0;
		m_faceId   = 0;
		m_headId   = 0;

        m_bModelCasting = false;
	}
	
	/// <summary>
	/// refSkeletonId is stored as the bone ID, and the type field is left at its default.
	/// </summary>
	public DRCustomCharacterInfo(DRData.EClass refClass, 		DRData.EElement refAttrib,  DRData.EUnitSize refSize, int refRank,
                                 int refBodyId,  int refSkeletonId, int refFaceId, int refHeadId, int refUnitId, bool bModelCasting)
	{
		m_class   = refClass;
		m_attrib  = refAttrib;
		m_size    = refSize;
		m_rank    = refRank;
		
		m_bodyId  = refBodyId;
		m_faceId  = refFaceId;
		m_headId  = refHeadId;
		
		m_unitId  = refUnitId;
		m_boneId  = refSkeletonId;

        this.m_bModelCasting = bModelCasting;
	}
	
	public DRData.EClass Class
	{
		set{ m_class = value; }
		get{ return m_class; }
	}
	
	public DRData.EElement Attribute
	{
		set{ m_attrib = value; }
		get{ return m_attrib; }
	}
	
	public DRData.EUnitSize Size
	{
		set{ m_size = value; }
		get{ return m_size; }
	}
	
	public int Rank
	{
		set{ m_rank = value; }
		get{ return m_rank; }
	}

	/// <summary>
	/// Size S always reports 1, whatever was stored; other sizes return the stored value.
	/// </summary>
	public int Type
	{
		set{ m_type = value; }
		get{ return (Size == DRData.EUnitSize.S) ? 1 : m_type; }
	}

	public int BoneID
	{
		set{ m_boneId = value; }
		get{ return m_boneId; }
	}

	public int BodyID
	{
		set{ m_bodyId = value; }
		get{ return m_bodyId; }
	}
	
	public int FaceID
	{
		set{ m_faceId = value; }
		get{ return m_faceId; }
	}
	
	public int HeadID
	{
		set{ m_headId = value; }
		get{ return m_headId; }
	}
	
	public int UnitID
	{
		set{ m_unitId = value; }
		get{ return m_unitId; }
	}

    public string ShotWeaponType
    {
        set { m_shotWpnType = value; }
        get { return m_shotWpnType; }
    }

    public string AttackWeaponType
    {
        set { m_atkWpnType = value; }
        get { return m_atkWpnType; }
    }

    public bool IsModelCasting
    {
        set { m_bModelCasting = value; }
        get { return m_bModelCasting; }
    }

	/// <summary>
	/// Ranks 1–2 and 3–4 each have their own scheme, and every other rank, including 0, falls into
	/// the last branch. At rank 1–2 the listed classes use bone and body ID; other classes use rank
	/// and bone with a fixed tail of _b_0001 for size S and _b_0000 otherwise.
	/// </summary>
	public string BodyModelPath
	{
		get
		{
			// n
			if(Rank == 1 || Rank == 2)
			{
				if (Class == DRData.EClass.Knight || Class == DRData.EClass.Wizard || 
					Class == DRData.EClass.Samurai || Class == DRData.EClass.Ninja || Class == DRData.EClass.Beast || 
					Class == DRData.EClass.Golem || Class == DRData.EClass.Dragon || Class == DRData.EClass.Angel ||
					Class == DRData.EClass.Demon) 
                {
					return string.Format(DRCCI_N_BODY_FORMAT, (int)Class, BoneID, BodyID);
				}
				else
				{
					if (Size == DRData.EUnitSize.S)
					{
						return string.Format(DRCCI_N_BODY_S_SP_FORMAT, (int)Class, Rank, BoneID);
					}
					else
					{
						return string.Format(DRCCI_N_BODY_SP_FORMAT, (int)Class, Rank, BoneID);
					}
				}
			}
			// r
			else if (Rank == 3 || Rank == 4)
			{
				if (Class == DRData.EClass.Knight || Class == DRData.EClass.Wizard || 
					Class == DRData.EClass.Samurai || Class == DRData.EClass.Ninja || Class == DRData.EClass.Beast || 
					Class == DRData.EClass.Angel || Class == DRData.EClass.Demon) 
                {
                    // Without model casting the body comes from the r03 format and is paired with
                    // the head from HeadModelPath; with it, the actual rank is used and no head is
                    // loaded.
                    if (m_bModelCasting)
                    {
                        return string.Format(DRCCI_R_BODY_SINGLE_FORMAT, (int)Class, Rank, BoneID, BodyID);
                    }
                    else
                    {
					    return string.Format(DRCCI_R_BODY_MULTI_FORMAT, (int)Class, BoneID, BodyID);
                    }
				}
				else
				{
					return string.Format(DRCCI_R_BODY_SINGLE_FORMAT, (int)Class, Rank, BoneID, BodyID);
				}
			}
			// sr
			else
			{
				if (Class == DRData.EClass.Knight || Class == DRData.EClass.Wizard || 
					Class == DRData.EClass.Samurai || Class == DRData.EClass.Ninja || Class == DRData.EClass.Beast ||
					Class == DRData.EClass.Golem || Class == DRData.EClass.Dragon || Class == DRData.EClass.Angel ||
					Class == DRData.EClass.Demon) 
                {
					// In this branch the listed classes fill the last field with UnitID rather
					// than BodyID.
					return string.Format(DRCCI_SR_BODY_FORMAT, (int)Class, Rank, BoneID, UnitID);
				}
				else
				{
					return string.Format(DRCCI_SR_BODY_FORMAT, (int)Class, Rank, BoneID, BodyID);
				}
			}
		}	
	}
	
	// ModelPathと違いr以外は存在しない
	public string HeadModelPath
	{
		get
		{
			// Rank is always written as r03 and UnitID fills the last field: class 2, bone 5 and
			// unit 12 give "chr_c02r03s005_h_0012".
			return string.Format(DRCCI_HEAD_FORMAT, (int)Class, BoneID, UnitID);
		}
	}

	public string BodyMaterialPath
	{
		// Element Fire appends "_fr"; an element outside the switch in GetAttributeSuffix leaves
		// the name ending in a bare underscore.
		get	{ return BodyModelPath	+ "_" + GetAttributeSuffix(Attribute); }
	}

	public string HeadMaterialPath
	{
		get	{ return HeadModelPath	+ "_" + GetAttributeSuffix(Attribute); }
	}

	public string FaceMaterialPath
	{
		get
		{
			// ビーストはゴブリン以外の顔を共用
			if(Class == DRData.EClass.Beast)
			{
				// For Beast, a negative face ID counts as 1, and 1 selects the shared face with
				// the element suffix, such as "chr_cmn_f_0001_wt" for Water. Any other ID builds a
				// unique face name from class, rank and bone.
				int CmnBeastFaceNo = (FaceID < 0) ? 1 : FaceID;
				return (CmnBeastFaceNo == 1) ?
					(string.Format(DRCCI_MAT_FORMAT_CMN_FACE, CmnBeastFaceNo) + "_" + GetAttributeSuffix(Attribute)) :
					string.Format(DRCCI_MAT_FORMAT_UNIQUE_FACE, (int)Class, Rank, BoneID, CmnBeastFaceNo);
			 
			}
			// それ以外
			else if(Class == DRData.EClass.Knight || Class == DRData.EClass.Wizard || 
					Class == DRData.EClass.Samurai || Class == DRData.EClass.Ninja || 
					Class == DRData.EClass.Golem   || Class == DRData.EClass.Angel ||
					Class == DRData.EClass.Demon)
			{
				// For these classes a negative ID counts as 0, and 0 always gives
				// "chr_cmn_f_0000_vd", whatever the element.
				int UniqueFaceNo = (FaceID < 0) ? 0 : FaceID;
				return (UniqueFaceNo == 0 ) ? 
					(string.Format(DRCCI_MAT_FORMAT_CMN_FACE, UniqueFaceNo) + "_vd" ) :
					string.Format(DRCCI_MAT_FORMAT_UNIQUE_FACE, (int)Class, Rank, BoneID, UniqueFaceNo);
			}
			// 該当しない場合はコモンの値を使う
			else
			{
                return string.Format(DRCCI_MAT_FORMAT_CMN_FACE, 0) + "_vd";
			}
		}
	}
	
	// 身体、顔、頭部分のマテリアルが分かれているかどうか
	public bool IsMultiMaterialUnit
	{
		// Size S is never multi-material; Golem qualifies only with bone ID 11, and classes
		// outside both lists never do.
		get	
		{
			// NからSサイズなら常に単一マテリアル(多分…)
			if(Size == DRData.EUnitSize.S){ return false; }
			if(Class == DRData.EClass.Knight || Class == DRData.EClass.Wizard || 
					Class == DRData.EClass.Samurai || Class == DRData.EClass.Ninja || Class == DRData.EClass.Beast ||  
					Class == DRData.EClass.Angel || Class == DRData.EClass.Demon) { return true; }
			else if(Class == DRData.EClass.Golem)  { return BoneID == 11; }
			else { return false; }
		}
	}
	
	// 身体、頭部分がSR,N,Rどれか３種類以上で構成されているかどうか
	public bool IsMultiModelUnit
	{
		get	
		{
			// NからSサイズなら常に単一パーツ(多分…)
			if(Size   == DRData.EUnitSize.S){ return false; }
			// Only ranks 3 and 4 can split body and head, matching the r03 body format in
			// BodyModelPath; model casting turns the split off.
			if(Rank != 3 && Rank != 4) { return false; }
			
			if(Class == DRData.EClass.Knight || Class == DRData.EClass.Wizard || 
					Class == DRData.EClass.Samurai || Class == DRData.EClass.Ninja || Class == DRData.EClass.Beast ||
					Class == DRData.EClass.Angel || Class == DRData.EClass.Demon)
            {
                return m_bModelCasting == false;
            }
			else if(Class == DRData.EClass.Golem)  
            {
                if (BoneID != 11)
                {
                    return false;
                }

                return m_bModelCasting == false;
            }

			return false;
		}
	}
	
	/// <summary>
	/// Unlisted elements return an empty string.
	/// </summary>
	private static string GetAttributeSuffix(DRData.EElement attrib)
	{
		string Suffix = string.Empty;
		switch(attrib)
		{
			case DRData.EElement.Dark	: Suffix = "dk"; break;
			case DRData.EElement.Fire	: Suffix = "fr"; break;
			case DRData.EElement.Light	: Suffix = "lt"; break;
			case DRData.EElement.Wood	: Suffix = "wd"; break;
			case DRData.EElement.Water	: Suffix = "wt"; break;
			case DRData.EElement.None	: Suffix = "vd"; break;
		}
		return Suffix;
	}
}
