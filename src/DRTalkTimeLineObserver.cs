using UnityEngine;

/// <summary>
/// 会話の時系列データ変更通知コンポーネント.
/// </summary>
public class DRTalkTimeLineObserver : DRObserverBase<DRData.DRDataTalkTimeline>
{
	/// <summary>
	/// マスターデータ更新通知メソッド名.
	/// </summary>
	protected override string ModifiedMessageMethod
	{
		get { return "OnModifiedTalkTimeLine"; }
	}


	[System.Serializable]
	public class DebugTalkTimeLine
	{
		/// <summary>
		/// そのタイムラインで使うバトル用のID. ClientParameterで指定.
		/// </summary>
		[SerializeField]
		private int windowId;

		/// <summary>
		/// 名前.
		/// </summary>
		[SerializeField]
		private string name;

		/// <summary>
		/// セリフ.
		/// </summary>
		[SerializeField]
		private string serif;

		/// <summary>
		/// NEXTをタップする回数(2の場合は名前とセリフのみ表示される).
		/// </summary>
		[SerializeField]
		private int tapCount;

		/// <summary>
		/// ユニットアイコンの表示方向フラグ.
		/// 1:左 / 2:右
		/// </summary>
		[SerializeField]
		private int sideType;

		/// <summary>
		/// ウィンドウのポジション調整.
		/// </summary>
		[SerializeField]
		private Vector2 windowPosition;

		/// <summary>
		/// 暗転指定.
		/// </summary>
		[SerializeField]
		private bool blackOut;

		/// <summary>
		/// ウィンドウ表示
		/// </summary>
		[SerializeField]
		private bool visibility;

		//========================================================
		// プロパティ
		//========================================================
		/// <summary>
		/// WindowIdを参照.
		/// </summary>
		public int WindowId
		{
			get
			{
				return windowId;
			}
		}

		/// <summary>
		/// Nameを参照.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Serifを参照.
		/// </summary>
		public string Serif
		{
			get
			{
				return serif;
			}
		}

		/// <summary>
		/// TapCountを参照.
		/// </summary>
		public int TapCount
		{
			get
			{
				return tapCount;
			}
		}

		/// <summary>
		/// SideTypeを参照.
		/// </summary>
		public int SideType
		{
			get
			{
				return sideType;
			}
		}

		/// <summary>
		/// 座標を参照.
		/// </summary>
		public Vector2 WindowPosition
		{
			get
			{
				return windowPosition;
			}
		}

		/// <summary>
		/// Blackoutを参照.
		/// </summary>
		public bool Blackout
		{
			get
			{
				return blackOut;
			}
		}

		/// <summary>
		/// Visibilityを参照.
		/// </summary>
		public bool Visibility
		{
			get
			{
				return visibility;
			}
		}
	}
	
}
