/*
 * Reports the battle items used in the last quest's formation to the server and applies the
 * result. Init builds an item-to-amount map from the formation and sends a request only when the
 * map is not empty; otherwise it reports success directly. Finish treats an ok response and a
 * history-not-found error as success, each with its own handler attached to SuccessEvent. Anything
 * else is treated as failure.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRPostUserBattleItemDisposalNetworkCtrl : DRNetworkCtrl
{
    Dictionary<long, int> UseBattleItemDict;

    WWWTemplete.UserBattleItemDisposal template = new WWWTemplete.UserBattleItemDisposal();

    public void Init(DRNetworkEventDefault eventData)
    {
        // Connection errors use the Retry behaviour, and the Retry override below resends the
        // request with the same map.
        ConnectionErrorBehavior = NetworkBase.EConnectionErrorBehavior.Retry;

        EventData = eventData;

        UseBattleItemDict = CreateRequestParameter();

        if (UseBattleItemDict.Count > 0)
        {
            StartCommunication();
        }
        else
        {
            (EventData as DRNetworkEventDefault).OnSuccess();
            OnSuccess(false, false, false);
        }
    }

    public override void Retry()
    {
        base.Retry();

        StartCommunication();
    }

    private Dictionary<long, int> CreateRequestParameter()
    {
        Dictionary<long, int> result = new Dictionary<long, int>();

        foreach (DRData.DRDataBattleItemManager.FormationItem uitem in DRData.DRDataManager.Instance.BattleItemManager.UsedFormationItems)
        {
            // Slots the player left unused appear as null entries in the formation and are
            // skipped.
            if (uitem == null) continue;//編成スロットの穴考慮
            DRData.DRDataBattleItemOwned owned = DRData.DRDataManager.Instance.BattleItemManager.GetBattleItemOwned(uitem.Item.ID, true);

            if (owned == null)
            {
                continue;
            }

            // The amount is the smallest of the owned count, the formation count and the item's
            // formation cap. For example, owned 5, formation 3 and cap 2 give 2.
            int amount = (owned.Amount < uitem.Amount) ? owned.Amount : uitem.Amount;
            amount = (uitem.Item.MaxFormationAmount < amount) ? uitem.Item.MaxFormationAmount : amount;

            // Dictionary.Add throws if two formation slots hold the same item ID.
            result.Add(uitem.Item.ID, amount);
        }

        return result;
    }

    protected override WWW GetWWW()
    {
        return template.GetWWW(UseBattleItemDict, DRNetworkUtility.Quest.GetLastQuestHistoryID(), IsRetry);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (json != null && json.isOk<WebApi.PostUserBattleItemDisposal>())
        {
            SuccessEvent += Success;
            OnSuccess(true, true, true);
            return;
        }

        if (ErrorEquals(WebApi.ErrorCode.AE_RNF) || ErrorEquals(WebApi.ErrorCode.CAE_RNF))
        {
            SuccessEvent += FailedByHistoryNotFound;
            OnSuccess(true, true, true);
            return;
        }


        OnFailed();
    }

    private void Success()
    {
        WebApi.PostUserBattleItemDisposal resp = (WebApi.PostUserBattleItemDisposal)json;
        DRData.DRDataManager.Instance.BattleItemManager.ReplaceRecords("user_battle_items", resp.user_battle_items);

        DRData.DRDataManager.Instance.BattleItemManager.ConsumeUseItemFromFormation();

        (EventData as DRNetworkEventDefault).OnSuccess();
    }

    private void FailedByHistoryNotFound()
    {
        // When the server finds no matching quest history, the saved used items are replaced with
        // an empty list, and the caller is still told of success.
        DRData.DRDataManager.Instance.BattleItemManager.SaveUsedItems(new List<DRData.DRDataBattleItemManager.FormationItem>());

        (EventData as DRNetworkEventDefault).OnSuccess();
    }
}
