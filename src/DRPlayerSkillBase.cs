using UnityEngine;

/// <summary>
/// [DR]Playerスキル動作ベースクラス
/// </summary>
public abstract class DRPlayerSkillBase : DRSkillBase {

    #region SkillUser

    /// <summary>
    /// スキル使用者
    /// </summary>
    private DRPlayerCtrl User;

    /// <summary>
    /// スキル使用者
    /// </summary>
    public DRPlayerCtrl SkillUser { get { return this.User; } }

    /// <summary>
    /// スキル使用者のTransform
    /// </summary>
    protected Transform SkillUserTransform { get { return SkillUser.PlayerObjTrans; } }

    #endregion

    #region IsCritical
    /// <summary>
    /// クリティカルしたかどうか
    /// </summary>
    public bool IsCritical { get; protected set; }
    #endregion

    /// <summary>
    /// バトルアイテムスキル発動フラグ
    /// </summary>
    protected bool IsBattleItemSkill;

    protected bool IsSkipSkillAttackVoice;

    /// <summary>
    /// [DR]連携スキル用
    /// </summary>
    protected DRPlayerChainSkillCtrl ChainSkillCtrl;

    /// <summary>
    /// スキルユーザーにアニメーションを再生
    /// </summary>
    /// <param name="animType">再生するアニメーションの種類</param>
    /// <param name="isFade">ブレンドするか</param>
    protected void PlaySkillUserAnim(DRConstant.AnimType animType, bool isFade = true)
    {
        // A negative last argument is passed on unchanged to PlayHighPriorityAnim.
        SkillUser.AnimCtrl.PlayHighPriorityAnim(animType, isFade, -1f);
    }

    /// <summary>
    /// 設定
    /// </summary>
    /// <param name="skill">スキルデータ</param>
    /// <param name="user">スキル使用者</param>
    /// <param name="isCritical">クリティカルしたかどうか</param>
    public virtual void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
    {
        this.SkillData = skill;
        // The cast throws if the user is not a DRPlayerCtrl, so only player characters may run
        // player skills.
        this.User = (DRPlayerCtrl)user;
        this.IsCritical = isCritical;
        this.IsBattleItemSkill = isBattleItemSkill;
        this.IsSkipSkillAttackVoice = isSkipSkillAttackVoice;

        // [DR]連携スキルを含むプレイヤーの攻撃スキルだったら連携スキルCtrlを取り出す
        this.ChainSkillCtrl = this.gameObject.GetComponent<DRPlayerChainSkillCtrl>();
    }
}
