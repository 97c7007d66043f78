/*
 * Takes a snapshot of player and quest state before a quest result is applied and another one
 * afterwards. It then works out the rewards and changes to show from the gap between the two
 * snapshots and from the server response. The constructor resolves the quest and its group. A
 * caller must run one SetBeforeData overload before the result is applied and SetAfterData after
 * it, because Cleared, IsFirstGroupClear, UnlockedQuestRewardCondition and the level-up and
 * special-point rewards compare the two snapshots. SetRewardInfo then fills the reward lists and
 * updates the shared present, yell and serial-code counters in DRTemporaryGameData.Network.
 * ParametersToString formats all of it as text. While the tutorial is unfinished, opened groups
 * and level-up, clear-count and special-point rewards stay empty, and group-clear and treasure
 * rewards get fixed tutorial values.
 */
using System.Collections.Generic;
using System.Text;
using DRData;
using WebApi;
using System;

public class DRPutQuestResultNetworkData
{
    /// <summary>
    /// Yell count recorded by SetBeforeData(int). SetRewardInfo uses it as the fallback when the
    /// response has no yell count and as the base for the number received. The sortie-party
    /// overload does not set it, so it stays 0 there and the received count then equals the whole
    /// new total.
    /// </summary>
    private int _BeforeYellCount;

    /// <summary>
    /// Amount for the item 5 reward that SetTreasureInfo adds in every tutorial stage except
    /// Progress04.
    /// </summary>
    private int TutorialGoldReward = 100;
    /// <summary>
    /// The quest is looked up at once and its QuestGroup is read, so QuestID must name a known
    /// quest. Every list is created empty here so the reward setters and ParametersToString can
    /// call Clear and Count on it. The one exception is ClearedSpecialClearList, which stays null
    /// until SetBeforeData runs.
    /// </summary>
    public DRPutQuestResultNetworkData(long questID)
    {
        QuestID = questID;
        ClearQuest = DRDataManager.Instance.QuestManager.GetQuest(QuestID);
        ClearQuestGroup = ClearQuest.QuestGroup;
        OpenedQuestGroups = new List<DRDataQuestGroup>();
        DropInfos = new List<DropInfo>();
        LevelUpRewards = new List<LevelUpReward>();
        ClearCountRewards = new List<DRReward>();
        QuestAllClearRewards = new List<DRReward>();
        SpecialPointRewards = new List<SpecialPointReward>();
        GotTreasureRewards = new List<DRReward>();
        GotPresents = new List<DRDataPresent>();
    }

    private long QuestID
    {
        get;
        set;
    }

    /// <summary>
    /// True only when the clear count rose between the snapshots, for example 2 before and 3 after.
    /// If neither snapshot was taken, both counts are 0 and the result is false.
    /// </summary>
    public bool Cleared
    {
        get
        {
            return _BeforeClearCount < _AfterClearCount;
        }
    }

    private int _BeforeClearCount;

    private int _AfterClearCount;


    /// <summary>
    /// Name recorded before the result is applied. ParametersToString prints it next to the quest's
    /// current name.
    /// </summary>
    public string BeforeQuestName
    {
        get;
        private set;
    }

    public DRDataQuest ClearQuest
    {
        get;
        private set;
    }

    public DRDataQuestGroup ClearQuestGroup
    {
        get;
        private set;
    }

    public List<DRDataQuestGroup> OpenedQuestGroups
    {
        get;
        private set;
    }

    /// <summary>
    /// Overwritten by either SetBeforeData overload. The level-up and special-point reward steps
    /// read it, so it must be set before SetRewardInfo runs.
    /// </summary>
    public User BeforeUserInfo
    {
        get;
        set;
    }

    public User AfterUserInfo
    {
        get;
        set;
    }

    /// <summary>
    /// Set from the argument of SetBeforeData(int). The sortie-party overload sets it to 0.
    /// </summary>
    public int DropGold
    {
        get;
        private set;
    }

    public List<DropInfo> DropInfos
    {
        get;
        private set;
    }

    public List<LevelUpReward> LevelUpRewards
    {
        get;
        private set;
    }

    public List<DRReward> ClearCountRewards
    {
        get;
        private set;
    }

    public List<DRReward> QuestAllClearRewards
    {
        get;
        private set;
    }

    public List<SpecialPointReward> SpecialPointRewards
    {
        get;
        private set;
    }

    public DRDataTreasure GotTreasure
    {
        get;
        private set;
    }

    public DRDataTreasureSet GotTreasureSet
    {
        get;
        private set;
    }

    public List<DRReward> GotTreasureRewards
    {
        get;
        private set;
    }

    public List<DRDataPresent> GotPresents
    {
        get;
        private set;
    }

    /// <summary>
    /// 激運キャンペーンのSerialCodeを獲得か
    /// </summary>
    public bool ReceiveSerialCode
    {
        get;
        private set;
    }

