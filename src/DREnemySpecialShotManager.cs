/*
 * Keeps the list of live special enemy bullets, which the bullets fill and empty from their own
 * Start and OnDestroy, and passes phase events on to them. Each frame it switches off collision
 * for bullets whose local z falls below -7. When the scene finishes it destroys their HP gauges
 * and clears the list. Every loop skips entries that are null or dying.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREnemySpecialShotManager : MonoBehaviour 
{
	//---------------------------------------------------
	// プロパティ
	//---------------------------------------------------
	public static DREnemySpecialShotManager Inst { get; private set; }
	public List< DREnemySpecialShot > SpecialShotList { get; private set; }

	//---------------------------------------------------
	// 起動時
	//---------------------------------------------------
	void Awake()
	{
		// Only the first instance to wake sets Inst and creates the list.
		if ( Inst != null ) return;
		Inst = this;

		// Starts with a capacity of 1, and the list grows as bullets register.
		SpecialShotList = new List<DREnemySpecialShot>( 1 );
	}

	//---------------------------------------------------
	// 更新処理
	//---------------------------------------------------
	void Update()
	{
		for ( int i = 0; i < SpecialShotList.Count; i++ )
		{
			// Unity's == null is also true for destroyed objects, so entries for those are
			// skipped.
			if ( SpecialShotList[i] == null ) continue;
			if ( SpecialShotList[i].IsDying ) continue;
			if ( !SpecialShotList[i].IsCollision ) continue;

			// Collision is only ever turned off here and never back on, so a bullet that has
			// passed -7 stays without collision.
			if ( SpecialShotList[i].transform.localPosition.z < -7.0f )
			{
				SpecialShotList[i].SetDisableCollision();
			}
		}
	}

	//---------------------------------------------------
	// シーン遷移準備完了時に呼ばれます
	//---------------------------------------------------
	void OnFinishScene()
	{
		for ( int i = 0; i < SpecialShotList.Count; i++ )
		{
			if ( SpecialShotList[i] == null ) continue;
			if ( SpecialShotList[i].IsDying ) continue;
			SpecialShotList[i].DestroyHpGauge();
		}

		// The list is cleared after the gauges are gone, so bullets destroyed later find nothing
		// to remove.
		SpecialShotList.Clear();
	}

	//---------------------------------------------------
	// 待機開始時に呼ばれます
	//---------------------------------------------------
	public void OnWaitStarted()
	{
		for ( int i = 0; i < SpecialShotList.Count; i++ )
		{
			if ( SpecialShotList[i] == null ) continue;
			if ( SpecialShotList[i].IsDying ) continue;
			SpecialShotList[i].WaitStarted();
		}
	}

	//---------------------------------------------------
	// 戦闘開始時に呼ばれます
	//---------------------------------------------------
	public void OnActiveStarted()
	{
		for ( int i = 0; i < SpecialShotList.Count; i++ )
		{
			if ( SpecialShotList[i] == null ) continue;
			if ( SpecialShotList[i].IsDying ) continue;
			SpecialShotList[i].ActiveStarted();
		}
	}

	//---------------------------------------------------
	// SpecialShot リストに追加.
	//---------------------------------------------------
	public void AddSpecialShot( DREnemySpecialShot Shot )
	{
		// Duplicates are ignored, so each bullet appears in the list at most once.
		if ( SpecialShotList.Contains( Shot ) ) return;
		SpecialShotList.Add( Shot );
	}

	//---------------------------------------------------
	// SpecialShot リストから削除.
	//---------------------------------------------------
	public void RemoveSpecialShot( DREnemySpecialShot Shot )
	{
		// Removing a bullet that is not in the list does nothing.
		if ( !SpecialShotList.Contains( Shot ) )
		{
			return;
		}
		SpecialShotList.Remove( Shot );
	}
}
