/*
 * Holds the friend-point charge snapshot that the observer publishes under the
 * OnModifiedFriendPointChargeData method name, and lets an effect count the charged points down
 * from a frozen starting total.
 */
using System;
using UnityEngine;

public class DRFriendPointChargeObserver : DRObserverBase<DRFriendPointChargeObserver.Data>
{
	// 変更時に呼ばれるメソッド名を指定する
	protected override string ModifiedMessageMethod { get { return "OnModifiedFriendPointChargeData"; } }

	public class Data
	{
		public Data(int chargedFriendPoint, DateTime completeDateTime, DateTime currentDateTime)
		{
			ChargedPoint = chargedFriendPoint;
			CompleteDateTime = completeDateTime;
			CurrentDateTime = currentDateTime;
		}

		public int ChargedPoint { get; private set; }
		public DateTime CompleteDateTime { get; private set; }
		public DateTime CurrentDateTime { get; private set; }

		public int EffectPoint { get; private set; }
		public int CurrentMaxChargedPoint { get; private set; }

		public int PreCommunicationFriendPoint { get; private set; }

		public void PreCommunication(int friendPoint)
		{
			PreCommunicationFriendPoint = friendPoint;
		}

		/// <summary>
		/// Call this before UpdateEffect. It freezes the starting total, because UpdateEffect
		/// subtracts from CurrentMaxChargedPoint and would go negative from zero.
		/// </summary>
		public void StartEffect()
		{
			EffectPoint = 0;
			CurrentMaxChargedPoint = ChargedPoint;
		}

		/// <summary>
		/// Example: with 30 charged at StartEffect, UpdateEffect(10) leaves ChargedPoint at 20, and
		/// EndEffect drains it to 0.
		/// </summary>
		public void UpdateEffect(int effectPoint)
		{
			EffectPoint = effectPoint;
			ChargedPoint = CurrentMaxChargedPoint - EffectPoint;
		}

		public void EndEffect()
		{
			UpdateEffect(CurrentMaxChargedPoint);
		}

		public override string ToString()
		{
			return string.Format("ChargedFriendPoint = {0} CompleteDateTime = {1} CurrentDateTime = {2}", ChargedPoint, CompleteDateTime, CurrentDateTime);
		}
	}
}