    /// <summary>
    /// Both statuses start as Unavailable, so UnlockedQuestRewardCondition stays false until
    /// SetAfterData records an Active status.
    /// </summary>
    private DRDataQuest.ESpecialClearConditionStatus _BeforeSpecialClearStatus = DRDataQuest.ESpecialClearConditionStatus.Unavailable;

    private DRDataQuest.ESpecialClearConditionStatus _AfterSpecialClearStatus = DRDataQuest.ESpecialClearConditionStatus.Unavailable;

    /// <summary>
    /// SetBeforeData fills this with the conditions that were not yet cleared. SetAfterData then
    /// keeps only those whose Status reads Cleared at that point, which leaves the conditions
    /// cleared by this run.
    /// </summary>
    public List<DRDataQuestClearConditionReward> ClearedSpecialClearList { get; private set; }

    /// <summary>
    ///     クエストの特殊開放条件を解除したかどうか
    /// </summary>
    public bool UnlockedQuestRewardCondition
    {
        get
        {
            // Only the change from Unavailable to Active counts. Any other pair of statuses,
            // including Active before and after, gives false.
            return this._BeforeSpecialClearStatus == DRDataQuest.ESpecialClearConditionStatus.Unavailable
                   && this._AfterSpecialClearStatus == DRDataQuest.ESpecialClearConditionStatus.Active;
        }
    }

    /// <summary>
    /// スペシャルクリア条件を達成したかどうか
    /// </summary>
    public bool IsSpecialClear
    {
        get
        {
            // Reads ClearedSpecialClearList, which is null until SetBeforeData has run.
            return ClearedSpecialClearList.Count > 0;
        }
    }

    /// <summary>
    /// Requires an exact 0 to 1 change in clear count, so this is the first clear. The group status
    /// is read live when the property is evaluated, not from a snapshot.
    /// </summary>
    public bool IsFirstGroupClear { get { return _BeforeClearCount == 0 && _AfterClearCount == 1 && ClearQuestGroup.Status == EQuestStatus.Cleared; } }

    /// <summary>
    /// Call before the result is applied. It records the user snapshot, the quest's clear count,
    /// name and special-clear state, the drop gold, and the current yell count that SetRewardInfo
    /// later compares against.
    /// </summary>
    public void SetBeforeData(int dropGold)
    {
        BeforeUserInfo = new User(QuestID);

        var quest = DRDataManager.Instance.QuestManager.GetQuest(QuestID);

        SetBeforeQuestData(quest);

        DropGold = dropGold;

        _BeforeYellCount = DRTemporaryGameData.Network.YellCount;
    }

    /// <summary>
    /// Takes the same snapshot as the other overload, but it sets DropGold to 0 and does not record
    /// the yell count.
    /// </summary>
    public void SetBeforeData(long sortiePartyId)
    {
        BeforeUserInfo = new User(QuestID);

        var quest = DRDataManager.Instance.QuestManager.GetQuest(QuestID);

        SetBeforeQuestData(quest);

        DropGold = 0;
    }

    /// <summary>
    /// Call after the result is applied. It needs SetBeforeData first, because SetAfterQuestData
    /// filters the list that SetBeforeQuestData created.
    /// </summary>
    public void SetAfterData()
    {
        AfterUserInfo = new User(QuestID);

        var quest = DRDataManager.Instance.QuestManager.GetQuest(QuestID);

        SetAfterQuestData(quest);
    }

    /// <summary>
    /// クリア報酬を設定する
    /// </summary>
    /// <param name="apiResult">API応答。</param>
    /// <param name="notHaveUnitIDs">見えてはいけないユニットのIDリスト。</param>
    /// <param name="notHaveEquipmentIDs">見えてはいけない装備のIDリスト。</param>
    /// <param name="gainGoldReward">ギャラリーで獲得するゴールドの報酬。</param>
    public void SetRewardInfo(PutQuestResult apiResult, List<long> notHaveUnitIDs, List<long> notHaveEquipmentIDs, DRReward gainGoldReward = null)
    {
        // Several setters read apiResult without a null check once the tutorial is finished, so in
        // practice the null guard below only protects the counter updates. The level-up and
        // special-point steps compare BeforeUserInfo and AfterUserInfo, so both snapshots must
        // exist. SetTreasureInfo must run before the GotTreasureSet check below.
        SetQuestOpenInfo(apiResult);
        SetLevelUpRewardInfo();
        SetQuestClearCountRewardInfo();
        SetQuestGroupClearRewardInfo();
        SetSpecialQuestPointRewardInfo();
        SetTreasureInfo(apiResult, gainGoldReward);
        SetPresentInfo(apiResult);

        SetDropInfo(apiResult, notHaveUnitIDs, notHaveEquipmentIDs);

        if (apiResult != null)
        {
            if(GotTreasureSet != null)
            {
                if(GotTreasureSet.Status == DRDataTreasureSet.EStatus.CompleteRewardCollected)
                {
                    // A treasure set whose completion reward was just collected adds one present
                    // on top of the server's present count.
                    DRTemporaryGameData.Network.PresentCount++;
                }
            }

            if(apiResult.user_presents_count != null){
                // The server count is added to the running total, not assigned, so earlier
                // presents stay counted.
                DRTemporaryGameData.Network.PresentCount += (apiResult.user_presents_count ?? 0);
            }

            // When the response has no yell count, the previous count is kept and the received
            // count below becomes 0. Example: 4 before and 7 in the response gives YellCount 7 and
            // 3 received.
            DRTemporaryGameData.Network.YellCount = apiResult.yell_items_count ?? _BeforeYellCount;
            DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle = DRTemporaryGameData.Network.YellCount - _BeforeYellCount;

            // Reset on every call, so only a positive serial-code count in this response sets it.
            ReceiveSerialCode = false;

            if (apiResult.user_collabo_serial_codes_count != null && apiResult.user_collabo_serial_codes_count > 0)
            {
                DRTemporaryGameData.Network.SerialCodeCount += (apiResult.user_collabo_serial_codes_count ?? 0);

                ReceiveSerialCode = true;
            }
        }
    }

