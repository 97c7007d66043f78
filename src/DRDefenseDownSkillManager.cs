/*
 * Tracks defense-down effects on enemies, with one controller per effect that pairs the enemy, a
 * pooled countdown icon and the remaining time. An entry starts in IconList and moves to
 * EndIconList when its time runs out, when its enemy dies, or when a new effect on the same enemy
 * replaces it. Ending an entry starts the icon's out animation, and LateUpdate despawns the icon
 * once that animation ends. Time is consumed only when UpdateDefenseDownTime is called.
 * GetDefenseDownData and Resume save and restore an active effect's times and ratio.
 */
using UnityEngine;
using System.Collections.Generic;

//=========================================================================================
/// <summary>
/// 防御力ダウンスキルのマネージャー
/// </summary>	
//=========================================================================================
public class DRDefenseDownSkillManager : MonoBehaviour
{
	//=========================================================================================
	/// <summary>
	/// 防御力ダウンアイコンのコントローラークラス
	/// </summary>	
	//=========================================================================================
	class DRDefenseDownIconCtrl
	{
		/// <summary>
		/// Screen-space offset added to the enemy's projected position, so the icon sits 22 units
		/// below it.
		/// </summary>
		static Vector3 AddY = new Vector3(0.0f, -22.0f, 0.0f);

		/// <summary>
		/// Takes an icon from the recycle pool, parents it under the 2D skill parent, shows it
		/// fully filled and applies the ratio to the enemy right away.
		/// </summary>
		public DRDefenseDownIconCtrl(DREnemyCtrlBase ctrl, float time, float ratio)
		{
			BaseTime			= time;
			RemainTime			= time;
			Icon				= DRObjectRecycleManager.Inst.GetShieldIconObject();
			Icon.MyTransform.parent	= DRPlayerManager.Inst.RefSkill2DParent.transform;
			Icon.Anim.IsNextUpdate	= true;
			Icon.Anim.IsInPositionEnable	= false;
			Icon.MainSprite.fillAmount		= 1.0f;
			Icon.Start();
			Icon.SetSpriteName("Battle_Icon_DefenseDown");
			User				= ctrl;
			User.SetDefenseDownRatio(ratio);
			Vector3 pos			= DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, User.transform.position);
			Icon.Anim.SetInPosition(pos, pos);

		}

		//===========================================================
		// プロパティ
		//===========================================================
		public DREnemyCtrlBase User { get; private set; }
		public DRRecycleShieldIcon Icon { get; private set; }
		public float BaseTime { get; private set; }
		public float RemainTime { get; private set; }
		/// <summary>
		/// Strictly below zero, while SubTime ends an entry at zero or below, so a RemainTime of
		/// exactly 0 counts as ended there but not as IsTimeUp here.
		/// </summary>
		public bool IsTimeUp { get { return RemainTime < 0.0f; } }

		//=========================================================================================
		/// <summary>
		/// アイコンの更新
		/// </summary>	
		//=========================================================================================
		public void SetIconPosition()
		{
			if (Icon == null) { return; }

			Vector3 screenPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, User.transform.position) + AddY;

