/*
 * Keeps a time scale for each Group and derives per-group delta times from Unity's Time.deltaTime.
 * Optional Lerper ramps change a group's scale over time.
 */
using UnityEngine;
using System;

public class DRTime : MonoBehaviour
{
	#region Type

	public enum Group
	{
		PlayerUnit = 0,
		EnemyUnit,
		PlayerShot,
		EnemyShot,
		Item,
		Other,
		Battle,
	}
	#endregion

	#region static property
	
	/// <summary>
	/// Lazily initializes the arrays, then refreshes them at most once per frame before returning
	/// the shared array.
	/// </summary>
	public static float[] deltaTime
	{
		get
		{
			if(_deltaTime == null) {
				DRTime.Initialize();
			}
			
			DRTime.SetDeltaTime();
			
			return _deltaTime;
		}
		private set { _deltaTime = value; }
	}
	
	public static float GetTimeScale( DRTime.Group group ) {
		return _timeScale[(int)group];
	}
	
	/// <summary>
	/// Only acts when the scale actually changes. When PlayerUnit goes from zero to non-zero,
	/// DRPlayerManager is told that player time has resumed.
	/// </summary>
	public static void SetTimeScale( DRTime.Group group, float timeScale ) {
		float oldScale = _timeScale[(int)group];
		if( oldScale != timeScale ) {
			_timeScale[(int)group] = timeScale;
			if( timeScale == 0.0f) {
				switch( group ) {
				case DRTime.Group.EnemyUnit:
					break;
				case DRTime.Group.PlayerUnit:
					break;
				}
			}
			
			if( oldScale == 0.0f) {
				switch( group ) {
				case DRTime.Group.EnemyUnit:
					break;
				case DRTime.Group.PlayerUnit:
					DRPlayerManager.Inst.OnPlayerTimeResumed();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Set from the number of Group names, which is seven.
	/// </summary>
	public static int GroupCount { private set; get; }
	
	#endregion
	
	#region functions
	
	/// <summary>
	/// Sets up and starts the ramp; does nothing before Initialize.
	/// </summary>
	public static void LerpTimeScale( DRTime.Group timeGroup, float start, float end, float duration, DRTime.Lerper.OnFinishedDelegateType onFinished)
	{
		if( _lerperArray == null || _lerperArray[ (int)timeGroup ] == null )
		{
			return;
		}
		
		_lerperArray[(int)timeGroup].Initialize( start, end, duration, onFinished );
		_lerperArray[(int)timeGroup].Start();
	}
	
	#endregion
	
	#region Lerper
	
	public class Lerper
	{
		public delegate void OnFinishedDelegateType();
		public OnFinishedDelegateType OnFinished;
		
		public Lerper()
		{
			this.Finished = true;
			this.ElapsedTime = 0.0f;
		}
		
		public float ValueStart { get; private set; }
		public float ValueEnd { get; private set; }
		public float ValueCurrent { get; private set; }
		public float Duration { get; private set; }
		public float ElapsedTime { get; private set; }
		public bool Finished { get; private set; }
		
		public void Initialize( float start, float end, float duration, OnFinishedDelegateType onFinished = null )
		{
			this.ValueStart = start;
			this.ValueCurrent = start;
			this.ValueEnd = end;
			this.Duration = duration;
			this.ElapsedTime = 0.0f;
			this.OnFinished = onFinished;
		}
		
		public void Start()
		{
			this.ElapsedTime = 0.0f;
			this.Finished = false;
		}
		
		/// <summary>
		/// Linearly interpolates by elapsed time divided by duration. Example: with start 1, end 0
		/// and duration 2, after 0.5 seconds the rate is 0.25 and the value is 0.75.
		/// </summary>
		public float Update( float deltaTime )
		{
			if( this.Finished == true )
			{
				return (this.ValueCurrent);
			}
			
			this.ElapsedTime += deltaTime;
			// A duration of zero or less finishes on the first Update. It snaps to ValueEnd and
			// fires OnFinished once.
			if( this.ElapsedTime >= this.Duration )
			{
				this.Finished = true;
				this.ValueCurrent = this.ValueEnd;
				if( this.OnFinished != null )
				{
					this.OnFinished();
				}
				return (this.ValueCurrent);
			}
			
			float rate = (this.ElapsedTime / this.Duration);
			this.ValueCurrent = (1.0f - rate) * this.ValueStart + rate * this.ValueEnd;
			return (this.ValueCurrent);
		}
	}
	
	#endregion
	
	#region private
	
	private static DRTime.Lerper[] _lerperArray;
	
	// Group 数の配列に対する 各要素の時間の経過速度
	private static float[] _deltaTime;
	private static float[] _timeScale;
	
	// Pause
	private static bool _paused;
	
	private static int updatedFrameCount = -1;
	
	#endregion
	
	#region public
	
	/// <summary>
	/// Changes only Unity's global Time.timeScale. Because Time.deltaTime is scaled by it, pausing
	/// zeroes every group's delta and freezes the ramps.
	/// </summary>
	public static bool Paused {
		get { return _paused; }
		set {
            _paused = value;
            if (_paused)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
        }
	}
	
	/// <summary>
	/// Example: a frame delta of 0.016 with a group scale of 0.5 gives 0.008. Passing isForce
	/// recomputes within the same frame.
	/// </summary>
	public static void SetDeltaTime(bool isForce = false) {
		if(isForce || Time.frameCount != updatedFrameCount) {
			float deltaTimeOrg = Time.deltaTime;
			
			for(var i = 0; i < _deltaTime.Length; i++) {
				_deltaTime[i] = deltaTimeOrg * _timeScale[i];
			}
			
			updatedFrameCount = Time.frameCount;
		}
	}
	
	/// <summary>
	/// Each group's scale starts at the current Time.timeScale, and each group gets an idle Lerper.
	/// </summary>
	private static void Initialize() {
		DRTime.GroupCount = System.Enum.GetNames(typeof(DRTime.Group)).Length;
		
		_lerperArray = new DRTime.Lerper[ DRTime.GroupCount ];
		_timeScale = new float[ DRTime.GroupCount ];
		_deltaTime = new float[ DRTime.GroupCount ];
		for( int index = 0; index < DRTime.GroupCount; index++ ) {
			_lerperArray[ index ] = new DRTime.Lerper();
			_timeScale[ index ] = Time.timeScale;
		}
	}

	#endregion
	

	/// <summary>
	/// mono interface
	/// </summary>
	private void Awake()
	{
		DRTime.Initialize();
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		for( int index = 0; index < _lerperArray.Length; index++ )
		{
			// Only running ramps overwrite a group's scale. After a ramp finishes, SetTimeScale
			// values are left untouched.
			if( _lerperArray[index].Finished == false )
			{
				_lerperArray[index].Update( deltaTime );
				_timeScale[ index ] = _lerperArray[ index ].ValueCurrent;
			}
		}
	}
}