    /// <summary>
    /// ドロップ権利のユニットを表示させる
    /// </summary>
    /// <param name="dropUnitEnemyIds">ドロップする敵ユニットのID一覧</param>
    public void SetDropInfoForTutorial(List<long> dropUnitEnemyIds)
    {
        // Replaces any drops set earlier. It scans the route of the player's current quest, not
        // QuestID. An enemy ID found in several waves adds one entry per wave, and IsNew is always
        // true.
        DropInfos.Clear();
        List<DRDataWave> waveList = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.WaveList;
        foreach (DRDataWave wave in waveList)
        {
            foreach (long enemyId in dropUnitEnemyIds)
            {
                DREnemyBattleInfo enemy = null;
                // TryGetValue leaves enemy null when the wave has no such enemy, and the check
                // below then skips it.
                wave.Formation.EnemyBattleInfoDict.TryGetValue(enemyId, out enemy);
                if (enemy!=null && enemy.EnemyUnit.OnDeathDropPlayerUnitMaster != null)
                {
                    DRDataPlayerUnitBase playerUnit = enemy.EnemyUnit.OnDeathDropPlayerUnitMaster;

                    // 既に持っているかどうかの判定はこの際、true固定
                    DropInfos.Add(new DropInfo(true, EDropType.Unit, playerUnit, null, null));
                }
            }
        }
    }

    /// <summary>
    /// クエスト開始前のデータを設定
    /// </summary>
    /// <param name="quest">Quest.</param>
    private void SetBeforeQuestData(DRDataQuest quest)
    {
        BeforeQuestName = quest.Name;
        _BeforeClearCount = quest.ClearCount;

        _BeforeSpecialClearStatus = quest.SpecialClearConditionStatus;
        // FindAll returns a new list, so the RemoveAll in SetAfterQuestData does not change the
        // quest's own condition list.
        ClearedSpecialClearList = quest.SpecialClearConditionRewardList.FindAll(q => q.Status != DRDataQuest.ESpecialClearConditionStatus.Cleared);
    }

    /// <summary>
    /// クエスト開始後のデータを設定
    /// </summary>
    /// <param name="quest">Quest.</param>
    private void SetAfterQuestData(DRDataQuest quest)
    {
        // ClearedSpecialClearList must already exist from SetBeforeQuestData, or the RemoveAll
        // below fails on null.
        _AfterSpecialClearStatus = quest.SpecialClearConditionStatus;
        _AfterClearCount = quest.ClearCount;

        // クリアしていない条件を削除
        ClearedSpecialClearList.RemoveAll(q => q.Status != DRDataQuest.ESpecialClearConditionStatus.Cleared);
    }

    /// <summary>
    /// クエスト開始情報
    /// </summary>
    private void SetQuestOpenInfo(PutQuestResult apiResult)
    {
        // Each user_quest_groups entry is a CSV string whose field 2 holds a quest group ID. If
        // the field does not parse as a long, long.Parse throws and nothing here catches it.
        OpenedQuestGroups.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial ||
            apiResult.user_quest_groups == null || apiResult.user_quest_groups.Length == 0)
        {
            return;
        }

