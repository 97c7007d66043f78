/*
 * Singleton that holds the active ultimate skill data and owns at most one on-screen object for
 * each field kind. InitializeActiveUtmostSkill stores the data and, by its Kind, builds the
 * matching field. The field is built by instantiating a prefab under the battle skill parent,
 * adding a time-controlled effect on the EnemyShot group, and initializing the prefab's
 * controller. GetActiveUtmostSkill returns the active data as a requested subtype.
 * FinishUtmostSkill clears the data and destroys both field objects.
 */
using UnityEngine;

/// <summary>
/// アルティメットスキルマネージャークラス
/// </summary>
public class DRUtmostSkillManager : MonoBehaviour
{
	// --------------------------------
	//  Public
	// --------------------------------
	/// <summary>
	/// インスタンス
	/// </summary>
	public static DRUtmostSkillManager Inst { get; private set; }

	/// <summary>
	/// スキル獲得画面上効果演出オブジェクト参照
	/// </summary>
	public GameObject SkillGainFieldObject { get; private set; }

	/// <summary>
	/// ダメージ増幅画面上効果演出オブジェクト参照
	/// </summary>
	public GameObject DamageAmplifyFieldObject { get; private set; }

	// --------------------------------
	//  Serialize variables.
	// --------------------------------
	[SerializeField]
	private GameObject RefSkillGainFieldPf;
	[SerializeField]
	private GameObject RefDamageAmplifyFieldPf;

	// --------------------------------
	//  Member variables.
	// --------------------------------

	private DRData.DRDataUtmostSkill ActiveUtmostSkill;

	// --------------------------------
	//  Mono methods.
	// --------------------------------
	void Awake()
	{
		// Inst stays null until this Awake runs, and a later Awake replaces it.
		Inst = this;
	}

	void Start()
	{
	}

	void Update()
	{
	}

	// シーン開始時処理
	void OnStartScene()
	{
	}

	// シーン終了時処理
	void OnFinishScene()
	{
	}

	// --------------------------------
	//  Private methods.
	// --------------------------------

	public T GetActiveUtmostSkill<T>() where T : DRData.DRDataUtmostSkill
	{
		/* 発動中でない場合はnull */
		T skill = null;
		// The method returns null when no skill is active or when the active data is not of type
		// T, because the as cast yields null.
		if (ActiveUtmostSkill == null)
		{
			return skill;
		}

		skill = ActiveUtmostSkill as T;
		return skill;
	}

	/// <summary>
	/// アルティメットスキル初期設定
	/// </summary>
	/// <param name="skillData"></param>
	public void InitializeActiveUtmostSkill(DRData.DRDataUtmostSkill skillData, DRPlayerCtrl skillOwner)
	{
		// The data is stored before the switch, so a Kind with no case still counts as active,
		// just without a field object.
		ActiveUtmostSkill = skillData;
		switch (skillData.Kind)
		{
			case DRData.EUtmostSkillType.SkillGainField:
				CreateSkillGainFieldObject(skillData as DRData.DRDataUtmostSkillSkillGainField);
				break;
			case DRData.EUtmostSkillType.DamageAmplifyField:
				CreateDamageAmplifyFieldObject(skillData as DRData.DRDataUtmostSkillDamageAmplifyField, skillOwner);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// アルティメットスキル終了
	/// </summary>
	public void FinishUtmostSkill()
	{
		ActiveUtmostSkill = null;
		// Both objects are destroyed whichever kind was started, and each destroy is skipped when
		// its object is absent.
		DestroySkillGainFieldObject();
		DestroyDamageAmplifyFieldObject();
	}

	/// <summary>
	/// スキル獲得画面上効果演出オブジェクト生成
	/// </summary>
	private void CreateSkillGainFieldObject(DRData.DRDataUtmostSkillSkillGainField skillData)
	{
		// An existing object is destroyed first, so starting the same kind again never leaves two
		// fields.
		if (SkillGainFieldObject != null)
		{
			Destroy(SkillGainFieldObject);
			SkillGainFieldObject = null;
		}

		SkillGainFieldObject = DRUtility.Instantiate(RefSkillGainFieldPf, DRBattleUtility.Inst.RefSkill3DParentObj.transform);
		// The added component is set to the EnemyShot time group.
		SkillGainFieldObject.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		// The prefab must carry this controller, since GetComponent returns null when it is
		// absent.
		DRUtmostSkillSkillGainFieldCtrl skillGainFieldCtrl = SkillGainFieldObject.GetComponent<DRUtmostSkillSkillGainFieldCtrl>();
		skillGainFieldCtrl.Initialize(skillData);
	}

	/// <summary>
	/// スキル獲得画面上効果演出オブジェクト破棄
	/// </summary>
	private void DestroySkillGainFieldObject()
	{
		if (SkillGainFieldObject != null)
		{
			Destroy(SkillGainFieldObject);
			SkillGainFieldObject = null;
		}
	}

	/// <summary>
	/// ダメージ増幅画面上効果演出オブジェクト生成
	/// </summary>
	/// <param name="skillData">スキルデータ</param>
	/// <param name="skillOwner">スキル実行者</param>
	private void CreateDamageAmplifyFieldObject(DRData.DRDataUtmostSkillDamageAmplifyField skillData, DRPlayerCtrl skillOwner)
	{
		if (DamageAmplifyFieldObject != null)
		{
			Destroy(DamageAmplifyFieldObject);
			DamageAmplifyFieldObject = null;
		}

		// This follows the same build steps as the skill-gain field.
		DamageAmplifyFieldObject = DRUtility.Instantiate(RefDamageAmplifyFieldPf, DRBattleUtility.Inst.RefSkill3DParentObj.transform);
		DamageAmplifyFieldObject.AddComponent<DRTimeControlledEffect>().TimeGroup = DRTime.Group.EnemyShot;
		DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyFieldCtrl = DamageAmplifyFieldObject.GetComponent<DRUtmostSkillDamageAmplifyFieldCtrl>();
		damageAmplifyFieldCtrl.Initialize(skillData, skillOwner);
	}

	/// <summary>
	/// ダメージ増幅画面上効果演出オブジェクト破棄
	/// </summary>
	private void DestroyDamageAmplifyFieldObject()
	{
		if (DamageAmplifyFieldObject != null)
		{
			// Destroying the object also runs its controller's OnDestroy, which despawns the field
			// effect and removes the tap handlers.
			Destroy(DamageAmplifyFieldObject);
			DamageAmplifyFieldObject = null;
		}
	}
}