			Icon.Obj.transform.localPosition		= screenPosition;
		}
		public bool EndCheck()
		{
			// Copies the main sprite's alpha to the sub sprite so both fade together during the
			// out animation.
			Color col				= Icon.SubSprite.color;
			col.a					= Icon.MainSprite.color.a;

			Icon.SubSprite.color	= col;

			// Once the out animation ends, the icon goes back to the pool and the caller removes
			// this entry from EndIconList.
			bool isEnd = Icon.Anim.IsEnd;
			if (isEnd)
			{
				Icon.Despawn();
				Icon = null;
			}

			return isEnd;
		}
		public void SetLayer(UIPanel outPanel, UIPanel inPanel)
		{
		}
		
		public bool SubTime(float sub)
		{
			if (Icon == null) { return false; }

			RemainTime -= sub;
			// Fill is remaining over base: a base of 10 with 4 seconds used leaves 6, so fill is
			// 0.6; zero or negative time gives 0.
			Icon.MainSprite.fillAmount = (RemainTime > 0.0f) ? RemainTime / BaseTime : 0.0f;

			bool isEnd = RemainTime <= 0.0f;
			if (isEnd)
			{
				// The enemy's ratio is cleared as soon as time expires, before the out animation
				// finishes.
				User.SetDefenseDownRatio(0.0f);
				Destroy();
			}
			return isEnd;
		}

		/// <summary>
		/// As a side effect this starts the out animation, so callers move the entry to EndIconList
		/// when it returns true; the enemy's ratio is not reset on this path.
		/// </summary>
		public bool CheckIsDead()
		{
			if (User == null || User.InstanceData.Hp <= 0)
			{
				Destroy();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only starts the out animation; the icon is despawned later in EndCheck.
		/// </summary>
		public void Destroy()
		{
			Icon.Anim.SetAnimState(DRShieldSkillIconAnim.AnimState.Out);
		}
		public void ResumeRemainTime(float remainTime)
		{
			RemainTime			= remainTime;
			// Subtracting zero refreshes the fill for the restored time, and it ends the entry at
			// once if that time is zero or below.
			SubTime(0.0f);
		}
	}
	//===========================================================
	// プロパティ
	//===========================================================
	
	public static DRDefenseDownSkillManager Inst { get; private set; }
	
	//===========================================================
	// 変数
	//===========================================================
	List<DRDefenseDownIconCtrl> IconList	= new List<DRDefenseDownIconCtrl>();
	/// <summary>
	/// Holds entries whose out animation is still playing, until EndCheck reports it finished.
	/// </summary>
	List<DRDefenseDownIconCtrl> EndIconList	= new List<DRDefenseDownIconCtrl>();

	//===========================================================
	// MonoBehaviourからの継承
	//===========================================================

	//=========================================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	//=========================================================================================
	void Awake()
	{
		Inst = this;
	}

	void Update()
	{
		// 死亡者判定
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			if (!IconList[loop].CheckIsDead())
			{
				continue;
			}
			EndIconList.Add(IconList[loop]);
			// Stepping the index back makes up for the removal, so the element that shifts into
			// this slot is not skipped.
			IconList.RemoveAt(loop--);
		}
	}

	//=========================================================================================
	/// <summary>
	/// アイコン位置の更新と終了判定
	/// </summary>
	//=========================================================================================
	void LateUpdate()
	{
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			// Dead entries found here are skipped but stay in IconList until the next Update moves
			// them.
			if (IconList[loop].CheckIsDead())
			{
				continue;
			}
			IconList[loop].SetIconPosition();
		}
		if (EndIconList.Count > 0)
		{
			for (int loop = 0; loop < EndIconList.Count; loop++)
			{
				if (!EndIconList[loop].EndCheck())
				{
					continue;
				}
				// An entry is dropped only after its out animation has ended.
				EndIconList.RemoveAt(loop--);
			}
		}
	}


	//===========================================================
	// イベント
	//===========================================================
	
	void OnFinishScene()
	{
		AllReset();
	}
	
	//===========================================================
	// 関数
	//===========================================================
	
	
	public void CreateIcon(DREnemyCtrlBase user, float time, float ratio)
	{
		if (user == null) { return; }
		// Any active shield and any defense-down entry on a non-dying enemy with the same number
		// are ended first, so a new effect replaces the old one rather than stacking on it.
		DRShieldSkillManager.Inst.CheckUseShield(user.MyNumber);
		CheckUseShield(user.MyNumber);
		DRDefenseDownIconCtrl ctrl = new DRDefenseDownIconCtrl(user, time, ratio);
		IconList.Add(ctrl);
	}
	
	
	public void UpdateDefenseDownTime()
	{
		if (IconList.Count == 0)
		{
			return;
		}

		// Uses the player-unit time group; no time passes unless a caller invokes this method.
		float delta = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

		for (int loop = 0; loop < IconList.Count; loop++)
		{
			if (!IconList[loop].SubTime(delta))
			{
				continue;
			}
			EndIconList.Add(IconList[loop]);
			IconList.RemoveAt(loop--);
		}
	}
	
	
	
	public void SetILayer(bool isActive)
	{
		// When isActive is true, entries move from the default panel to the foreground panel; when
		// false, the reverse.
		UIPanel fromPanel = isActive ? DRBattleUtility.Inst.Ref2DDefaultUIPanel : DRBattleUtility.Inst.Ref2DForegroundUIPanel;
		UIPanel toPanel = isActive ? DRBattleUtility.Inst.Ref2DForegroundUIPanel : DRBattleUtility.Inst.Ref2DDefaultUIPanel;
		
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			if (IconList[loop] == null)
			{
				continue;
			}
			IconList[loop].SetLayer(fromPanel, toPanel);
		}
	}

	
	public void SetActive(bool isActive)
	{
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			// Entries whose icon was already despawned are skipped.
			if (IconList[loop] == null || IconList[loop].Icon == null)
			{
				continue;
			}
			IconList[loop].Icon.Obj.SetActive(isActive);
		}

		for (int loop = 0; loop < EndIconList.Count; loop++)
		{
			if (EndIconList[loop] == null || EndIconList[loop].Icon == null)
			{
				continue;
			}
			EndIconList[loop].Icon.Obj.SetActive(isActive);
		}

	}
	//=========================================================================================
	/// <summary>
	/// シールドの発動チェック
	/// </summary>
	/// <param name="myNumber"></param>
