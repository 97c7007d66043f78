/*
 * Manages penalty markers for up to six players: one icon per player slot on the turn bar, plus
 * one object instantiated from a serialized prefab for the active penalty skill. A single instance
 * registers itself in the static Inst during Awake, and callers reach it through that property.
 * When an icon is replaced or destroyed, it starts its Out animation and moves to a wait list.
 * LateUpdate polls that list each frame and drops icons once EndCheck has despawned them.
 * AllReset, which OnFinishScene also runs, despawns every icon at once, clears PenaltyUser,
 * ActivePenalty and PenaltyTarget, and destroys the prefab instance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// DRプレイヤーペナルティマネージャクラス
/// </summary>
public class DRPlayerPenaltyManager : MonoBehaviour {

    /// <summary>
    /// プレイヤーアイコン単位移動量
    /// </summary>
    private const float PlayerIconSlideValue = 106f;


    #region Serialize

    /// <summary>
    /// CreateVenomObject instantiates this prefab and then calls Initialize on its
    /// DREnemySkillPenaltyVenomCtrl, so the prefab must carry that component.
    /// </summary>
    [SerializeField]
    private GameObject RefPenaltyVenomPf;                   // ペナルティヨツアミプレハブ

    #endregion

    #region PlayerPenaltyIcon

    /// <summary>
    /// PlayerPenaltyIcon配列
    /// ターンバー上に表示されるアイコンを保持
    /// </summary>
    private DRPenaltyIconCtrl[] PlayerPenaltyIcon = new DRPenaltyIconCtrl[6];

    /// <summary>
    /// ペナルティアイコンの終了を待つrリスト
    /// </summary>
    private List<DRPenaltyIconCtrl> EndPenaltyIconList = new List<DRPenaltyIconCtrl>();

    #endregion

    #region Inst

    /// <summary>
    /// DRプレイヤーペナルティマネージャのインスタンス
    /// </summary>
    public static DRPlayerPenaltyManager Inst { get; private set; }

    #endregion

    #region PenaltyUser

    /// <summary>
    /// ペナルティ発動対象
    /// </summary>
    public DREnemyCtrlBase PenaltyUser { get; set; }

    #endregion

    #region ActivePenalty

    /// <summary>
    /// 有効状態のペナルティスキル
    /// </summary>
    public DRData.DRDataEnemyPenaltySkill ActivePenalty { get; set; }

    #endregion

    #region PenaltyTarget

    /// <summary>
    /// ペナルティが適用されるかどうか
    /// </summary>
    public bool[] PenaltyTarget { get; set; }

    #endregion

    #region PenaltyVenomObj

    /// <summary>
    /// Holds the instance made by CreateVenomObject, or null when there is none; creating a new one
    /// destroys the previous one first, so only one is referenced at a time.
    /// </summary>
    public GameObject PenaltyVenomObj { get; private set; }
    #endregion

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        // A later Awake on another manager overwrites Inst, so the last one awakened is the one
        // callers reach.
        Inst = this;

        this.PenaltyUser = null;
        this.ActivePenalty = null;
        // Six flags, one per player slot like PlayerPenaltyIcon; AllReset sets them to false but
        // keeps the array.
        this.PenaltyTarget = new bool[6];
        this.PenaltyVenomObj = null;
    }

    private void Update()
    {

    }

    /// <summary>
    /// ペナルティアイコン終了待ちのリストで再生が終了したら独立をさせる
    /// </summary>
    private void LateUpdate()
    {
        if (1 <= EndPenaltyIconList.Count)
        {
            for (int i = 0; i < this.EndPenaltyIconList.Count; i++)
            {
                // EndCheck also copies the main sprite's alpha onto the sub sprite on each poll,
                // so it runs every frame while the icon is waiting, not only at the end.
                if (!this.EndPenaltyIconList[i].EndCheck())
                {
                    continue;
                }

                // Decrementing i makes the loop check the element that shifts into slot i; with
                // [A, B] and A finished, i goes 0 to -1 to 0 and then checks B.
                this.EndPenaltyIconList.RemoveAt(i--);
            }
        }
    }

    /// <summary>
    /// OnFinishScene
    /// </summary>
    private void OnFinishScene()
    {
        // Runs the same full cleanup as AllReset.
        AllReset();
    }

    #region PlayerPenaltyIcon

    /// <summary>
    /// プレイヤーの番号を決定してペナルティアイコンを作る
    /// </summary>
    /// <param name="playerIdx">プレイヤーの番号</param>
    public void CreatePlayerPenaltyIcon(int playerIdx)
    {
        // アイコンを作る前に今作るアイコンがあるか確認してしまう
        if (null != PlayerPenaltyIcon[playerIdx])
        {
            // もし前に作られたアイコンが残っていれば破棄する
            PlayerPenaltyIcon[playerIdx].Destroy();
            // 一応リストのほうに移して明示的に消したと保持しておく
            EndPenaltyIconList.Add(PlayerPenaltyIcon[playerIdx]);
            // ヌルにしてしまう
            PlayerPenaltyIcon[playerIdx] = null;
        }

        // 破棄が終わったら改めて作る
        // 内部でロードしてるのでここでは待たない
        PlayerPenaltyIcon[playerIdx] = new DRPenaltyIconCtrl();
        // X advances 106 per slot: index 0 gives -295 and index 5 gives 235. playerIdx must be 0
        // to 5 to fit the six-element array.
        PlayerPenaltyIcon[playerIdx].Icon.MyTransform.localPosition
            = new Vector3(-295f + PlayerIconSlideValue * playerIdx, -470f, -150f);
    }

    /// <summary>
    /// プレイヤーの番号を決定して伏木化をする
    /// </summary>
    /// <param name="playerIdx"></param>
    public void DestroyPenaltyIcon(int playerIdx)
    {
        // ペナルティアイコンが有効な値を持っていて
        if (null != PlayerPenaltyIcon[playerIdx])
        {
            // 表示を破棄して
            PlayerPenaltyIcon[playerIdx].Destroy();
            // 終了待ちのリストに移動して
            EndPenaltyIconList.Add(PlayerPenaltyIcon[playerIdx]);
            // Nullにする
            PlayerPenaltyIcon[playerIdx] = null;
        }
    }
    #endregion

    #region PenaltyVenom

    /// <summary>
    ///　プレハブをロードしてペナルティのオブジェクトを作る
    /// </summary>
    public void CreateVenomObject(DRData.DRDataEnemyPenaltySkill penaltySkill)
    {
        // もし作ろうとしたペナルティヨツアミが既にあれば削除する
        if (null != this.PenaltyVenomObj)
        {
            // Clearing the reference right after Destroy keeps the field from pointing at the
            // dying object before the new one is assigned.
            Destroy(this.PenaltyVenomObj);
            this.PenaltyVenomObj = null;
        }

        // Venomを作る
        this.PenaltyVenomObj = DRUtility.Instantiate(RefPenaltyVenomPf,
            DRBattleUtility.Inst.RefSkill3DParentObj.transform);

        // カットする場合があるのでCtrlを外に移動した
        // 内部で親に対して操作するので2がPenaltyVenomObjしか触らない
        PenaltyVenomObj.AddComponent<DRTimeControlledEffect>().TimeGroup =
            DRTime.Group.EnemyShot;

        // Initialize runs after the time-group component is added, and it positions the object
        // itself.
        DREnemySkillPenaltyVenomCtrl venom =
            PenaltyVenomObj.GetComponent<DREnemySkillPenaltyVenomCtrl>();

        // 初期化を始める 親子関係の問題で内部でポジションなどを操作する
        venom.Initialize(penaltySkill);
    }

    /// <summary>
    /// ヨツアミを破棄する
    /// </summary>
    public void DestroyVenomObject()
    {
        // Safe to call when nothing exists; AllReset relies on this.
        if (null != this.PenaltyVenomObj)
        {
            Destroy(this.PenaltyVenomObj);
            this.PenaltyVenomObj = null;
        }
    }

    #endregion

    #region AllReset

    /// <summary>
    /// すべての変数を初期化する
    /// </summary>
    public void AllReset()
    {
        // プレイヤーのペナルティアイコンを破棄する
        for (int i = 0; i < this.PlayerPenaltyIcon.Length; i++)
        {
            // Empty slots are skipped.
            if (null == this.PlayerPenaltyIcon[i])
            {
                continue;
            }

            // A slot whose control has no Icon is skipped, so Despawn is never called on null.
            if (null == this.PlayerPenaltyIcon[i].Icon)
            {
                continue;
            }

            // Despawns straight away without the Out animation, unlike DestroyPenaltyIcon.
            this.PlayerPenaltyIcon[i].Icon.Despawn();
            this.PlayerPenaltyIcon[i] = null;
        }

        // 終了待ちのリストに所属するペナルティアイコンを破棄する
        for (int i = 0; i < this.EndPenaltyIconList.Count; i++)
        {
            if (null == this.EndPenaltyIconList[i])
            {
                continue;
            }

            // Entries without an Icon are skipped, as in the slot loop above.
            if (null == this.EndPenaltyIconList[i].Icon)
            {
                continue;
            }

            this.EndPenaltyIconList[i].Icon.Despawn();
            this.EndPenaltyIconList[i] = null;
        }

        // リストを初期化
        this.EndPenaltyIconList.Clear();

        // 主導変数を初期化
        PenaltyUser = null;
        // Both the acting enemy and the skill are cleared, so no penalty is active after reset.
        ActivePenalty = null;

        // Flags are cleared in place, so callers holding the array see the reset.
        for (int i = 0; i < this.PenaltyTarget.Length; i++)
        {
            this.PenaltyTarget[i] = false;
        }

        // Also removes the prefab instance, finishing the reset.
        DestroyVenomObject();
    }
    #endregion

    /// <summary>
    /// ペナルティアイコンクラス
    /// </summary>
    private class DRPenaltyIconCtrl
    {
        #region Icon
        /// <summary>
        /// Comes from the recycle pool and becomes null once EndCheck despawns it. Destroy and
        /// EndCheck dereference it without a check, so neither may be called after that.
        /// </summary>
        public DRRecycleShieldIcon Icon { get; private set; }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DRPenaltyIconCtrl()
        {
            // アイコンオブジェクトを作る
            this.Icon = DRObjectRecycleManager.Inst.GetShieldIconObject();

            // 2Dオブジェクトの最前面の親オブジェクトに親子付けする
            this.Icon.MyTransform.parent = DRPlayerManager.Inst.RefSkill2DParent.transform;

            // アニメーションかすぐ始まるようにする
            this.Icon.Anim.IsNextUpdate = true;

            // アニメーションの開始位置はデフォルトオブジェクトの座標を使わないで数値で指定
            this.Icon.Anim.IsInPositionEnable = false;

            // アイコンをFillAmountを使って描画するので全開しておく
            this.Icon.MainSprite.fillAmount = 1f;

            // Start関数を呼んで細かいところを直す
            Icon.Start();

            // ここでアセットバンドルを呼び出してテクスチャを変更する
            this.Icon.SetSpriteName("Battle_Penalty");
        }

        /// <summary>
        /// アイコンの移動をする
        /// </summary>
        /// <param name="pos">表示させて置きたい位置</param>
        public void SetIconPosition(Vector3 pos)
        {
            // 空だったら抜ける
            if (null == this.Icon)
            {
                // SetIconPosition is the only member that tolerates a null Icon.
                return;
            }

            // 文字のポジションを更新する
            this.Icon.MyTransform.localPosition = pos;
        }

        /// <summary>
        /// 終了しているかどうかを調べる
        /// </summary>
        /// <returns></returns>
        public bool EndCheck()
        {
            // 消える時はフェードイン時のアルファを見て状態を変えてしまう
            Color col = this.Icon.SubSprite.color;

            // The sub sprite follows the main sprite's alpha, so both fade out together during the
            // Out animation.
            col.a = this.Icon.MainSprite.color.a;
            this.Icon.SubSprite.color = col;

            // IsEnd becomes true when the Out animation started by Destroy finishes.
            bool isEnd = Icon.Anim.IsEnd;

            // 終了していればアイコンを回収する
            if (true == isEnd)
            {
                // The icon goes back to the pool only after the animation ends.
                this.Icon.Despawn();

                // Nulling the Icon marks this control as spent; AllReset's null checks skip it.
                this.Icon = null;
            }

            // True tells LateUpdate to remove this entry from the wait list.
            return isEnd;
        }

        /// <summary>
        /// 破棄する
        /// </summary>
        public void Destroy()
        {
            // レイヤーを .p で部位破壊時にレベルが下がったATKとDEFの更新時に
            // シールドやペナルティのアイコンの文字描写を変えるので整合性を取る
            this.Icon.Obj.layer = LayerMask.NameToLayer("2DMiddle");
            // Starts the Out animation, whose end EndCheck waits for before despawning.
            this.Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
        }
    }
}