        var questManager = DRDataManager.Instance.QuestManager;
        foreach (string paramsStr in apiResult.user_quest_groups)
        {
            long questGroupID = long.Parse(DRUtility.Data.GetParamFromCsv(paramsStr, 2));
            // The group that was just cleared is left out, and IDs that GetQuestGroup cannot
            // resolve are skipped.
            if (questGroupID != ClearQuestGroup.ID)
            {
                var questGroup = questManager.GetQuestGroup(questGroupID);
                if (questGroup != null)
                {
                    OpenedQuestGroups.Add(questGroup);
                }
            }
        }
    }

    /// <summary>
    /// レベルアップ報酬情報
    /// </summary>
    private void SetLevelUpRewardInfo()
    {
        LevelUpRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }

        // The range runs from one above the old level up to one above the new level, inclusive.
        // Example: level 5 before and 7 after gives entries for levels 6, 7 and 8. With no level
        // change, level 5 gives one entry for level 6.
        for (int i = BeforeUserInfo.Lv + 1; i <= AfterUserInfo.Lv + 1; ++i)
        {
            List<DRReward> rewards = new List<DRReward>();
            var levelUp = DRDataManager.Instance.TableManager.GetLevelUp(i);
            // A level with no table row or reward set still gets an entry, with an empty reward
            // list.
            if (levelUp != null && levelUp.RewardSet != null && levelUp.RewardSet.RewardList != null)
            {
                rewards = levelUp.RewardSet.RewardList;
            }
            LevelUpRewards.Add(new LevelUpReward(i, rewards));
        }
    }

    /// <summary>
    /// クエストクリア回数報酬情報
    /// </summary>
    private void SetQuestClearCountRewardInfo()
    {
        ClearCountRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }

        // Looks for the table row matching the quest's clear count after the result. Its rewards
        // are kept only when this run raised the clear count.
        var clearCountReward = ClearQuest.QuestClearCountRewardList.Find(q => q.ClearCount == ClearQuest.ClearCount);
        if (Cleared && clearCountReward != null)
        {
            ClearCountRewards = clearCountReward.RewardSet.RewardList;
        }
    }

    /// <summary>
    /// クエストグループ達成報酬情報
    /// </summary>
    private void SetQuestGroupClearRewardInfo()
    {
        // During tutorial stages 01 to 04 a single item 7 reward is added, 3 of them at Progress03
        // and 1 otherwise. Other tutorial stages get nothing, and the method returns before the
        // normal group reward.
        QuestAllClearRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            var progress = DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress;
            if (progress == ETutorialProgress.Progress01 
                || progress == ETutorialProgress.Progress02 
                || progress == ETutorialProgress.Progress03 
                || progress == ETutorialProgress.Progress04)
            {
                int amount = 0;
                if (progress == ETutorialProgress.Progress03)
                {
                    amount = 3;
                }
                else
                {
                    amount = 1;
                }

                QuestAllClearRewards.Add(new DRRewardItem(new DRDataItem(7), amount));
            }

            return;
        }

        // After the tutorial, the group reward is shown only when this run was the group's first
        // clear.
        if (IsFirstGroupClear && ClearQuestGroup.ClearRewardSet != null)
        {
            QuestAllClearRewards = ClearQuestGroup.ClearRewardSet.RewardList;
        }
    }

    /// <summary>
    /// スペシャルクエスト報酬情報
    /// </summary>
    private void SetSpecialQuestPointRewardInfo()
    {
        // Each threshold in the range from just above the old points up to and including the new
        // points adds one entry. Looping rewards repeat every LoopPoints. Example: Points 100,
        // LoopPoints 50, 120 before and 260 after gives 150, 200 and 250, because 100 is not above
        // 120 and 300 is above 260.
        SpecialPointRewards.Clear();
        if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            return;
        }

        var specialPointTable = ClearQuestGroup.SpecialPointTable;
        if (specialPointTable == null || specialPointTable.PointRewardList == null || specialPointTable.PointRewardList.Count <= 0)
        {
            // スペシャルクエストでない場合スキップ
            return;
        }

        // 報酬一覧から今回獲得したスペシャル報酬情報を取得
        foreach (var reward in specialPointTable.PointRewardList)
        {
            // ループ報酬を考慮して最大ポイントになるまでチェック
            int point = reward.Points;
            while (AfterUserInfo.SpecialQuestPoint >= point)
            {
                if (point > BeforeUserInfo.SpecialQuestPoint)
                {
                    // 獲得したポイント報酬を追加
                    SpecialPointRewards.Add(new SpecialPointReward(point, reward.RewardSet.RewardList));
                }

                if (reward.IsLooping)
                {
                    point += reward.LoopPoints;
                }
                else
                {
                    break;
                }
            }
        }

        // ポイントでソート
        SpecialPointRewards.Sort((a, b) =>
            {
                if (a.Point < b.Point)
                {
                    return -1;
                }
                else if (a.Point > b.Point)
                {
                    return 1;
                }

                return 0;
            });

        // 未コンプリートならネクスト報酬を追加
        if (!specialPointTable.IsComplete)
        {
            // Added after sorting, so the next target always comes last whatever its point value.
            SpecialPointRewards.Add(new SpecialPointReward(specialPointTable.NextRewardPoints, specialPointTable.NextRewardSet.RewardList));
        }
    }

    /// <summary>
    /// 宝箱情報
    /// </summary>
    private void SetTreasureInfo(PutQuestResult apiResult, DRReward gainGoldReward)
    {
        // After the tutorial, the treasure comes from the ID in the user_treasure CSV. At tutorial
        // stage Progress04, treasure ID 1 and treasure set ID 1 are used. Other tutorial stages
        // get neither.
        var economyManager = DRDataManager.Instance.EconomyManager;
        bool isFinishedTutorial = DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial;

        // 宝箱情報取得
        GotTreasure = null;
        if (isFinishedTutorial)
        {
            if (!string.IsNullOrEmpty(apiResult.user_treasure))
            {
                var gotTreasureID = DRUtility.Data.GetIDFromCsv(apiResult.user_treasure);
                GotTreasure = economyManager.GetTreasureFromUserTreasureID(gotTreasureID);
            }
        }
        else
        {
            // チュートリアル中
            if( DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
            {
                long compensationTreasureID = 1;
                GotTreasure = DRDataManager.Instance.EconomyManager.GetTreasureFromUserTreasureID(compensationTreasureID);
            }
        }

        // 取得したセット情報(宝箱の獲得によるコンプリート報酬)
        GotTreasureSet = null;
        if (isFinishedTutorial)
        {
            if (!string.IsNullOrEmpty(apiResult.user_treasure))
            {
                var gotTreasureSetID = DRUtility.Data.GetIDFromCsv(apiResult.user_treasure_group);
                GotTreasureSet = economyManager.GetTreasureSetFromUserTreasureSetID(gotTreasureSetID);
            }
        }
        else
        {
            if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
            {
                long compensationTreasureSetID = 1;
                GotTreasureSet = DRDataManager.Instance.EconomyManager.GetTreasureSetFromUserTreasureSetID(compensationTreasureSetID);
            }
        }

        GotTreasureRewards.Clear();

        if (isFinishedTutorial)
        {
            // After the tutorial, the gold reward is listed only when no treasure was found.
            if (GotTreasure == null && gainGoldReward != null)
            {
                GotTreasureRewards.Add(gainGoldReward);
            }
        }
        else
        {
            // Every tutorial stage except Progress04 shows item 5 in the amount set by
            // TutorialGoldReward.
            if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress != ETutorialProgress.Progress04)
            {
                GotTreasureRewards.Add(new DRRewardItem(new DRDataItem(5), TutorialGoldReward));
            }
        }
    }

    private void SetPresentInfo(PutQuestResult apiResult)
    {
        GotPresents.Clear();
    }

    /// <summary>
    /// Marks a drop as new when its master ID is in the not-owned list, then removes that ID from
    /// the caller's list. Example: two drops of the same unit listed as not owned appear once as
    /// New and then once as Collected.
    /// </summary>
    private void SetDropInfo(PutQuestResult apiResult, List<long> notHaveUnitIDs, List<long> notHaveEquipmentIDs)
    {
        DropInfos.Clear();
        if (apiResult == null || apiResult.drop_info == null)
        {
            return;
        }

        // The unit and equipment ID arrays are read outside the try block with no null check, so a
        // null array throws out of this method.
        foreach (var dropUserUnitID in apiResult.drop_info.drop_user_unit_ids)
        {
            var playerUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(dropUserUnitID, true);
            if (playerUnit != null)
            {
                bool isNew = false;
                if (notHaveUnitIDs.Contains(playerUnit.PlayerUnitBase.ID))
                {
                    isNew = true;

                    notHaveUnitIDs.Remove(playerUnit.PlayerUnitBase.ID);
                }

                DropInfos.Add(new DropInfo(isNew, EDropType.Unit, playerUnit.PlayerUnitBase, null, null));
            }
        }

        foreach (var dropUserEquipmentIDs in apiResult.drop_info.drop_user_equipment_ids)
        {
            var userEquipment = DRDataManager.Instance.EquipmentManager.GetUserEquipment(dropUserEquipmentIDs, false);
            if (userEquipment != null)
            {
                bool isNew = false;
                if (notHaveEquipmentIDs.Contains(userEquipment.MasterEquipMent.ID))
                {
                    isNew = true;

                    notHaveEquipmentIDs.Remove(userEquipment.MasterEquipMent.ID);
                }
                DropInfos.Add(new DropInfo(isNew, EDropType.Equipment, null, userEquipment.MasterEquipMent, null));
            }
        }

        // The try only covers item drops. A parse failure stops the loop silently, and items
        // already added stay in DropInfos.
        try
        {
            foreach (var dropItem in apiResult.drop_info.drop_items)
            {
                // An empty entry returns from the method, so every item after it is skipped. An
                // entry with fewer than three fields skips only itself.
                if (string.IsNullOrEmpty(dropItem))
                {
                    return;
                }

                // Each entry reads as reward type, ID and amount. Example: "1,200,3" gives type 1,
                // ID 200 and amount 3.
                string[] dropItemData = dropItem.Split(',');
                if (dropItemData.Length < 3)
                {
                    continue;
                }

                DRData.ERewardType eRewardType = (DRData.ERewardType)int.Parse(dropItemData[0]);
                long id = long.Parse(dropItemData[1]);
                int amount = int.Parse(dropItemData[2]);

                DRReward item = DRDataManager.Instance.EconomyManager.GenerateReward(eRewardType, id, amount);
                // Item drops are never marked new.
                DropInfos.Add(new DropInfo(false, EDropType.Item, null, null, item));
            }
        }
        catch
        { }
    }

    /// <summary>
    /// パラメーターを文字列に整形した値を返す
    /// </summary>
    /// <returns></returns>
    public string ParametersToString()
    {
        // Both user snapshots and SetBeforeData must exist, because their fields and
        // ClearedSpecialClearList are read directly. The quest is looked up again to print its
        // current name next to the stored one.
        StringBuilder text = new StringBuilder();
        string userInfoStr = "User[Lv:{0},Exp:{1},Stamina:{2},Gold:{3},MagicStoneAmount:{4},MagicCoinAmount:{5},TicketCount:{6},SpecialQuestPoint:{7},UnitCount:{8},EquipmentCount:{9},MaxSortieCount:{10},Best:{11}]";
        text.AppendLine("Users");
        text.AppendLine(string.Format(userInfoStr,
            BeforeUserInfo.Lv,
            BeforeUserInfo.Exp,
            BeforeUserInfo.Stamina,
            BeforeUserInfo.Gold,
            BeforeUserInfo.MagicStoneAmount,
            BeforeUserInfo.MagicCoinAmount,
            BeforeUserInfo.TicketCount,
            BeforeUserInfo.SpecialQuestPoint,
            BeforeUserInfo.UnitCount,
            BeforeUserInfo.EquipmentCount,
            BeforeUserInfo.MaxSortieNumber,
            (BeforeUserInfo.BestRecord != null) ? BeforeUserInfo.BestRecord.Value.Ticks.ToString() : "null"));
        text.AppendLine("Slot=[" + SupportSlotListToString(BeforeUserInfo.SupportSlotInfoList) + "]");

        text.AppendLine(string.Format(userInfoStr,
            AfterUserInfo.Lv,
            AfterUserInfo.Exp,
            AfterUserInfo.Stamina,
            AfterUserInfo.Gold,
            AfterUserInfo.MagicStoneAmount,
            AfterUserInfo.MagicCoinAmount,
            AfterUserInfo.TicketCount,
            AfterUserInfo.SpecialQuestPoint,
            AfterUserInfo.UnitCount,
            AfterUserInfo.EquipmentCount,
            AfterUserInfo.MaxSortieNumber,
            (AfterUserInfo.BestRecord != null) ? AfterUserInfo.BestRecord.Value.Ticks.ToString() : "null"));
        text.AppendLine("Slot=[" + SupportSlotListToString(AfterUserInfo.SupportSlotInfoList) + "]");

        text.AppendLine(string.Format("Cleared = [{0}=>{1}, {2}]", _BeforeClearCount, _AfterClearCount, Cleared));
        text.AppendLine(string.Format("QuestName [{0}=>{1}]", BeforeQuestName, DRDataManager.Instance.QuestManager.GetQuest(QuestID).Name));
        text.AppendLine(string.Format("SpecialClearStatus [{0}=>{1}]", _BeforeSpecialClearStatus, _AfterSpecialClearStatus));

        text.AppendLine(string.Format("ClearedQuest {0}", ClearQuest.ID));
        text.AppendLine(string.Format("ClearedQuestGroup {0}", ClearQuestGroup.ID));
        text.AppendLine(string.Format("OpenedQuestGroups ({0})", OpenedQuestGroups.Count));
        foreach (DRDataQuestGroup group in OpenedQuestGroups)
        {
            text.AppendLine(string.Format("OpenedQuestGroup {0}", group.ID));
        }
        text.AppendLine(string.Format("DropGold({0})", DropGold));
        text.AppendLine(string.Format("DropUnits And Equipments({0})", DropInfos.Count));
        if (DropInfos.Count > 0)
        {
            foreach (var dropInfo in DropInfos)
            {
                // A drop that is not new is printed as Collected.
                string isNew = dropInfo.IsNew ? "New" : "Collected";
                switch (dropInfo.Type)
                {
                    case EDropType.Unit:
                        text.AppendLine(string.Format("[{0},{1},{2}]", isNew, dropInfo.Type, dropInfo.Unit.Name));
                        break;
                    case EDropType.Equipment:
                        text.AppendLine(string.Format("[{0},{1},{2}]", isNew, dropInfo.Type, dropInfo.Equipment.EquipmentName));
                        break;
                    case EDropType.Item:
                        text.AppendLine(string.Format("[{0},{1},{2}]", isNew, dropInfo.Type, dropInfo.Item.Name));
                        break;
                }
            }
        }
        text.AppendLine(string.Format("LevelUpRewards({0})", LevelUpRewards.Count));
        if (LevelUpRewards.Count > 0)
        {
            foreach (var levelUpReward in LevelUpRewards)
            {
                text.AppendLine(string.Format("[Lv:{0},Rewards:{1}]", levelUpReward.Lv, RewardToString(levelUpReward.Rewards)));
            }
        }

        text.AppendLine(string.Format("ClearCountRewards({0})", ClearCountRewards.Count));
        if (ClearCountRewards.Count > 0)
        {
            text.AppendLine(RewardToString(ClearCountRewards));
        }

        text.AppendLine(string.Format("QuestAllClearRewards({0})", QuestAllClearRewards.Count));
        if (QuestAllClearRewards.Count > 0)
        {
            text.AppendLine(RewardToString(QuestAllClearRewards));
        }

        text.AppendLine(string.Format("ClearSpecialConditions({0})", ClearedSpecialClearList.Count));
        if (ClearedSpecialClearList.Count > 0)
        {
            foreach (var sp in ClearedSpecialClearList)
            {
                text.AppendLine(string.Format("[Condition:{0},RewardCount:{1}]", sp.Condition.ID, sp.RewardSet.RewardList.Count));
            }
        }

        text.AppendLine(string.Format("SpecialPointRewards({0})", SpecialPointRewards.Count));
        if (SpecialPointRewards.Count > 0)
        {
            foreach (var specialPointReward in SpecialPointRewards)
            {
                text.AppendLine(string.Format("[Point:{0},Rewards:{1}]", specialPointReward.Point, RewardToString(specialPointReward.Rewards)));
            }
        }

        // GotTreasure and GotTreasureSet may be null, for example after the tutorial when the
        // response has no treasure, so each is printed only when present.
        if (GotTreasure != null)
        {
            text.AppendLine(string.Format("GotTreasure [{0},{1}]", GotTreasure.UserTreasureID, GotTreasure.Name));
        }
        else
        {
            text.AppendLine("GotTreasure is Null.");
        }

        if (GotTreasureSet != null)
        {
            text.AppendLine(string.Format("GotTreasureSet [{0},{1}]", GotTreasureSet.Name, RewardToString(GotTreasureSet.RewardSet.RewardList)));
        }
        else
        {
            text.AppendLine("GotTreasureSet is Null.");
        }

        if (GotTreasureRewards != null && GotTreasureRewards.Count > 0)
        {
            text.AppendLine(string.Format("GotTreasureRewards [{0}]", RewardToString(GotTreasureRewards)));
        }
        else
        {
            text.AppendLine("GotTreasureRewards is Null or Empty.");
        }

        if (GotPresents != null && GotPresents.Count > 0)
        {
            var rewards = new List<DRReward>(GotPresents.Count);
            foreach (DRDataPresent present in GotPresents)
            {
                rewards.Add(present.Reward);
            }
            text.AppendLine(string.Format("GotPresents [{0}]", RewardToString(rewards)));
        }
        else
        {
            text.AppendLine("GotPresents is Null or Empty.");
        }

        text.AppendLine(string.Format("Got serial code count = {0}", ReceiveSerialCode));
        text.AppendLine(string.Format("Got yell count = {0}", DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle));

        return text.ToString();
    }

    /// <summary>
    /// Each slot prints its release level, followed by an exclamation mark when released, separated
    /// by commas. Example: level 5 released and level 10 locked gives "5!, 10". A null list gives
    /// an empty string.
    /// </summary>
    private string SupportSlotListToString(List<SupportSlotInfo> slots)
    {
        if (slots == null)
        {
            return string.Empty;
        }

        StringBuilder text = new StringBuilder();

        bool isFirst = true;
        foreach (var slot in slots)
        {
            if (!isFirst)
            {
                text.Append(", ");
            }

            text.Append(slot.ReleaseLevel);
            if (slot.IsReleased)
            {
                text.Append("!");
            }

            isFirst = false;
        }

        return text.ToString();
    }

    /// <summary>
    /// A null reward gives an empty string, otherwise "[name * amount]".
    /// </summary>
    private string RewardToString(DRReward reward)
    {
        if (reward == null)
        {
            return string.Empty;
        }

        return string.Format("[{0} * {1}]", reward.Name, reward.Amount);
    }

    /// <summary>
    /// Joins the reward texts with a comma and no space. A null list gives an empty string.
    /// </summary>
    private string RewardToString(List<DRReward> rewards)
    {
        StringBuilder text = new StringBuilder();
        if (rewards != null)
        {
            for (int i = 0; i < rewards.Count; ++i)
            {
                text.Append(RewardToString(rewards[i]));
                if (i < rewards.Count - 1)
                {
                    text.Append(",");
                }
            }
        }

        return text.ToString();
    }

    /// <summary>
    /// Copies player, economy, unit and quest values at the moment of construction. The values do
    /// not change after that, so one instance taken before and one taken after the result can be
    /// compared.
    /// </summary>
    public class User
    {
        public User(long questID)
        {
            var userManager = DRDataManager.Instance.UserManager;
            var unitManager = DRDataManager.Instance.UnitManager;
            var economyManager = DRDataManager.Instance.EconomyManager;
            var questManager = DRDataManager.Instance.QuestManager;
            var equipmentManager = DRDataManager.Instance.EquipmentManager;

            var quest = questManager.GetQuest(questID);

            Lv = userManager.Player.Level;
            Exp = userManager.Player.Experience;
            Stamina = userManager.Player.Stamina;
            Gold = economyManager.Gold;
            MagicStoneAmount = economyManager.MagicStones;
            MagicCoinAmount = economyManager.MagicCoins;
            TicketCount = economyManager.TicketOwnedDict.Count;
            UnitCount = unitManager.PlayerUnitOwnedDict.Count;
            EquipmentCount = equipmentManager.GetEquipedUnitCount(EEquipmentState.OFF);
            MaxSortieNumber = unitManager.PartySortieCountMyMax;
            BestRecord = quest.BestRecord;

            SupportSlotInfoList = new List<SupportSlotInfo>();

            // Flattens the nested support-slot collections into one list in iteration order.
            var slots = unitManager.PlayerMainParty.SupportSlots;
            foreach (var rarity in slots)
            {
                // ランダムクエストのレアリティ選択に変更したので、
                // 全てのサポートスロットを取得しているが、それで問題無い。
                foreach (var slot in rarity)
                {
                    var slotInfo = new SupportSlotInfo();

                    slotInfo.IsReleased = slot.IsReleased;
                    slotInfo.ReleaseLevel = slot.ReleaseLevel;

                    SupportSlotInfoList.Add(slotInfo);
                }
            }

            // Uses the special points of the quest's group, or 0 when the group has none.
            long questGroupId = questManager.GetQuest(questID).QuestGroup.ID;
            var specialQuestGroupPoint = questManager.GetQuestGroupSpecialPoints(questGroupId);
            if (specialQuestGroupPoint != null)
            {
                SpecialQuestPoint = specialQuestGroupPoint.Points;
            }
            else
            {
                SpecialQuestPoint = 0;
            }
        }
        public int Lv
        {
            get;
            private set;
        }

        public int Exp
        {
            get;
            private set;
        }

        public int Stamina
        {
            get;
            private set;
        }

        public int Gold
        {
            get;
            private set;
        }

        public int MagicStoneAmount
        {
            get;
            private set;
        }

        public int MagicCoinAmount
        {
            get;
            private set;
        }

        public int TicketCount
        {
            get;
            private set;
        }

        public int SpecialQuestPoint
        {
            get;
            private set;
        }

        public int UnitCount
        {
            get;
            private set;
        }

        public int EquipmentCount
        {
            get;
            private set;
        }

        public int SupportSlotCount
        {
            get;
            private set;
        }

        public int MaxSortieNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// ParametersToString prints this as ticks, or as "null" when there is no best record.
        /// </summary>
        public TimeSpan? BestRecord
        {
            get;
            private set;
        }

        public List<SupportSlotInfo> SupportSlotInfoList
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// A null reward list becomes an empty list, so callers can iterate Rewards without a check.
    /// </summary>
    public class LevelUpReward
    {
        public LevelUpReward(int rank, List<DRReward> rewards)
        {
            Lv = rank;
            Rewards = (rewards != null) ? rewards : new List<DRReward>();
        }
        public int Lv
        {
            get;
            private set;
        }

        public List<DRReward> Rewards
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Same null-to-empty rule as LevelUpReward. Point holds the threshold that was reached, or the
    /// next target for the last entry.
    /// </summary>
    public class SpecialPointReward
    {
        public SpecialPointReward(int point, List<DRReward> rewards)
        {
            Point = point;
            Rewards = (rewards != null) ? rewards : new List<DRReward>();
        }

        public int Point
        {
            get;
            private set;
        }

        public List<DRReward> Rewards
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Only the field that matches Type is filled. The other two stay null, and ParametersToString
    /// reads just the field for that Type.
    /// </summary>
    public struct DropInfo
    {
        public bool IsNew;

        public EDropType Type;

        public DRDataPlayerUnitBase Unit;

        public DRDataEquipment Equipment;

        public DRReward Item;

        public DropInfo(bool isNew, EDropType type, DRDataPlayerUnitBase unit, DRDataEquipment equipment, DRReward item)
        {
            IsNew = isNew;
            Type = type;
            Unit = unit;
            Equipment = equipment;
            Item = item;
        }
    }

    public enum EDropType
    {
        Unit,
        Equipment,
        Item,
    }

    /// <summary>
    /// A struct, so each entry is a copy taken when User is constructed.
    /// </summary>
    public struct SupportSlotInfo
    {
        public bool IsReleased;
        public int ReleaseLevel;
    }
}
