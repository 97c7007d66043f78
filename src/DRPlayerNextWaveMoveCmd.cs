/*
 * Swings the player forward and back along local z in a half sine while the wave-move animation
 * plays, then restores the start position, pops the command and calls the callback. OnStartCmd
 * captures the start position and picks random timings. These are a 50% chance of one accent
 * animation within 2 seconds and a voice time within 2 seconds. Init ignores its speed and
 * positions; only the callback and the voice flag are used.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerNextWaveMoveCmd : DRPlayerCmdBase
{
	public bool Inited { get; protected set; }
	public bool Arrived { get; protected set; }
	public System.Action CallWhenFinished { get; protected set; }
    public float MovedTime { get; protected set; }

	public Animation Anim { get; protected set; }
	public bool CanAccentAnim { get; protected set; } // アクセントアニメーションを挿入して良いかどうか
	public float AccentAnimTime { get; protected set; } // アクセントアニメーションを再生する時刻 移動開始から、何秒の時点でアクセントアニメーションを発動させるか。
    public float PlayVoiceTime { get; protected set; } // ボイスを再生する時刻
    private float ActTime { get; set; }
    private float RandZ { get; set; }
    private Vector3 DefaultPos { get; set; }
    private float MoveSpeed { get; set; }

    // ボイスを再生するかどうか
    private bool IsUseMoveWaveVoice { get; set; }

	public override void OnStartCmd (DRCharacterCtrlBase ctrl)
    {
        base.OnStartCmd(ctrl);

		PlayerCtrl.AnimCtrl.PlayAnim (DRConstant.AnimType.NextWaveMove, false);
		// 半分の確立でアクセントアニメーション加入させる
		if(Random.Range(0, 2) == 0){
			CanAccentAnim = true;
			AccentAnimTime = Random.Range(0f, 2f);
		}

		IsUseMoveWaveVoice = false;

		// ボイス再生時刻取得
		PlayVoiceTime = Random.Range(0f, 2.0f);
		// デフォルト座標取得
		DefaultPos = PlayerTrans.localPosition;
        // 6は適当な数字ここ変更すれば大きな波になる
        RandZ = Random.Range(-2f, 2f);
    }

	public void  Init(float speed, Vector3 from, Vector3 to, System.Action callWhenFinished, bool isUseMoveWaveVoice)
	{
		CallWhenFinished = callWhenFinished;

		// Fixed rate: ActTime reaches π after about π / 1.575 ≈ 2 seconds of Item time.
		MoveSpeed = 1.575f;
		MovedTime = 0;
		Arrived = false;
        Inited = true;
		IsUseMoveWaveVoice = isUseMoveWaveVoice;

		ActTime = 0f;
    }

    protected override void Update()
    {
        base.Update();
		if (!Inited) return;
		
		MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];

		if(IsCanChangeAccentAnim()) {
			ChangeAccentAnim();
		}

		if(IsCanPlayVoice()) {
			PlayMoveWaveVoice();
		}

		Move();
		if (Arrived) { // 移動しきったら
			PlayerCtrl.PopCmd();
			if (CallWhenFinished != null) {
				CallWhenFinished();
			}
		}
    }

	protected override void OnDisable ()
    {
		base.OnDisable ();
		Inited = false;
	}

	protected void Move()
	{
		if(Arrived){
			return;
		}

		float t = MoveSpeed * DRTime.deltaTime[(int)DRTime.Group.Item];
		ActTime += t;
		// Clamping at π and restoring DefaultPos ends the swing exactly where it began.
		if(ActTime >= Mathf.PI){
			ActTime = Mathf.PI;
			Arrived = true;	//終了
			PlayerTrans.localPosition = DefaultPos;
			return;
		}
        // RandZ lies in -2..2, so the peak offset at ActTime π/2 is 2 to 6 units. With RandZ 1 it
        // peaks at 5 units after about 1 second.
        float newPosZ = Mathf.Sin(ActTime) * (4f + RandZ); // 前が4で後ろマイナスは後ろにすぎるため 比率は中央を+2で
		Vector3 vec = PlayerTrans.localPosition;
        vec.z = DefaultPos.z + newPosZ;
		PlayerTrans.localPosition = vec;
	}

	protected bool IsCanChangeAccentAnim()
	{
		if(CanAccentAnim == false){
			return false;
		}
		
		// True from the first frame after AccentAnimTime; ChangeAccentAnim then clears
		// CanAccentAnim, so it fires once.
		if(AccentAnimTime < MovedTime){
			return true;
		}

		return false;
	}

	// アクセントアニメーション再生
	protected void ChangeAccentAnim()
	{
        //再生できるアニメーションをランダムに選択し、見つからなかった場合は再生しない。
        List<int> sortList = new List<int>((int)EncourageAnimationName.LoopNum);

        for(int i = 0; i < (int)EncourageAnimationName.LoopNum; i++)
        {
            sortList.Add(i);
        }
        int index = sortList.Count;

        // Each miss removes its candidate, so LoopNum draws try every entry at most once and the
        // list never runs empty while drawing.
        for(int i = 0; i < index; i++)
        {
            int comparandIndex = Random.Range(0, sortList.Count);
            int effectId = sortList[comparandIndex];
            DRConstant.AnimType animType = DRConstant.AnimType.Encourage01 + effectId;

            // Candidates whose clip is missing from the Animation component are skipped, and the
            // first present one plays.
            if(PlayerCtrl.AnimCtrl.RefAnim[PlayerCtrl.AnimCtrl.GetAnimName(animType)] == null)
            {
                sortList.Remove(effectId);
            }else
            {
                PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(animType, true);
                break;
            }
        }
		// Cleared even when no clip was found, so no retry follows.
		CanAccentAnim = false;
	}

	protected bool IsCanPlayVoice()
	{
		if(IsUseMoveWaveVoice == false){
			return false;
		}
		
		if(PlayVoiceTime < MovedTime){
			return true;
		}
		
		return false;
	}

	// ボイス再生
	protected void PlayMoveWaveVoice()
	{
		if(IsUseMoveWaveVoice){
            List<DRData.DRDataVoice> voiceList = PlayerCtrl.UnitData.PlayerUnitBase.GetVoiceList(DRData.EVoiceType.MoveWave);

			// A random MoveWave voice is picked; with none registered, the generic cheer voice
			// plays instead.
			DRData.DRDataVoice voice = voiceList.Count <= 0 ? null : voiceList[UnityEngine.Random.Range(0, voiceList.Count)];
			if(voice != null) {
				SysGame.Sound.PlayUnitVoice(voice.VoiceID);
			}
			else {
				SysGame.Sound.PlayVoicePlayer("VO_Ply_NextWave_Cheer", PlayerCtrl.RefPlayerObj, PlayerCtrl.UnitData);
			}
			// Cleared so the voice plays only once per move.
			IsUseMoveWaveVoice = false;
		}
	}
}
