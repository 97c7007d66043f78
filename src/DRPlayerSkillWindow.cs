/*
 * Runs a battle popup for a player skill, taken either from the player unit's active skill or from
 * a battle item. When the popup opens, it decides once whether the skill can be used and, for
 * damage skills, previews the affected board cells and targets. Init fills the skill data UI and
 * stores the usability flag. It then lays out range panels and target icons, broadcasts that the
 * menu opened and pauses sound. The activate button either shows a warning popup or clears the
 * preview, hands the player to the active phase and deactivates the window; cancelling clears the
 * preview, restores the common UI, broadcasts the cancel and resumes sound. Range panels and
 * target icons are created on first use and later reused by toggling their active state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GUIプレイヤースキルウィンドウクラス.
/// </summary>
public class DRPlayerSkillWindow : MonoBehaviour
{
	// 各パーツの参照
	[SerializeField] private GameObject RefSkillDataUIObj; // 【必須】DRPlayerSkillDataパーツのゲームオブジェクト
	/// <summary>
	/// Instantiated once per entry of the skill's PositionEffectiveLevels, under the skill range
	/// parent, to form the board grid.
	/// </summary>
	[SerializeField] private GameObject RefDamageOnPanelPf; // 【必須】DamageOnPanelプレハブ
	/// <summary>
	/// Instances are pooled in DamageSkillTargetIconObjList; a new one is created only when there
	/// are more targets than pooled icons.
	/// </summary>
	[SerializeField] private GameObject RefDamageSkillTargetIconPf; // 【必須】DamageSkillTargetIconプレハブ

	private GameObject WarningObj; // ダメージ系スキルの警告オブジェクト
	/// <summary>
	/// Computed once in Init; the activate button reads this stored value and does not re-check
	/// usability when pressed.
	/// </summary>
	private bool IsUseSkill; // スキルが使用できるかどうか(trueなら使用可)

	/// <summary>
	/// These three lists run in parallel: index i in each refers to the same panel instance, and
	/// all three are filled together.
	/// </summary>
	private List<GameObject> DamageSkillRangeObjList = new List<GameObject>(192); // プレイヤースキル使用時のダメージ範囲視覚効果オブジェクトリスト（最大サイズで作成）
	private List<GameObject> DamageSkillTargetIconObjList = new List<GameObject>(); // プレイヤースキル使用時のダメージ範囲にいる敵の上に表示するアイコン
	private List<UISprite> DamageSkillRangeSpriteList = new List<UISprite>(192); // プレイヤースキル使用時のダメージ範囲視覚効果パネルの各スプライトコンポーネント（最大サイズで作成）
	private List<TweenAlpha> DamageSkillRangeAlphaList = new List<TweenAlpha>(192); // プレイヤースキルに使用時のダメージ範囲視覚効果パネルの各TweenAlphaコンポーネント（最大サイズで作成）

	/// <summary>
	/// プレイヤーゲームオブジェクト
	/// </summary>
	public GameObject PlayerObj { get; protected set; }

	/// <summary>
	/// 使用したスキルの種類
	/// </summary>
	public DRData.EPlayerSkillType PlayerSkillType { get; protected set; }

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name='playerObj'>Player object.</param>
	/// <param name='playerCtrl'>Player controller.</param>
	public void Init (GameObject playerObj, DRPlayerCtrl playerCtrl)
	{
		// プレイヤーのゲームオブジェクトとスキルの種類を記録
		this.PlayerObj = playerObj;
		// Kept so that CreateWarningMessage can choose the warning text if the skill turns out to
		// be unusable.
		this.PlayerSkillType = playerCtrl.UnitData.ActiveSkill.Type;

		// プレイヤースキルのデータ構造においてスキルデータの初期化処理（スキル名称、スキルポーズ、スキルの説明）を行い、必要ならばゲージの閉じるアニメーションを実行する
		this.RefSkillDataUIObj.GetComponent<DRPlayerSkillData> ().InitializeSkillData (playerCtrl.UnitData.ActiveSkill, playerCtrl.UseSkillGaugeRequired, null);

		// スキルが使用できるかどうかの判定
		this.IsUseSkill = DRSkillUseCheck.PlayerSkillCheck (playerCtrl.UnitData.ActiveSkill, playerCtrl);

		// ダメージ範囲系スキルを使用する場合はダメージ範囲を表示する。
		this.DamageSkillRangeCheck (playerCtrl.UnitData.ActiveSkill.Action);

		// プレイヤースキルウィンドウオープン完了を親（祖先）オブジェクトへメッセージ送信する
		DRUtility.RootBroadcastMessage ("OnPlayerSkillMenuOpened", SendMessageOptions.DontRequireReceiver);

		// Resumed only in ClosePlayerSkillWindow; the activate path closes the window without
		// resuming sound here.
		SysGame.Sound.Pause ();
	}

	/// <summary>
	/// 初期化処理.
	/// </summary>
	/// <param name='playerObj'>Player object.</param>
	/// <param name='playerCtrl'>Player controller.</param>
	/// <param name='battleItemCtrl'>Battle item controller.</param>
	public void Init (GameObject playerObj, DRPlayerCtrl playerCtrl, DRBattleItemCtrl battleItemCtrl)
	{
		// プレイヤーのゲームオブジェクトを記録
		this.PlayerObj = playerObj;

		// スキルの種類を記録
		this.PlayerSkillType = battleItemCtrl.BattleItemData.Skill.Type;

		// 戦闘アイテムのUI情報を格納したゲームオブジェクトから、パーツの情報を取得
		DRData.DRDataBattleItem battleItemData = battleItemCtrl.BattleItemData;

		// プレイヤースキルのデータ構造においてスキルデータの初期化処理（スキル名称、スキルポーズ、スキルの説明）を行い、必要ならばゲージの閉じるアニメーションを実行する
		this.RefSkillDataUIObj.GetComponent<DRPlayerSkillData> ().InitializeSkillData (battleItemData.Skill, 0, battleItemData.Name);

		// スキルが使用できるかどうかの判定
		this.IsUseSkill = DRSkillUseCheck.PlayerSkillCheck (battleItemData.Skill, playerCtrl);

		// ダメージ範囲系スキルを使用する場合はダメージ範囲を表示する。
		this.DamageSkillRangeCheck (battleItemData.Skill.Action);

		// プレイヤースキルウィンドウオープン完了を親（祖先）オブジェクトへメッセージ送信する
		DRUtility.RootBroadcastMessage ("OnPlayerSkillMenuOpened", SendMessageOptions.DontRequireReceiver);

		// Same sequence as the player Init, but the type, skill and name come from the battle
		// item, and the gauge requirement passed to the skill data UI is 0.
		SysGame.Sound.Pause ();
	}

	/// <summary>
	/// スキル発動ボタンプッシュ
	/// </summary>
	public void PushPlayerSkillActivateButton ()
	{
		// スキルが使用できない場合、共通UIの設定を行ってから、メッセージを表示し、処理を抜ける
		if (!this.IsUseSkill) {
			// The window stays active and the range preview stays visible; the warning popup's
			// close delegate clears both later.
			DRBattleUtility.Inst.InitializeCommonUIBattleSettingOnSkillWarning ();
			this.CreateWarningMessage (this.PlayerSkillType);
			return;
		}

		// ダメージ範囲系スキルを使用時にダメージ範囲の表示をOFFにする
		this.ResetDamageSkill ();

		// プレイヤースキル発動処理を行う
		DRPlayerCtrl playerCtrl = this.PlayerObj.GetComponent<DRPlayerCtrl> ();
		// Precondition: the current phase must be a DRActivePhaseCtrl, otherwise the as-cast
		// yields null.
		DRActivePhaseCtrl activePhaseCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
		// The preview is cleared before activation, and the window is deactivated after it.
		activePhaseCtrl.OnPlayerSkillActivate (playerCtrl);

		// 要素を非アクティブにしてウィンドウを閉じる
		this.CloseWindow ();

		// プレイヤースキルウィンドウクローズ（スキル発動）完了を親（祖先）オブジェクトへメッセージ送信する
		DRUtility.RootBroadcastMessage ("OnPlayerSkillMenuSelectClosed", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// プレイヤースキルウィンドウを閉じるボタンをプッシュ
	/// </summary>
	public void ClosePlayerSkillWindow ()
	{
		// ダメージ範囲系スキルを使用時にダメージ範囲の表示をOFFにする
		this.ResetDamageSkill ();

		// 暗転をOFFにする
		DRPlayerManager.Inst.SwitchBlackOutCurtain (true);

		// 要素を非アクティブにしてウィンドウを閉じる
		this.CloseWindow ();

		// 共通UIの設定を戻す
		DRBattleUtility.Inst.FinalizeCommonUIBattleSettingOnSkillWarning ();

		// プレイヤースキルウィンドウクローズ（キャンセル）完了を親（祖先）オブジェクトへメッセージ送信する
		DRUtility.RootBroadcastMessage ("OnPlayerSkillMenuCancelClosed", SendMessageOptions.DontRequireReceiver);

		// Undoes the pause made in Init.
		SysGame.Sound.Resume ();
	}

	/// <summary>
	/// 警告メッセージを閉じる
	/// </summary>
	public void CloseWarningMessage ()
	{
		if (this.WarningObj != null) {
			Destroy (this.WarningObj);
		}
		// ClosePlayerSkillWindow calls ResetDamageSkill again, so the reset runs twice on this
		// path; it only stops tweens and coroutines and deactivates objects.
		this.ResetDamageSkill ();
		this.ClosePlayerSkillWindow ();
	}

	/// <summary>
	/// ウィンドウを閉じる
	/// </summary>
	private void CloseWindow ()
	{
		// Deactivating keeps the component and its pooled panels and icons for the next Init.
		this.gameObject.SetActive (false);
	}

	/// <summary>
	/// 警告メッセージ作成
	/// </summary>
	private void CreateWarningMessage (DRData.EPlayerSkillType type)
	{
		if (this.WarningObj == null) {
			DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings ();
			// The close delegate does the same cleanup as the cancel button, so dismissing the
			// warning clears the preview, restores the UI and resumes sound.
			DRCommonPopUpUIBase.OnCloseDelegateType onClose = delegate {
				this.ResetDamageSkill ();
				this.ClosePlayerSkillWindow ();
			};
			settings.Location = new Vector2 (0.0f, 0.0f);
			settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			settings.Button1Text = Localization.Get ("Common_Close");
			// The back key acts as the single close button, so it also triggers onClose.
			settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			settings.OnCloseDelegate = onClose;
			// Each skill type maps to one of two localized messages; any type not listed here gets
			// an empty message.
			switch (type) {
			default:
				// エラー。発生しないはず
				settings.Message = string.Empty;
				break;

			// ダメージ系スキル
			case DRData.EPlayerSkillType.Damage:
			case DRData.EPlayerSkillType.RecoverShotTime:
			case DRData.EPlayerSkillType.BreakSkillTime:
			case DRData.EPlayerSkillType.ChargeSkill:
			case DRData.EPlayerSkillType.ReinforceAttack:
			case DRData.EPlayerSkillType.ReducedDefenseHalf:
				settings.Message = Localization.Get ("Battle_Skill_Warning_Damage");
				break;

			// 回復系スキル
			case DRData.EPlayerSkillType.Recover:
				settings.Message = Localization.Get ("Battle_Skill_Warning_Recover");
				break;
			}

			DRPopUpUtility.Add (settings);
		}
	}

	/// <summary>
	/// Only actions of type DRDataActiveSkillActionPlayerDamage are previewed; any other action
	/// returns before anything is shown. Otherwise it shows the parents, builds or reactivates the
	/// panels, colours each cell by its level, places icons over live targets and starts flashing
	/// coroutines on enemies.
	/// </summary>
	private void DamageSkillRangeCheck (DRData.DRDataActiveSkillAction skillAction)
	{
		DRData.DRDataActiveSkillActionPlayerDamage damageSkillData = skillAction as DRData.DRDataActiveSkillActionPlayerDamage;
		if (damageSkillData == null) {
			return;
		}

		// Both parents are shown here and hidden again at the end of ResetDamageSkill.
		DRBattleUtility.Inst.RefSkillRangeParentTrans.gameObject.SetActive (true);
		DRBattleUtility.Inst.RefTargetIconParentTrans.parent.gameObject.SetActive (true);

		// ターゲットアイコンのカウンターを用意
		int damageSkillTargetCount = 0;

		// Panels are built only on the first call, sized by the first skill's array; later calls
		// just reactivate them, so a later array longer than the pool would index past the sprite
		// and tween lists.
		if (this.DamageSkillRangeObjList.Count == 0) {
			for (int i = 0; i < damageSkillData.PositionEffectiveLevels.Length; i++) {
				// The grid is 12 cells wide: row is i/12 and column is i%12. For example, i=25
				// gives x = -5.5+1 = -4.5 and z = 9.5-2 = 7.5.
				int loopCount = i / 12;
				GameObject inst = DRUtility.Instantiate (this.RefDamageOnPanelPf, DRBattleUtility.Inst.RefSkillRangeParentTrans);
				inst.transform.localPosition = new Vector3 (-5.5f + i % 12, 
				                                            0.0f, 9.5f - loopCount);
				this.DamageSkillRangeObjList.Add (inst);
				this.DamageSkillRangeSpriteList.Add (inst.GetComponent <UISprite> ());
				this.DamageSkillRangeAlphaList.Add (inst.GetComponent <TweenAlpha> ());
				// The tween starts disabled and is played only for cells that are in range.
				DamageSkillRangeAlphaList[i].enabled = false;
			}
			
		} else {
			for (int i = 0; i < this.DamageSkillRangeObjList.Count; i++) {
				this.DamageSkillRangeObjList[i].SetActive (true);
			}
		}
		
		for (int i = 0; i < damageSkillData.PositionEffectiveLevels.Length; i++) {
			// A level above 0 means the cell is in range. Summon skills show Factor-level cells in
			// the critical colour; other in-range cells use the normal colour.
			if (damageSkillData.PositionEffectiveLevels[i] > 0) {
				if (damageSkillData.IsSummon) {
					this.DamageSkillRangeSpriteList[i].color =
						damageSkillData.PositionEffectiveLevels[i] == (int)DRData.EDamageLevel.Factor ? 
							DRConstant.DamageSkillRangeCriticalColor : DRConstant.DamageSkillRangeNormalColor;
				} else {
					this.DamageSkillRangeSpriteList[i].color = DRConstant.DamageSkillRangeNormalColor;
				}
				this.DamageSkillRangeAlphaList[i].Play (true);
			} else {
				// Out-of-range cells stay visible in the invalid colour with no tween.
				this.DamageSkillRangeSpriteList[i].color = DRConstant.DamageSkillRangeInvalidColor;
			}
		}
		
		// 各パネル状に存在する敵のゲージを光らせる
		for (int i = 0; i < DREnemyManager.Inst.PlayerDamageSkillTargetList.Count; i++) {
			DREnemyCtrlBase enemyCtrl = DREnemyManager.Inst.PlayerDamageSkillTargetList[i];

			if (enemyCtrl == null || enemyCtrl.IsDying) {
				continue;
			}

			// Count-1 < counter means no pooled icon exists at this index, so one is appended; for
			// example, with 2 icons and counter 2, 1<2 adds a third.
			if (this.DamageSkillTargetIconObjList.Count - 1 < damageSkillTargetCount) {
				this.DamageSkillTargetIconObjList.Add (DRUtility.Instantiate (this.RefDamageSkillTargetIconPf, DRBattleUtility.Inst.RefTargetIconParentTrans));
			} else {
				this.DamageSkillTargetIconObjList[damageSkillTargetCount].SetActive (true);
			}
			this.DamageSkillTargetIconObjList[damageSkillTargetCount].transform.position = enemyCtrl.MyTransform.position;

			// For summon skills, the icon size comes from the highest level among the cells the
			// enemy occupies, compared by the enum's underlying value.
			if (damageSkillData.IsSummon) {
				DRData.EDamageLevel damageLevel = DRData.EDamageLevel.None;

				for (int j = 0; j < enemyCtrl.PlaceID.Length; j++) {
					// PlaceID values are indexes into PositionEffectiveLevels.
					if (damageLevel < (DRData.EDamageLevel) damageSkillData.PositionEffectiveLevels[enemyCtrl.PlaceID[j]]) {
						damageLevel = (DRData.EDamageLevel)damageSkillData.PositionEffectiveLevels[enemyCtrl.PlaceID[j]];
					}
				}

				this.DamageSkillTargetIconObjList[damageSkillTargetCount].transform.localScale = 
					damageLevel == DRData.EDamageLevel.Factor ? DRConstant.DamageSkillCriticalTargetIconSize : DRConstant.DamageSkillNormalTargetIconSize;
				// Started by name so that ResetDamageSkill can stop it with StopCoroutine(string).
				enemyCtrl.StartCoroutine ("DamageSkillTargetFlashing", damageLevel);
			} else {
				this.DamageSkillTargetIconObjList[damageSkillTargetCount].transform.localScale = DRConstant.DamageSkillNormalTargetIconSize;
				enemyCtrl.StartCoroutine ("DamageSkillTargetFlashing", DRData.EDamageLevel.Normal);
			}
			damageSkillTargetCount++;
		}

		// This list may be null. Special shots get icons, but no flashing coroutine is started on
		// them.
		if (DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList != null) {
			// 各パネル状に存在するオプチオンのゲージを光らせる
			for (int i = 0; i < DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList.Count; i++) {
				DREnemySpecialShot specialShot = DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList[i];
				
				if (specialShot == null || specialShot.IsDying) {
					continue;
				}
				
				if (this.DamageSkillTargetIconObjList.Count - 1 < damageSkillTargetCount) {
					this.DamageSkillTargetIconObjList.Add (DRUtility.Instantiate (this.RefDamageSkillTargetIconPf, DRBattleUtility.Inst.RefTargetIconParentTrans));
				} else {
					this.DamageSkillTargetIconObjList[damageSkillTargetCount].SetActive (true);
				}
				this.DamageSkillTargetIconObjList[damageSkillTargetCount].transform.position = specialShot.gameObject.transform.position;
				
				if (damageSkillData.IsSummon) {
					DRData.EDamageLevel damageLevel = DRData.EDamageLevel.None;
					int[] optichonPlaceId = specialShot.GetPlaceID();
					
					for (int j = 0; j < optichonPlaceId.Length; j++) {
						if (damageLevel < (DRData.EDamageLevel) damageSkillData.PositionEffectiveLevels[optichonPlaceId[j]]) {
							damageLevel = (DRData.EDamageLevel)damageSkillData.PositionEffectiveLevels[optichonPlaceId[j]];
						}
					}
					
					this.DamageSkillTargetIconObjList[damageSkillTargetCount].transform.localScale = 
						damageLevel == DRData.EDamageLevel.Factor ? DRConstant.DamageSkillCriticalTargetIconSize : DRConstant.DamageSkillNormalTargetIconSize;
				} else {
					this.DamageSkillTargetIconObjList[damageSkillTargetCount].transform.localScale = DRConstant.DamageSkillNormalTargetIconSize;
				}
				// The counter is shared with the enemy loop, so special-shot icons follow the
				// enemy icons in the pool.
				damageSkillTargetCount++;
			}
		}
		
		// Non-target wave members flash with level None. Enemies already in the target list are
		// skipped so that no second flashing coroutine starts on them.
		DREnemyManager.EnemyWaveInfo waveinfo = DREnemyManager.Inst.WaveInfo;
		
		// 出現中の敵もゲージを光らせる
		for (int i = 0; i < waveinfo.AppearedInfos.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.AppearedInfos[i].Ctrl;

			if (enemyCtrl == null || enemyCtrl.IsDying) {
				continue;
			}

			if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains (enemyCtrl)) {
				continue;
			}

			enemyCtrl.StartCoroutine ("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
		}
		
		// 出現中の護衛もゲージを光らせる
		for (int i = 0; i < waveinfo.AppearedServants.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.AppearedServants[i].Ctrl;

			if (enemyCtrl == null || enemyCtrl.IsDying) {
				continue;
			}

			if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains (enemyCtrl)) {
				continue;
			}

			enemyCtrl.StartCoroutine ("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
		}
		
		// 出現中の逃げる敵もゲージを光らせる
		for (int i = 0; i < waveinfo.EscapeInfos.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.EscapeInfos[i];

			if (enemyCtrl == null || enemyCtrl.IsDying) {
				continue;
			}

			if (DREnemyManager.Inst.PlayerDamageSkillTargetList.Contains (enemyCtrl)) {
				continue;
			}

			enemyCtrl.StartCoroutine ("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
		}
		
		// 出現済みであり、なおかつ死の宣告状態になっている敵をゲージを光らせる
		for (int i = 0; i < waveinfo.DeadInfos.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.DeadInfos[i];

			// Dead-list entries flash only while their object is still active; IsDying is not
			// checked here.
			if (enemyCtrl == null || !enemyCtrl.gameObject.activeSelf) {
				continue;
			}

			enemyCtrl.StartCoroutine ("DamageSkillTargetFlashing", DRData.EDamageLevel.None);
		}
	}

	/// <summary>
	/// ダメージ範囲系スキルに型はダメージ範囲視覚効果を初期化して非表示にする
	/// </summary>
	private void ResetDamageSkill ()
	{
		// Indexes the sprite and tween lists by the object list's count, relying on all three
		// having equal length. ResetToBeginning runs first so the next Play starts from the
		// initial alpha.
		for (int i = 0; i < this.DamageSkillRangeObjList.Count; i++) {
			this.DamageSkillRangeAlphaList[i].ResetToBeginning ();
			this.DamageSkillRangeAlphaList[i].enabled = false;
			this.DamageSkillRangeObjList[i].SetActive (false);
		}

		DREnemyManager.EnemyWaveInfo waveinfo = DREnemyManager.Inst.WaveInfo;
		string coroutineName = "DamageSkillTargetFlashing";

		// 出現中の敵のゲージの光を止める
		for (int i = 0; i < waveinfo.AppearedInfos.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.AppearedInfos [i].Ctrl;

			// Only null entries are skipped, unlike in DamageSkillRangeCheck, so dying enemies
			// also have their flashing stopped and reset.
			if (enemyCtrl == null) {
				continue;
			}

			// The string overload matches the string-started coroutine from DamageSkillRangeCheck.
			enemyCtrl.StopCoroutine(coroutineName);
			enemyCtrl.ResetDamageSkillTargetFlashing ();
		}

		// 出現中の護衛のゲージの光を止める
		for (int i = 0; i < waveinfo.AppearedServants.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.AppearedServants [i].Ctrl;
			
			if (enemyCtrl == null) {
				continue;
			}
			
			enemyCtrl.StopCoroutine(coroutineName);
			enemyCtrl.ResetDamageSkillTargetFlashing ();
		}
	
		// 出現中の逃げる敵のゲージの光を止める
		for (int i = 0; i < waveinfo.EscapeInfos.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.EscapeInfos [i];
			
			if (enemyCtrl == null) {
				continue;
			}
			
			enemyCtrl.StopCoroutine(coroutineName);
			enemyCtrl.ResetDamageSkillTargetFlashing ();
		}
		
		// 出現済みであり、なおかつ死の宣告状態になっている敵のゲージの光を止める
		for (int i = 0; i < waveinfo.DeadInfos.Count; i++) {
			DREnemyCtrlBase enemyCtrl = waveinfo.DeadInfos [i];
			
			if (enemyCtrl == null) {
				continue;
			}
			
			enemyCtrl.StopCoroutine(coroutineName);
			enemyCtrl.ResetDamageSkillTargetFlashing ();
		}
		
		// Icons are hidden but kept; the next DamageSkillRangeCheck counts from 0 and reuses them.
		for (int i = 0; i < this.DamageSkillTargetIconObjList.Count; i++) {
			this.DamageSkillTargetIconObjList[i].SetActive (false );
		}
		
		// Hides the parents shown at the start of DamageSkillRangeCheck.
		DRBattleUtility.Inst.RefSkillRangeParentTrans.gameObject.SetActive (false);
		DRBattleUtility.Inst.RefTargetIconParentTrans.parent.gameObject.SetActive (false);
	}
}
