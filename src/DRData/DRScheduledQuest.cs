/*
 * Builds one day's list of time windows in which a quest group is available to the current player.
 * SetTargetDateSchedule filters the group's time-condition groups by user group, weekday, month,
 * date range and clock range. Each group that passes becomes a start and end time within the day,
 * and the results are sorted. Overlapping windows of the same user group are then merged into
 * ScheduleList. The constructor runs this for the current server time, and calling it again
 * replaces the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// 日ごとのクエストスケジュールを管理するクラス.
	/// </summary>
	public class DRScheduledQuest
	{
		public class Schedule
		{
			public TimeSpan Start;          // 日付内での開始時刻.
			public TimeSpan End;            // 日付内での終了時刻.
			/// <summary>
			/// This is null for windows that are open to every user.
			/// </summary>
			public int? UserGroup;          // 専用ユーザーグループ.

			public Schedule(int? userGroup, TimeSpan start, TimeSpan end)
			{
				this.Start = start;
				this.End = end;
				this.UserGroup = userGroup;
			}

			public String ParametersToString()
			{
				return string.Format("QuestGroupId=[{0}],Start=[{1}],End=[{2}]", UserGroup, Start, End);
			}
		}

		public static readonly TimeSpan DefaultStartTime = new TimeSpan(0, 0, 0);      // デフォルトの開始時間.
		public static readonly TimeSpan DefaultEndTime = new TimeSpan(23, 59, 59);     // デフォルトの終了時間.

		public long                 QuestGroupId { get; private set; }  // クエストグループのID.
		public List<Schedule>       ScheduleList { get; private set; }  // 日付内での出現時刻の一覧.


		/// <summary>
		/// コンストラクタ.<br/>
		/// 現在時刻の日付内でのスケジュールデータを作成する.
		/// </summary>
		/// <param name="quest_groups_id">クエストグループID.</param>
		public DRScheduledQuest(long quest_groups_id)
		{
			this.QuestGroupId = quest_groups_id;
			this.ScheduleList = new List<Schedule>();
			this.SetTargetDateSchedule(DRServerTime.Time);
		}

		/// <summary>
		/// 対象日付のスケジュールを生成する.
		/// </summary>
		/// <param name="targetTime">生成したい日付.</param>
		public void SetTargetDateSchedule(DateTime targetTime)
		{
			this.ScheduleList.Clear();

			DRDataQuestManager manager = DRDataManager.Instance.QuestManager;
			DRDataUserManager userManager = DRDataManager.Instance.UserManager;

			// Each missing link in this chain leaves ScheduleList empty.
			if (manager == null || userManager == null)
				return;

			DRDataQuestGroup group = manager.GetQuestGroup(this.QuestGroupId);

			if (group == null)
				return;

			DRDataTimeConditionGroupSet timeConditionGroupSet = group.TimeConditionGroupSet;

			if (timeConditionGroupSet == null)
				return;

			List<DRDataTimeConditionGroup> timeConditionGroupList = timeConditionGroupSet.TimeConditionGroupList;

			if (timeConditionGroupList == null)
				return;

			List<Schedule> timeList = new List<Schedule>();

			// The player's SecretType is matched against the UserGroup of each condition group.
			int currentUserGroup = userManager.Player.SecretType;

			foreach (DRDataTimeConditionGroup timeConditionGroup in timeConditionGroupList)
			{
				// 専用ユーザーセット設定（UserGroup一致） or 通常ユーザー（UserGroup=null）の場合のみ.
				if (timeConditionGroup.UserGroup == null
					|| timeConditionGroup.UserGroup == currentUserGroup)
				{
					// 指定の曜日に該当しない場合.
					if (timeConditionGroup.DayOfWeek != null
						&& !timeConditionGroup.DayOfWeek.IsConditionMet(targetTime))
						continue;

					// 指定の月に該当しない場合.
					if (timeConditionGroup.MonthOfYear != null
						&& !timeConditionGroup.MonthOfYear.IsConditionMet(targetTime))
						continue;

					// A date range excludes the day when it starts on a later date or ends before
					// targetTime. Because the end is compared with the full time, a range that
					// ends earlier on the same day also drops out.
					DRDataTimeConditionDateRange dateRange = timeConditionGroup.DateRange;

					// 指定の期間に該当しない場合.
					if (dateRange != null
						&& (dateRange.StartDate.Date > targetTime.Date || targetTime > dateRange.EndDate))
						continue;

					DRDataTimeConditionClockRange clockRange = timeConditionGroup.ClockRange;

					// A clock range whose end is already past targetTime's time of day drops the
					// group; for example, at 15:30 a range ending at 15:00 is skipped.
					if (timeConditionGroup.ClockRange != null
						&& new TimeSpan(targetTime.Hour, targetTime.Minute, targetTime.Second) > clockRange.EndTime)
						continue;

					// Each window starts as the whole day and is then narrowed. On a date range's
					// first day the start takes that range's time, on its last day the end does,
					// and then a clock range clips both ends. Example: a range starting at 10:00
					// today with a clock range of 12:00 to 18:00 gives 12:00 to 18:00.
					TimeSpan start = DefaultStartTime;
					TimeSpan end = DefaultEndTime;

					if (dateRange != null)
					{
						if (dateRange.StartDate.Date == targetTime.Date)
							start = new TimeSpan(dateRange.StartDate.Hour, dateRange.StartDate.Minute, dateRange.StartDate.Second);

						if (dateRange.EndDate.Date == targetTime.Date)
							end = new TimeSpan(dateRange.EndDate.Hour, dateRange.EndDate.Minute, dateRange.EndDate.Second);
					}

					if (clockRange != null && start < clockRange.StartTime)
						start = clockRange.StartTime;

					if (clockRange != null && end > clockRange.EndTime)
						end = clockRange.EndTime;

					timeList.Add(new Schedule(timeConditionGroup.UserGroup, start, end));
				}
			}

			if (timeList.Count == 0)
				return;

			// 開始時間でソート.
			timeList.Sort((a, b) =>
				{
					// Windows of the same user group are ordered by start, and across groups the
					// windows with a null user group sort first.
					if (a.UserGroup == b.UserGroup)
					{
						if (a.Start < b.Start)
							return -1;
						else if (a.Start > b.Start)
							return 1;

						return 0;
					}
					else
					{
						if (a.UserGroup == null)
							return -1;
							
						if (b.UserGroup == null)
							return 1;
						
						return (a.Start < b.Start) ? -1 : 1;
					}
				});

			// 一日中実施の有無で処理が異なる.
			Schedule premise = new Schedule(timeList[0].UserGroup, timeList[0].Start, timeList[0].End);
			for (int i = 0; i < timeList.Count; ++i)
			{
				// 一日中実施する場合は、他の時間は参考にしない.
				if (timeList[i].End - timeList[i].Start >= new TimeSpan(23, 59, 59))
				{
					this.ScheduleList.Clear();

					premise = timeList[i];
					break;
				}

				// 専用ユーザーIDが異なる or 重複しない場合は、リストに登録.
				if (premise.UserGroup == timeList[i].UserGroup && premise.End >= timeList[i].Start)
				{
					if (premise.End < timeList[i].End)
						premise.End = timeList[i].End;
				}
				else
				{
					this.ScheduleList.Add(premise);
					premise = new Schedule(timeList[i].UserGroup, timeList[i].Start, timeList[i].End);
				}
			}

			this.ScheduleList.Add(premise);

			// 開始時間でソート.
			timeList.Sort((a, b) =>
				{
					if (a.Start < b.Start)
						return -1;
					else if (a.Start > b.Start)
						return 1;

					return 0;
				});
		}

		/// <summary>
		/// パラメータを文字化して返す(リストは改行で区切る).
		/// </summary>
		public string ParametersToString()
		{
			// Each schedule follows the summary on its own line.
			string resultStr = string.Format("QuestGroupId=[{0}],ScheduleCount=[{1}]"
				, this.QuestGroupId, this.ScheduleList.Count);
			foreach (Schedule schedule in this.ScheduleList)
			{
				resultStr += "\n" + schedule.ParametersToString();
			}

			return resultStr;
		}
	}
}
