/*
 * Holds callback delegates that a network request can carry. The base class stores popup-related
 * handlers, and the derived classes add outcome handlers such as success, failure, cancel or
 * deferred. These classes only store delegates and never invoke them, so every handler stays null
 * until a caller assigns it.
 */
using UnityEngine;
using System;
using Mono.Data.Sqlite;
using SpicyPixel.Threading;

[Serializable()]
public class DRNetworkEventBase
{
	public delegate void OnClickEvent();
	public delegate void OnCloseEvent();

	/// <summary>
	/// These are public fields that callers set directly, while the subclasses wrap their private
	/// fields in properties.
	/// </summary>
	public DRNetworkEventBase.OnClickEvent	OnClickNoticePopUpButton;
	public DRNetworkEventBase.OnCloseEvent	OnCloseNoticePopUp;
	
	public DRNetworkEventBase.OnClickEvent	OnClickRetryButton;
	public DRNetworkEventBase.OnCloseEvent	OnCloseRetryPopUp;
	public DRNetworkEventBase.OnCloseEvent	OnCloseFatalPopUp;
};

[Serializable()]
public class DRNetworkEventDefault : DRNetworkEventBase
{
	public delegate void SuccessEvent();
	
	private DRNetworkEventDefault.SuccessEvent	_OnSuccess;
	
	/// <summary>
	/// The setter replaces the stored delegate. Using += through the property reads the current
	/// value and writes back the combined one.
	/// </summary>
	public DRNetworkEventDefault.SuccessEvent OnSuccess
	{
		get { return _OnSuccess; }
		set { _OnSuccess = value; }
	}
};

[Serializable()]
public class DRNetworkEventFailed : DRNetworkEventDefault
{
	public delegate void FailedEvent();

	private DRNetworkEventFailed.FailedEvent	_OnFailed;
	
	public DRNetworkEventFailed.FailedEvent OnFailed
	{
		get { return _OnFailed; }
		set { _OnFailed = value; }
	}
};

[Serializable()]
public class DRNetworkEventQuestResume : DRNetworkEventDefault
{
	/// <summary>
	/// Unlike DRNetworkEventFailed, this class derives from DRNetworkEventDefault, and its failure
	/// handler receives a quest-resume state.
	/// </summary>
	public delegate void FailedEvent(DRConstant.EQuestResumeState state);
	
	private DRNetworkEventQuestResume.FailedEvent	_OnFailed;
	
	public DRNetworkEventQuestResume.FailedEvent OnFailed
	{
		get { return _OnFailed; }
		set { _OnFailed = value; }
	}
};

public class DRNetworkEventFriend : DRNetworkEventBase 
{
	public delegate void CompleteEvent();

	private DRNetworkEventFriend.CompleteEvent	_OnSuccess;
	/// <summary>
	/// This is a separate slot from _OnSuccess, so a caller can react to this outcome with its own
	/// handler.
	/// </summary>
	private DRNetworkEventFriend.CompleteEvent	_OnFailedOwnFriendMax;

	public DRNetworkEventFriend.CompleteEvent OnSuccess
	{
		get { return _OnSuccess; }
		set { _OnSuccess = value; }
	}
	public DRNetworkEventFriend.CompleteEvent OnFailedOwnFriendMax
	{
		get { return _OnFailedOwnFriendMax; }
		set { _OnFailedOwnFriendMax = value; }
	}
};

[Serializable()]
public class DRNetworkEventPurchase : DRNetworkEventBase
{
	public delegate void CompleteEvent();
	
	private DRNetworkEventPurchase.CompleteEvent	_OnSuccess;
	private DRNetworkEventPurchase.CompleteEvent	_OnCancel;
	/// <summary>
	/// The three slots share one parameterless signature, and assigning one leaves the others
	/// unchanged.
	/// </summary>
	private DRNetworkEventPurchase.CompleteEvent	_OnDeferred;
	
	public DRNetworkEventPurchase.CompleteEvent OnSuccess
	{
		get { return _OnSuccess; }
		set { _OnSuccess = value; }
	}
	public DRNetworkEventPurchase.CompleteEvent OnCancel
	{
		get { return _OnCancel; }
		set { _OnCancel = value; }
	}
	public DRNetworkEventPurchase.CompleteEvent OnDeferred
	{
		get { return _OnDeferred; }
		set { _OnDeferred = value; }
	}
};
