/*
 * Builds the scrolling list of fragment and ring exchange rewards on the gacha top scene and
 * slides it on and off screen when the exchange tab changes. On scene start the base class calls
 * Initialize, which refreshes both currency totals and their limit-reached labels and, once the
 * tutorial is finished, calls Create for the tab held in DRTemporaryGameData.GachaTopData. A tab
 * change first slides the current list away; the completion callback then clears and rebuilds the
 * list, and the slide-in completion broadcasts that the list is visible. Successful exchange
 * communications refresh one currency label and rebuild through Clear then Initialize.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャトップシーンの交換所系のデータリスト作成管理をするクラス
/// </summary>
public class DRGachaTopExchangeDataListCreator : DRGachaTopListCreatorBase
{
	#region SerializeField

	/// <summary>
	/// UIの演出指示用クラス参照
	/// </summary>
	[SerializeField]
	private DRUIMoveSceneStart refUIMoveSceneStart;

	/// <summary>
	/// ScrollViewへの参照
	/// </summary>
	[SerializeField]
	private UIScrollView refScrollView;

	/// <summary>
	/// ラベルへの参照(欠片総数値)
	/// </summary>
	[SerializeField]
	private UILabel refTotalFragmentNumValueLabel;

	/// <summary>
	/// 制限到達ラベル(欠片数)
	/// </summary>
	[SerializeField]
	private UILabel refTotalFragmentNumCountStopLabel;

	/// <summary>
	/// ラベルへの参照(リング総数値)
	/// </summary>
	[SerializeField]
	private UILabel refTotalRingNumValueLabel;

	/// <summary>
	/// 制限到達ラベル(リング数)
	/// </summary>
	[SerializeField]
	private UILabel refTotalRingNumCountStopLabel;

	#endregion

	#region NonSerialized variable

	/// <summary>
	/// スクロールバー更新しなければならないか
	/// </summary>
	private bool isUpdateScrollBar;

	#endregion

	/// <summary>
	/// Runs every frame, but UpdateScrollBar does nothing unless isUpdateScrollBar is set.
	/// </summary>
	private void Update()
	{
		UpdateScrollBar();
	}

	/// <summary>
	/// Sets the flag before starting the move so the scroll bar keeps changing for the whole
	/// slide-out and slide-in, until OnCompleteExchangeDataListStartMove clears it. The string
	/// passed below matches the private method OnCompleteExchangeDataListReverseMove, which nothing
	/// else here calls, so renaming that method means changing the string too.
	/// </summary>
	private void OnModifiedExchangeTabType()
	{
		this.isUpdateScrollBar = true;
		
		//交換対象リストを一時的に画面外へ移動させる
		this.refUIMoveSceneStart.EndTempMoveUIDataMove(this.gameObject, "OnCompleteExchangeDataListReverseMove");
	}

	/// <summary>
	/// 交換対象リストの一時的な移動演出完了
	/// </summary>
	private void OnCompleteExchangeDataListReverseMove()
	{
		// Clear must come before Create: it despawns the old nodes and resets the move
		// registrations, so the new nodes start at index 0 and only they are animated.
		this.Clear();
		// The tab type comes from the shared temporary data, not from the message, so it must
		// already hold the new tab when the slide-out finishes.
		this.Create(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
	}

	/// <summary>
	/// 移動演出開始完了
	/// </summary>
	private void OnCompleteExchangeDataListStartMove()
	{
		// Stops Update from changing the scroll bar now that the nodes have reached their final
		// positions.
		this.isUpdateScrollBar = false;
		// Other components, such as each node and the tab button colliders, re-enable their input
		// when they receive this message.
		BroadcastMessage(this.gameObject, DRGachaSceneConstants.CompleteExchangeDataListVisibleMoveMessage, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// 欠片交換対象リストの取得完了
	/// </summary>
	/// <param name="list">報酬リスト</param>
	private void OnSuccessFragmentSoulExchangeCommunication(List<DRData.DRDataPresent> list)
	{
		//欠片数が変わってたら更新する
		this.refTotalFragmentNumValueLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRData.DRDataManager.Instance.EconomyManager.FragmentSoul).ToString();

		//欠片の上限を超えていたら見えるようにする
		bool isOver = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRData.DRDataManager.Instance.EconomyManager.FragmentSoul);
		// The limit label is visible only while the fragment amount is over the count-stop limit.
		this.refTotalFragmentNumCountStopLabel.gameObject.SetActive(isOver);

		// Rebuilds the whole list so that each node rereads its exchange counts; Initialize also
		// refreshes both labels again.
		this.Clear();
		this.Initialize();
	}

	/// <summary>
	/// リング交換対象リストの取得完了
	/// </summary>
	/// <param name="list">報酬リスト</param>
	private void OnSuccessRingExchangeCommunication(List<DRData.DRDataPresent> list)
	{
		//リング数が変わってたら更新する
		this.refTotalRingNumValueLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRData.DRDataManager.Instance.EconomyManager.Ring).ToString();

		//リングの上限を超えていたら見えるようにする
		bool isOver = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRData.DRDataManager.Instance.EconomyManager.Ring);
		// The limit label is visible only while the ring amount is over the count-stop limit.
		this.refTotalRingNumCountStopLabel.gameObject.SetActive(isOver);

		// Same rebuild as after a fragment exchange: old nodes are despawned first, then the list
		// is created again.
		this.Clear();
		this.Initialize();
	}

	/// <summary>
	/// 交換対象リストの生成
	/// </summary>
	protected override void Initialize()
	{
		// Both totals show the value returned by CheckValueCountStop for the current amount, not
		// the raw amount.
		this.refTotalFragmentNumValueLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRData.DRDataManager.Instance.EconomyManager.FragmentSoul).ToString();
		this.refTotalRingNumValueLabel.text = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRData.DRDataManager.Instance.EconomyManager.Ring).ToString();

		bool isFragmentOver = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.FragmentSoul_Long, DRData.DRDataManager.Instance.EconomyManager.FragmentSoul);
		bool isRingOver = DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, DRData.DRDataManager.Instance.EconomyManager.Ring);
		// The label is toggled only when its state differs from the computed one.
		if (this.refTotalFragmentNumCountStopLabel.gameObject.activeSelf != isFragmentOver)
		{
			this.refTotalFragmentNumCountStopLabel.gameObject.SetActive(isFragmentOver);
		}

		if (this.refTotalRingNumCountStopLabel.gameObject.activeSelf != isRingOver)
		{
			this.refTotalRingNumCountStopLabel.gameObject.SetActive(isRingOver);
		}

		//初回プレイならリストは生成しない
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
		{
			// During the tutorial the labels are still updated, but no nodes are spawned and no
			// slide-in starts, so OnCompleteExchangeDataListStartMove is not triggered from here.
			return;
		}

		this.Create(DRTemporaryGameData.GachaTopData.CurrentFragmentSoulTabType);
	}

	/// <summary>
	/// リストが空かどうか
	/// </summary>
	protected override bool IsEmptyList
	{
		get
		{
			// The list counts as empty only when both the fragment and the ring reward sets are
			// empty.
			return DRData.DRDataManager.Instance.EconomyManager.IsFragmentSoulExchangeRewardEmpty && DRData.DRDataManager.Instance.EconomyManager.IsRingExchangeRewardEmpty;
		}
	}

	/// <summary>
	/// Merges the fragment and ring rewards for one tab type into ExchangeData entries, sorts them,
	/// spawns one node per entry, and registers each node to slide in from 800 units to the right
	/// of its slot.
	/// </summary>
	private void Create(DRData.EExchangeType type)
	{
		//演出前(後)に画面外にあるポジション
		Vector3 offScreenPos = Vector3.right * 800f;

		//並び変え前のデータリスト
		List<ExchangeData> ExchangeDataList = new List<ExchangeData>();

		//欠片交換所
		List<DRData.DRDataFragmentSoulExchangeReward> fragmentSoulExchangeRewardList = DRData.DRDataManager.Instance.EconomyManager.GetFragmentSoulExchangeRewardList(type, true);
		
		// Fragment entries set FragmentSoulData and leave RingData null. The sort and the node
		// controller use this to tell the two kinds apart, and NeedConsume takes the fragment
		// cost.
		for (int i = 0; i < fragmentSoulExchangeRewardList.Count; i++)
		{
			ExchangeData data = new ExchangeData();
			data.FragmentSoulData = fragmentSoulExchangeRewardList[i];

			data.TimeConditionGroupSet = fragmentSoulExchangeRewardList[i].TimeConditionGroupSet;
			data.BannerID = fragmentSoulExchangeRewardList[i].BannerID;
			data.EndDateTime = fragmentSoulExchangeRewardList[i].EndDateTime;
			data.Priority = fragmentSoulExchangeRewardList[i].Priority;
			data.ExchangeType = fragmentSoulExchangeRewardList[i].ExchangeType;
			data.NeedConsume = fragmentSoulExchangeRewardList[i].ConsumeFragmentSoul;
			data.RewardSet = fragmentSoulExchangeRewardList[i].RewardSet;
			data.IsAlwaysHolding = fragmentSoulExchangeRewardList[i].IsAlwaysHolding;
			data.IsHolding = fragmentSoulExchangeRewardList[i].IsHolding;

			ExchangeDataList.Add(data);
		}

		//リング交換所
		List<DRData.DRDataRingExchangeReward> ringExchangeRewardList = DRData.DRDataManager.Instance.EconomyManager.GetRingExchangeRewardList(type, true);
		
		// Ring entries set RingData and leave FragmentSoulData null, and NeedConsume takes the
		// ring cost.
		for (int i = 0; i < ringExchangeRewardList.Count; i++)
		{
			ExchangeData data = new ExchangeData();
			data.RingData = ringExchangeRewardList[i];

			data.TimeConditionGroupSet = ringExchangeRewardList[i].TimeConditionGroupSet;
			data.BannerID = ringExchangeRewardList[i].BannerID;
			data.EndDateTime = ringExchangeRewardList[i].EndDateTime;
			data.Priority = ringExchangeRewardList[i].Priority;
			data.ExchangeType = ringExchangeRewardList[i].ExchangeType;
			data.NeedConsume = ringExchangeRewardList[i].ConsumeRing;
			data.RewardSet = ringExchangeRewardList[i].RewardSet;
			data.IsAlwaysHolding = ringExchangeRewardList[i].IsAlwaysHolding;
			data.IsHolding = ringExchangeRewardList[i].IsHolding;

			ExchangeDataList.Add(data);
		}

		// Sorts by ascending Priority; on equal priority a fragment entry comes before a ring
		// entry. For example, ring p2, fragment p1 and ring p1 end up as fragment p1, ring p1,
		// ring p2. List.Sort is not stable, so entries of equal priority and kind may change
		// order.
		ExchangeDataList.Sort
		(
			(ExchangeData data1, ExchangeData data2) =>
			{
				int res = data1.Priority.CompareTo(data2.Priority);
				// Kind 1 marks a fragment entry and kind 0 marks a ring entry.
				int kind1 = data1.FragmentSoulData == null ? 0 : 1;
				int kind2 = data2.FragmentSoulData == null ? 0 : 1;
				// The kind comparison is reversed so that a fragment (1) sorts before a ring (0).
				res = res == 0 ? kind2.CompareTo(kind1) : res;
				return res;
			}
		);

		//交換リストの生成
		for (int i = 0, count = ExchangeDataList.Count; i < count; i++)
		{
			// The base CreateNode calls the delegate at once, before the loop moves on, so reading
			// ExchangeDataList[i] gets the current entry. It places node n at y = origin -
			// interval * n; with origin 0 and interval 100, the third node is at y = -200 and
			// slides from (800, -200, 0) to its slot.
			this.CreateNode(
				delegate (Transform node)
				{
					node.GetComponent<DRGachaTopExchangeDataListNodeController>().Initialize(this.refListPanel, ExchangeDataList[i]);
					this.refUIMoveSceneStart.AddMoveUI(node.gameObject, false, node.localPosition + offScreenPos, node.localPosition, node.localPosition.y);
				}
			);
		}

		//交換対象リストがなかったら、空のリストなどを見えるようにする
		if (ExchangeDataList.Count == 0)
		{
			// With no entries, the empty-list objects are shown and slide from (800, 0, 0) to the
			// origin.
			this.refEmptyListVisibleObjectList.ForEach(delegate(GameObject e)
			    {
				    e.SetActive(true);
				    this.refUIMoveSceneStart.AddMoveUI(e, false, offScreenPos, Vector3.zero, offScreenPos.y);
			    }
			);
		}
		else
		{
			// When entries exist the empty-list objects are hidden; the base class's hidden-object
			// list is not touched here.
			this.refEmptyListVisibleObjectList.ForEach(delegate(GameObject e)
			    {
				    e.SetActive(false);
			    }
			);
		}

		// The slide-in starts even for an empty list, so OnCompleteExchangeDataListStartMove still
		// runs and clears the scroll flag.
		this.refUIMoveSceneStart.StartTempMoveUIDataMove(this.gameObject, "OnCompleteExchangeDataListStartMove");
	}

	/// <summary>
	/// Besides despawning nodes, it resets the move registrations so nodes from a previous build
	/// are not animated again.
	/// </summary>
	protected override void Clear()
	{
		base.Clear();
		this.refUIMoveSceneStart.InitializeMoveUI();
	}

	private void UpdateScrollBar()
	{
		if (this.isUpdateScrollBar == false)
		{
			return;
		}

		// Alternates between 0 and 0.000001 on every frame, so the scroll bar value changes each
		// frame while the flag is set, without a visible scroll.
		this.refScrollView.verticalScrollBar.value = this.refScrollView.verticalScrollBar.value == 0
			? 0.000001f
			: 0;
	}

	/// <summary>
	/// 欠片・リング交換所のデータ
	/// </summary>
	public class ExchangeData
	{
		/// <summary>
		/// Create sets exactly one of FragmentSoulData and RingData, and the other stays null.
		/// </summary>
		public DRData.DRDataFragmentSoulExchangeReward FragmentSoulData;
		public DRData.DRDataRingExchangeReward RingData;
		public DRData.DRDataRewardSet RewardSet;
		public DRData.DRDataTimeConditionGroupSet TimeConditionGroupSet;
		public DRData.EExchangeType ExchangeType;
		/// <summary>
		/// The price in fragments or rings, depending on which data field is set.
		/// </summary>
		public int NeedConsume;
		public System.DateTime EndDateTime;
		public int BannerID;
		public int Priority;

		public bool IsAlwaysHolding;
		public bool IsHolding;
	}
}
