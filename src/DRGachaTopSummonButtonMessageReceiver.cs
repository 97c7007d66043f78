/*
 * Turns summon button clicks into scene messages. Each public handler wraps a call to the
 * inherited BroadcastMessage in a delegate, passing the clicked button and a DRGachaSceneConstants
 * message name, and hands that delegate to the private Action overload. The two ticket handlers
 * also forward the DRDataGachaTable they receive from a ticket list node, so a receiver can tell
 * which table was pressed. No handler keeps state, so they can be called in any order.
 */
using UnityEngine;
using System;
using DRData;
using static DRConstant;

public class DRGachaTopSummonButtonMessageReceiver : DRUIMonoBehaviour
{
	public void _OnClickOnceRareGachaButton(GameObject button)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickOnceRareGachaButtonMessage);
		});
	}
	
	public void _OnClickContinuityRareGachaButton(GameObject button)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickContinuityRareGachaButtonMessage);
		});
	}
	
	public void _OnClickOnceFriendGachaButton(GameObject button)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickOnceFriendGachaButtonMessage);
		});
	}
	
	public void _OnClickContinuityFriendGachaButton(GameObject button)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickContinuityFriendGachaButtonMessage);
		});
	}
	
	public void _OnClickHighFriendGachaButton(GameObject button)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickHighFriendGachaButtonMessage);
		});
	}
		
	public void _OnClickTicketGachaButton(GameObject button, DRDataGachaTable data)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickTicketGachaButtonMessage, data);
		});
	}
	
	public void _OnClickContinuityTicketGachaButton(GameObject button, DRDataGachaTable data)
	{
		this.BroadcastMessage(delegate()
		{
			BroadcastMessage(button, DRGachaSceneConstants.ClickContinuityTicketGachaButtonMessage, data);
		});
	}
		
	/// <summary>
	/// Runs the delegate at once and exactly once, with nothing around the call, so an exception
	/// from the broadcast reaches the button handler's caller.
	/// </summary>
	private void BroadcastMessage(Action func)
	{
		func();
	}
}
