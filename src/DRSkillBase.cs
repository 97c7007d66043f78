/*
 * Supplies the helpers that skill presentation subclasses call while a skill plays, and holds the
 * skill state those subclasses share. A camera shake is requested with StartCameraShake, but it
 * only fires when a subclass calls UpdateCameraShake each frame; that call counts down the delay
 * and then plays one pooled clip. Create spawns an effect under one of several 2D or 3D parents
 * and orients it by side. The path and cue-name helpers build strings from a three-digit effect
 * ID, one digit at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキル基本クラス
/// </summary>
public abstract class DRSkillBase : MonoBehaviour
{
#region 列挙型
	/// <summary>フィールド上で演出を行う時のレイヤー</summary>
	protected enum DrawPlace
	{
		/// <summary>2D描画(Default場所)</summary>
		Draw2DDefault,
		
		/// <summary>2D描画(Middle場所)</summary>
		Draw2DMiddle,
		
		/// <summary>2D描画(Foreground場所)</summary>
		Draw2DForeground,

		/// <summary>3D描画(Battlefield場所)</summary>
		Draw3D,

		/// <summary>3D描画(3Dの任意場所)</summary>
		DrawUser3D,
	}

	/// <summary>スキルによってエフェクトを出す方向</summary>
	protected enum Side
	{
		/// <summary>なし</summary>
		None,

		/// <summary>プレイヤーの方向</summary>
		Player,

		/// <summary>敵の方向</summary>
		Enemy,
	}

	/// <summary>カメラシェイク用</summary>
	protected enum CameraShakeType
	{
		/// <summary>
		/// Starts at 1 so that a zero value matches no named shake type; the switch in
		/// UpdateCameraShake sends unknown values to the S clip.
		/// </summary>
		S = 1,
		M,
		L,
		LL,
	}
#endregion
	
	protected DRData.DRDataActiveSkillAction SkillData;

	/// <summary>
	/// PlaySkillTargetAnim reads this list, so it must be assigned before that call; null entries
	/// in it are skipped.
	/// </summary>
	protected List<DRCharacterCtrlBase> TargetList;

	protected Animation Anim;
		
	protected float ActTime;

	protected float WaitTime;

	protected int State;

	private GameObject ShakeCamera;
	/// <summary>
	/// These three fields hold one pending shake request: StartCameraShake writes them and
	/// UpdateCameraShake consumes them. A second request made before the clip plays replaces the
	/// first request's type and delay.
	/// </summary>
	private CameraShakeType ShakeType = CameraShakeType.M;
	private bool IsCameraShake;

	private float CameraShakeWaitTime;
	
	/// <summary>演出用のカメラゆらし更新</summary>
	protected void UpdateCameraShake()
	{
		if (!this.IsCameraShake)
		{
			return;
		}

		// The delay counts down by Time.deltaTime, and the call returns even on the frame the
		// delay reaches zero, so the clip plays on the next call. With a delay of 0.5 at 60 calls
		// per second it plays around the 31st call; with no delay it plays on the first.
		if (this.CameraShakeWaitTime > 0.0f)
		{
			this.CameraShakeWaitTime -= Time.deltaTime;
			return;
		}

		AnimationClip ac = null;
		switch (this.ShakeType)
		{
		case CameraShakeType.S:
		default:
			ac = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.S);
			break;
		case CameraShakeType.M:
			ac = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M);
			break;
		case CameraShakeType.L:
			ac = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.L);
			break;
		case CameraShakeType.LL:
			ac = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.LL);
			break;
		}

		// The clip plays once and the flag is cleared, so later calls do nothing until
		// StartCameraShake is called again.
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, ac);

		this.IsCameraShake = false;
	}

	/// <summary>カメラゆらし開始</summary>
	/// <param name="shakeType">タイプ</param>
	/// <param name="shakeTime">ゆれる時間</param>
	/// <param name="waitTime">開始してから待つ時間</param>
	protected void StartCameraShake(CameraShakeType shakeType, float shakeTime, float waitTime = 0f)
	{
		this.ShakeType = shakeType;
		this.CameraShakeWaitTime = waitTime;
		this.IsCameraShake = true;
	}

	/// <summary>座標情報から指定場所にエフェクトを表示する</summary>
	/// <param name="place">表示場所</param>
	/// <param name="effect"> 親オブジェクトが使用者に出現するエフェクトオブジェクト</param>
	/// <param name="posTrans">表示座標情報</param>
	/// <param name="side">方向</param>
	/// <returns>生成したエフェクトオブジェクト</returns>
	protected GameObject Create(DrawPlace place, GameObject effect, Transform posTrans, Side side)
	{
		GameObject retObj = null;

		// This value is applied below as the X Euler angle: a fixed 40 degrees for Player, 360
		// minus the X angle of DRConstant.EnemyRotation for Enemy, and 0 for None. For an enemy
		// rotation of X=30, an enemy effect gets 330.
		float effRotateY = (side == Side.Player ? 40.0f : (side == Side.Enemy ? 360.0f - DRConstant.EnemyRotation.eulerAngles.x : 0.0f));
		switch (place)
		{
		// The three 2D places differ only in their parent. Each converts posTrans's world position
		// through the 3D camera into a screen position and sets it as the local position under
		// that 2D parent.
		case DrawPlace.Draw2DDefault:
		{
			retObj = DRUtility.Instantiate(
				effect,
				DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
			// スクリーン座標へ変換.
			retObj.transform.localPosition =
				DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			// With Side.None the rotation the effect was instantiated with is kept.
			if (side != Side.None)
			{
				retObj.transform.localRotation = Quaternion.Euler(effRotateY, 0f, 0f);
			}
		} break;
		
		case DrawPlace.Draw2DMiddle:
		{
			retObj = DRUtility.Instantiate(
				effect,
				DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
			// スクリーン座標へ変換.
			retObj.transform.localPosition =
				DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				retObj.transform.localRotation = Quaternion.Euler(effRotateY, 0f, 0f);
			}
		} break;
		
		case DrawPlace.Draw2DForeground:
		{
			retObj = DRUtility.Instantiate(
				effect,
				DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);

			// スクリーン座標へ変換.
			retObj.transform.localPosition =
				DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				retObj.transform.localRotation = Quaternion.Euler(effRotateY, 0f, 0f);
			}
		} break;

		// A 3D effect takes posTrans's world position but stays under the shared skill 3D parent,
		// so it does not follow posTrans afterwards.
		case DrawPlace.Draw3D:
		{
			retObj = DRUtility.Instantiate(
				effect,
				DRPlayerManager.Inst.RefSkill3DParent.transform);
			retObj.transform.position = posTrans.position;
			if (side != Side.None)
			{
				retObj.transform.localRotation = Quaternion.Euler(effRotateY, 0f, 0f);
			}
		} break;

		// Here the effect is parented to posTrans itself, so it moves with that transform after
		// creation.
		case DrawPlace.DrawUser3D:
		{
			retObj = DRUtility.Instantiate(
				effect,
				posTrans);
			retObj.transform.position = posTrans.position;
			if (side != Side.None)
			{
				retObj.transform.localRotation = Quaternion.Euler(effRotateY, 0f, 0f);
			}
		} break;
		}
		
		// The result is null when place matches none of the cases.
		return retObj;
	}
	
	/// <summary>対象のレイヤーを敵味方で変更する</summary>
	/// <param name="parent">設定するオブジェクト</param>
	/// <param name="isStop">停止時かどうか</param>
	protected void SetLayer(Transform parent, bool isStop)
	{
		// true selects layer 11 and false selects layer 0; the value is passed unchanged to
		// DRUtility.SetLayer.
		int layer = (isStop ? 11 : 0);
		DRUtility.SetLayer(parent, layer);
	}

	/// <summary>エフェクトIDをダメージエフェクトIDに変換</summary>
	/// <param name="effectId">エフェクトID</param>
	/// <returns>ダメージエフェクトID</returns>
	protected string GetDamageEffectFilePath(int effectId)
	{
		// D3 pads to at least three digits: 5 becomes 005 and 213 stays 213. Only the first two
		// characters are read here. Trace for 213: the tens digit 1 adds _slash_xx and the
		// hundreds digit 2 adds _02, giving Effect/10_damge/eff_10_000_slash_xx_02.
		string id = effectId.ToString("D3");

		string file = "Effect/10_damge/eff_10_000";

		switch(id[1])
		{
		case '1': file += "_slash_xx"; break;
		case '2': file += "_blow_xx"; break;
		case '3': file += "_magic_xx"; break;
		// An unknown tens digit falls back to slash and an unknown hundreds digit to _04, so 5
		// (005) ends in _slash_xx_04.
		default: file += "_slash_xx"; break;
		}

		switch(id[0])
		{
		case '1':file += "_01"; break;
		case '2':file += "_02"; break;
		case '3':file += "_03"; break;
		case '4':file += "_04"; break;
		default: file += "_04"; break;
		}
		
		return file;
	}

	/// <summary>エフェクトIDを属性エフェクトIDに変換</summary>
	/// <param name="effectId">エフェクトID</param>
	/// <returns>属性エフェクトID</returns>
	protected string GetAttributeEffectFilePath(int effectId)
	{
		string id = effectId.ToString("D3");
		
		string file = "Effect/10_damge/eff_10_000_add";

		// The ones digit picks the element suffix, and digits other than 1 to 6 add nothing. So
		// 230 yields Effect/10_damge/eff_10_000_add1, with no element part.
		switch(id[2])
		{
		case '1':file += "_fr_0"; break;
		case '2':file += "_wt_0"; break;
		case '3':file += "_wd_0"; break;
		case '4':file += "_lt_0"; break;
		case '5':file += "_dk_0"; break;
		case '6':file += "_vd_0"; break;
		}

		// Hundreds digits 4 and 5 end the name in 4, and every other digit ends it in 1: 431 gives
		// Effect/10_damge/eff_10_000_add_fr_04.
		switch(id[0])
		{
		case '4':file += "4"; break;
		case '5':file += "4"; break;
		default: file += "1"; break;
		}
		
		return file;
	}

	/// <summary>発動スキルからヒット時再生するSEのCueNameを求める</summary>
	/// <param name="EffectID">発動スキルのエフェクトID</param>
	/// <param name="Object">発動スキルのオブジェクト</param>
	/// <returns>使用すべきCueNameのstring</returns>
	protected string GetSkillHitSE(int EffectID, GameObject Object = null)
	{
		// Effect100以下は特定キャラ依存コンテンツによる特殊演出用.
		if (100 > EffectID)
		{
			string CueName = string.Empty;		// Effect100以下はコード直打ち.
			
			// Only IDs 1, 7, 13, 14 and 15 map to a cue; any other ID below 100, negatives
			// included, returns the empty string.
			switch (EffectID)
			{
			case 1:
				CueName = "SE_Btl_Skill_Atk_Hit_Sword";
				break;
			case 7:
				CueName = "SE_Btl_Skill_Atk_Hit_Blow";
				break;
			case 13:
				CueName = "SE_Btl_Skill_Atk_Hit_Fire";
				break;
			case 14:
				CueName = "SE_Btl_Skill_Atk_Hit_Blizzard";
				break;
			case 15:
				CueName = "SE_Btl_Skill_Atk_Hit_Wind";
				break;
			default:
				break;
			}
			
			return CueName;
		}
		
		// Effect100以上は一般的な方式で決定.
		string id = EffectID.ToString("D3");
		// The strength digit adds nothing for 1 to 3 and otherwise only logs in debug builds, so
		// the tens and ones digits decide the name. For example, 112 gives
		// SE_Btl_Skill_Atk_Hit_Sword and 231 gives SE_Btl_Skill_Atk_Hit_Fire.
		string file = "SE_Btl_Skill_Atk_Hit";
		
		// EffectID上100の桁から求まるSE変数、大:'1', 中:'2', 小:'3'
		switch(id[0])
		{
		case '1':
			file += "";			// 大SE.
			break;
		case '2':
			file += "";			// 中SE.
			break;
		case '3':
			file += "";			// 小SE.
			break;
		default:
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("[SND] Unknown Strength: EfId[0]=" + id[0].ToString());
			}
			break;
		}
		
		// EffectID上10の桁から求まるSE変数、斬タイプ:'1', 打タイプ:'2', 魔タイプ:'3'
		switch(id[1])
		{
		case '1':
			file += "_Sword";		// 斬SE.
			break;
		case '2':
			file += "_Blow";		// 打SE.
			break;
		case '3':
			file += "";		// 魔SE.
			break;
		default:
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("[SND] Unknown Type: EfId[1]=" + id[1].ToString());
			}
			break;
		}
		
		// EffectID上1の桁から求まる属性SE変数.
		if (id[1] == '3')
		{
			// This switch runs only when the tens digit is 3, so for sword or blow IDs such as 112
			// the ones digit is ignored.
			switch (id[2])
			{
			case '1':
				file += "_Fire";		// 火SE.
				break;
			case '2':
				file += "_Blizzard";		// 氷SE.
				break;
			case '3':
				file += "_Wind";		// 風SE.
				break;
			case '4':
				file += "_Thunder";		// 雷SE.
				break;
			case '5':
				file += "_Darkness";		// 闇SE.
				break;
			case '6':
				file += "_None";		// 無SE.
				break;
			default:
				if (Debug.isDebugBuild)
				{
					Debug.LogWarning("[SND] Unknown Attribute: EfId[2]=" + id[2].ToString());
				}
				break;
			}
		}
				
		return file;
	}

	/// <summary>対象全員にモーションを再生させる</summary>
	/// <param name="animType">アニメーションタイプ</param>
	/// <param name="isPlayer">プレイヤーかどうか</param>
	protected void PlaySkillTargetAnim(DRConstant.AnimType animType, bool isPlayer)
	{
		// Every non-null player target plays the motion, while the enemy branch also skips enemies
		// whose Hp is zero or below.
		if (isPlayer)
		{
			for (int i = 0; i < this.TargetList.Count; ++i)
			{
				if (this.TargetList[i] == null)
				{
					continue;
				}

				this.TargetList[i].AnimCtrl.PlayHighPriorityAnim(animType, true, -1);
			}
		}
		else
		{
			for (int i = 0; i < this.TargetList.Count; ++i)
			{
				if (this.TargetList[i] == null)
				{
					continue;
				}
				
				// This is a direct cast, so with isPlayer false every non-null entry must be a
				// DREnemyCtrlBase, or an InvalidCastException is thrown.
				DREnemyCtrlBase enemy = (DREnemyCtrlBase)this.TargetList[i];

				if (enemy.InstanceData.Hp <= 0)
				{
					continue;
				}
				
				enemy.AnimCtrl.PlayHighPriorityAnim(animType, true, -1);
			}
		}
	}

	/// <summary>ユニットのサイズからエフェクトのスケールを決める</summary>
	/// <param name="size">ユニットサイズ</param>
	/// <returns>スケール</returns>
	protected float GetEffectSize(DRData.EUnitSize size)
	{
		// Unknown sizes fall back to the S scale of 0.75. From M upward each step multiplies by
		// 1.5: 1.0, 1.5, 2.25.
		switch(size)
		{
		case DRData.EUnitSize.S:		return 0.75f;
		case DRData.EUnitSize.M:		return 1.0f;
		case DRData.EUnitSize.L:		return 1.5f;
		case DRData.EUnitSize.LL:		return 2.25f;
		default:						return 0.75f;
		}
	}
}
