/*
 * Layers facial expressions on a DRFacialAnimation by priority. PlayAnim sets the base expression,
 * while PlayHighPriorityAnim and PlayMostPriorityAnim override it for a while. Update, called each
 * frame after Init, restores the base once the override ends. An override ends when its
 * multi-frame clip reaches Stop, or, for a single-frame clip, when stopTime has been counted down
 * by the time group's delta time.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class DRFacialAnimationCtrl
{
	private DRFacialAnimation FacialAnim;
	private DRTime.Group TimeGroup;

	// 優先順位
	public enum MostPriorityRank
	{
		None		// 最低
		, Low
		, Middle
		, High
	}
	/// <summary>
	/// Rank of the active most-priority override; it returns to None whenever the base expression
	/// is restored.
	/// </summary>
	private MostPriorityRank MostRank = MostPriorityRank.None;

	//目パチ
	private DRConstant.FacialAnimType CurrentAnim = DRConstant.FacialAnimType.Default;	// 現在再生しているアニメーションのタイプ
	private DRConstant.FacialAnimType LowPriorityCurrentType = DRConstant.FacialAnimType.Default;
	private DRConstant.FacialAnimType HighPriorityCurrentType = DRConstant.FacialAnimType.Default;
	private float StopTime;	// アニメーションを続ける時間
	private bool IsMostPriority;	// 最も優先度の高い表情差分アニメーションが処理されているか
	private bool IsAnim;



	//--Function--
	private float DeltaTime { get{ return DRTime.deltaTime[ (int)TimeGroup ]; } } 


	private void CheckStopHighPriorityAnim()
	{
		// Default means there is no high override, so an override played with the Default type is
		// never ended here.
		if ( HighPriorityCurrentType != DRConstant.FacialAnimType.Default )
		{
			// 高優先度目パチが再生中
			CheckStop();
		}
	}

	private void CheckStopMostPriorityAnim()
	{
		// 最も優先度の高い表情差分アニメーションが実行されている
		CheckStop();
	}

	private void CheckStop()
	{
		if ( IsStop() )
		{
			PlayLowPriorityAnim();
		}
	}

	private bool IsStop()
	{
		// A looping clip never reaches Stop on its own, so such an override lasts until it is
		// replaced or stopped from outside.
		if( IsAnim )
		{
			// 流すアニメーションあり
			return ( FacialAnim.AnimState == DRFacialAnimation.FacialAnimState.Stop );
		}
		else
		{
			// 流すアニメーションなし、指定された時間経過したら通ったことにする
			StopTime -= DeltaTime;

			// Example: stopTime 1 with a delta of 0.25 ends on the fourth Update, and the default
			// of -1 ends on the first.
			if ( StopTime <= 0 )
				return true;
		}

		return false;
	}

	private void PlayLowPriorityAnim()
	{
		// 低優先度のアニメーションを再生する
		FacialAnim.SetAnimation( ( int )LowPriorityCurrentType );
		// Clearing this stops CheckStopHighPriorityAnim from checking again until the next
		// override.
		HighPriorityCurrentType = DRConstant.FacialAnimType.Default;
		MostRank = MostPriorityRank.None;
		IsMostPriority = false;
	}

	private void PlayPriorityAnim( DRConstant.FacialAnimType animType, float stopTime, bool isMost )
	{
		if( FacialAnim == null )
			return;

		StopTime = stopTime;
		CurrentAnim = animType;
		HighPriorityCurrentType = animType;
		// The enum's integer value is used as the clip index in DRFacialAnimation.
		FacialAnim.SetAnimation((int)CurrentAnim);
		// Recorded for each override so that IsStop knows which ending rule applies.
		IsAnim = FacialAnim.IsAnim;
		IsMostPriority = isMost;
	}

	//--Main--
	public void Init( DRFacialAnimation anim, DRTime.Group timeGroup )
	{
		FacialAnim = anim;
		TimeGroup = timeGroup;
	}

	public void Update()
	{
		// 表情差分アニメーションチェック
		if( FacialAnim == null )
			return;


		if( IsMostPriority )
		{
			// 最も優先度の高い表情差分アニメーションが実行されている
			CheckStopMostPriorityAnim();
		}
		else
		{
			// 高優先度目パチチェック
			CheckStopHighPriorityAnim();
		}
	}

	public void PlayAnim( DRConstant.FacialAnimType animType )
	{
		if( FacialAnim == null )
			return;

		CurrentAnim = animType;
		// The base is shown at once even during an override. The override state is kept, and when
		// it ends it replays this base.
		LowPriorityCurrentType = animType;
		FacialAnim.SetAnimation( ( int )CurrentAnim );
	}

	public void PlayHighPriorityAnim( DRConstant.FacialAnimType animType, float stopTime = -1 )
	{
		if ( IsMostPriority == true )
		{
			// 最高優先度アニメーション実行中は流さない
			return;
		}
		
		PlayPriorityAnim( animType, stopTime, false );
	}

	public void PlayMostPriorityAnim( DRConstant.FacialAnimType animType, [Optional][DefaultParameterValue( MostPriorityRank.Low )] MostPriorityRank rank, float stopTime = -1 )
	{
		// A request is refused only while a most-priority override is active with a strictly
		// higher rank, so equal ranks replace each other. Example: an active High refuses Middle
		// but accepts High.
		if ( (IsMostPriority == true) && ( MostRank > rank ))
		{
			// 高優先度アニメーション実行中は流さない
			return;
		}
		
		MostRank = rank;

		PlayPriorityAnim( animType, stopTime, true );
	}

	/// <summary>
	/// Ends any override at once and restores the base expression.
	/// </summary>
	public void StopMostPriorityAnim()
	{
		if( FacialAnim == null )
			return;

		PlayLowPriorityAnim();
	}
}