//=========================================================================================
	public void CheckUseShield(int myNumber)
	{
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			if (IconList[loop].User == null || IconList[loop].User.IsDying)
			{
				continue;
			}
			if (IconList[loop].User.MyNumber != myNumber)
			{
				continue;
			}
			// Subtracting 1000 drives any remaining time under 1000 to zero or below. That clears
			// the ratio and starts the out animation; only the first matching entry is ended,
			// hence the break.
			IconList[loop].SubTime(1000.0f);
			EndIconList.Add(IconList[loop]);
			IconList.RemoveAt(loop);
			break;
		}
	}

	//=========================================================================================
	/// <summary>
	/// 全解放
	/// </summary>
	//=========================================================================================
	public void AllReset()
	{
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			if (IconList[loop] == null)
			{
				continue;
			}
			if (IconList[loop].Icon == null)
			{
				continue;
			}
			// Despawns at once, with no out animation; enemy ratios are not reset here.
			IconList[loop].Icon.Despawn();
			IconList[loop]		= null;
		}
		IconList.Clear();
		
		for (int loop = 0; loop < EndIconList.Count; loop++)
		{
			if (EndIconList[loop] == null)
			{
				continue;
			}
			if (EndIconList[loop].Icon == null)
			{
				continue;
			}
			
			EndIconList[loop].Icon.Despawn();
			EndIconList[loop]	= null;
		}
		EndIconList.Clear();
	}
	
	//=========================================================================================
	/// <summary>
	/// チェックポイント用
	/// </summary>
	/// <returns></returns>
	//=========================================================================================
	public bool GetDefenseDownData(int myNumber, out float baseTime, out float remainTime, out float ratio)
	{
		// Reports the first entry for a non-dying enemy with this number; all outputs are -1 when
		// none is found.
		for (int loop = 0; loop < IconList.Count; loop++)
		{
			if (IconList[loop].User == null || IconList[loop].User.IsDying)
			{
				continue;
			}
			
			if (IconList[loop].User.MyNumber != myNumber)
			{
				continue;
			}
			
			baseTime		= IconList[loop].BaseTime;
			remainTime		= IconList[loop].RemainTime;
			ratio			= IconList[loop].User.DefenceDownRatio;
			return true;
			
		}
		
		baseTime			= -1.0f;
		remainTime			= -1.0f;
		ratio				= -1.0f;
		return false;
	}
	
	//=========================================================================================
	/// <summary>
	/// チェックポイントからの復活処理
	/// </summary>
	/// <param name="user"></param>
	/// <param name="baseTime"></param>
	/// <param name="remainTime"></param>
	/// <param name="ratio"></param>
	//=========================================================================================
	public void Resume(DREnemyCtrlBase user, float baseTime, float remainTime, float ratio)
	{
		// The index is taken after the call, so the new entry is found at the end of the list. If
		// user is null nothing is added, so user must not be null.
		CreateIcon(user, baseTime, ratio);
		int index							= IconList.Count - 1;
		// The entry was created with the full base time; this replaces it with the saved time, so
		// a base of 10 restored at 3 shows a fill of 0.3.
		IconList[index].ResumeRemainTime(remainTime);
	}

}
