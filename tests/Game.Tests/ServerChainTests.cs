using System;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;

public class ServerChainTests
{
	/// <summary>
	/// J6 and J7 against the server stand-in: the title chain (login, settings, user information, user,
	/// master versions, tips), the master download, the database load and the DRData initialization
	/// leave the user, its units (with their masters and equipment linked) and the quests in the managers.
	/// </summary>
	[Fact]
	public void LoginChainAndMasterDownloadFillTheDatabaseAndTheManagers()
	{
		GameHarness.LogIn();

		GameServer.User user = GameHarness.Server.State.Users.First(u => u.Uuid == GameHarness.UserId);
		DRDataManager data = DRDataManager.Instance;
		Assert.Equal(user.Id, data.UserManager.Player.ID);
		// The name as the server holds it now (stored percent-escaped; another test may have renamed the player).
		Assert.Equal(Uri.UnescapeDataString((string)user.Row["name"]), data.UserManager.Player.Name);
		Assert.Equal((long)user["user_units"].Rows.Count, DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM user_units WHERE user_id = " + user.Id));
		// The user information call stored what the client's User-Agent carries.
		Assert.EndsWith(SysGame.Config.VERSION + " (Android; " + SystemInfo.operatingSystem + "; " + SystemInfo.deviceModel + "; " + user.Row["device_id"] + ")", UserAgent.GetUserAgent());
		Assert.Equal(SysGame.Config.VERSION, user.Row["app_version"]);

		// The first unit (master 1001: attack 120) carries the Iron sword (attack 20, which equipment counts ten times).
		long unitId = Convert.ToInt64(user["user_units"].Rows[0]["id"]);
		DRDataPlayerUnitInstance unit = data.UnitManager.GetPlayerUnitOwned(unitId);
		Assert.Equal(1, unit.Level);
		Assert.Equal(320, unit.Attack);

		DRDataQuest quest = data.QuestManager.GetQuest(2);
		Assert.Equal("Cave", quest.Name);
		Assert.Equal(8, quest.StaminaRequired);
		Assert.Same(data.QuestManager.GetQuest(1), quest.PreviousQuest);
		Assert.NotEmpty(DRDatabaseManager.Instance.ExecuteScalar("SELECT value FROM settings WHERE key = 'secret_question'").ToString());
	}
}
