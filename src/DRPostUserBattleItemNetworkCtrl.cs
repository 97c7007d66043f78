/*
 * Sends a request to make a given amount of a battle item from a recipe. On an ok response, it
 * replaces the local battle item and material records and then tells the caller of success. A
 * pending master data update fails the call at once with FailMode.MasterUpdate instead of sending.
 */
using UnityEngine;

public class DRPostUserBattleItemNetworkCtrl : DRNetworkCtrl
{
    private long UserBattleItemRecipeID = 0;//作る武具ID
    private int Amount;//作成個数

    WWWTemplete.UserBattleItem template = new WWWTemplete.UserBattleItem();

    public void Init(long userBattleItemRecipeId, int amount, DRNetworkEventDefault eventData)
    {
        UserBattleItemRecipeID = userBattleItemRecipeId;
        Amount = amount;

        EventData = eventData;

        if (IsMasterDataUpdate)
        {
            OnFailed(FailMode.MasterUpdate);
        }
        else
        {
            StartCommunication();
        }
    }

    public override void Retry()
    {
        base.Retry();

        // Resends with the recipe ID and amount stored by Init.
        StartCommunication();
    }

    protected override WWW GetWWW()
    {
        return template.GetWWW(UserBattleItemRecipeID, Amount, IsRetry);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (json != null && json.isOk<WebApi.PostUserBattleItem>())
        {
            SuccessEvent += Success;
            OnSuccess(true, true, true);
        }
        else
        {
            OnFailed();
        }
    }

    private void Success()
    {
        WebApi.PostUserBattleItem resp = (WebApi.PostUserBattleItem)json;

        DRData.DRDataBattleItemManager battleItemManager = DRData.DRDataManager.Instance.BattleItemManager;
        // The single item record and the material list are both replaced before EventData's
        // success runs.
        battleItemManager.ReplaceRecord("user_battle_items", resp.user_battle_items);
        battleItemManager.ReplaceRecords("user_battle_item_materials", resp.user_battle_item_materials);

        (EventData as DRNetworkEventDefault).OnSuccess();
    }
}
