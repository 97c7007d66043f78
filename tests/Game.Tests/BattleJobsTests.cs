using System.Linq;
using DRData;
using UnityEngine;
using Xunit;

/// <summary>
/// The battle's own logic (J19): the quest's waves and enemies as the battle scene reads and builds them after
/// the sortie, a unit model's face, and its pooled effects.
/// </summary>
public class BattleJobsTests
{
	/// <summary>
	/// J19: after DRPutQuestPrepareNetworkCtrl's sortie of quest 2, the route's waves (DRPhaseManager.UseWaveRouteData)
	/// and each wave's formation (what DREnemyManager.InitializeWave instantiates) follow the server's data.
	/// </summary>
	[Fact]
	public void SortieBuildsTheQuestsWavesAndEnemiesFromItsData()
	{
		GameHarness.LogIn();
		GameHarness.FinishTutorial();
		GameServer.GameState s = GameHarness.Server.State;
		GameServer.User user = s.Users.First(u => u.Id == DRDataManager.Instance.UserManager.Player.ID);
		user.Set("stamina", 99L);
		// The helper as the helper select screen hands it on.
		GameServer.User helper = s.Users.FirstOrDefault(u => u.Uuid == "helper") ?? s.CreateUser("helper", "Helper");
		string leader = s.LeaderUnit(helper);
		DRNetworkUtility.User.ReplaceOtherPlayerData(helper.Csv, leader, s.LeaderEquipment(helper));
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = DRDataManager.Instance.UserManager.GetPlayer(helper.Id);
		DRDataPlayerUnitInstance helperUnit = DRDataManager.Instance.UnitManager.GetOtherPlayerUnit(DRUtility.Data.GetIDFromCsv(leader));
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = helperUnit;
		bool done = false;
		DRNetworkEventQuestResume e = new DRNetworkEventQuestResume();
		e.OnSuccess = () => done = true;
		DRPutQuestPrepareNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutQuestPrepare, false, false) as DRPutQuestPrepareNetworkCtrl;
		ctrl.Init(e, helper.Id, helperUnit.ID, helperUnit.UnitBase.ID, 2, user.Get("current_user_party_id"), false, 0);
		Assert.True(GameHarness.RunUntil(() => done, 600), "prepare did not succeed" + GameHarness.Log());

		DRDataQuestChain current = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
		Assert.Equal(2, current.Quest.ID);
		DRDataWave[] waves = current.Route.WaveList.ToArray();
		Assert.Equal(new[] { EWaveType.Legion, EWaveType.Elite }, waves.Select(w => w.Type));
		Assert.Equal(90, waves.Sum(w => w.Experience));

		DREnemyBattleInfo[] first = waves[0].Formation.EnemyPositionBattleInfoArray;
		Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, first.Length).Where(i => first[i] != null));
		Assert.All(first.Where(x => x != null), x => Assert.False(x.IsBoss));
		DREnemyBattleInfo boss = waves[1].Formation.EnemyPositionBattleInfoArray.Single(x => x != null);
		Assert.True(boss.IsBoss);
		Assert.Equal(2, boss.EnemyUnit.ID);
		Assert.Equal(3, boss.Level);
		// The server's drop grid marks the boss as dropping a unit.
		Assert.NotEqual(DREnemyBattleInfo.EDropUnitType.None, boss.DropUnitType);
		Assert.Empty(waves[1].Formation.SupportBattleInfoList);

		// The battle scene builds the waves (DREnemyManager.InitializeWave): the first holds its two enemies, each with
		// the abilities of its first HP division.
		GameObject battle = new GameObject("BattleCtrls");
		typeof(DRPhaseManager).GetProperty("Inst").SetValue(null, battle.AddComponent<DRPhaseManager>());
		DRPhaseManager.Inst.NowTournament = -1;
		GameHarness.ScreenObject<DRBattleUtility>();
		DREnemyManager enemies = GameHarness.ScreenObject<DREnemyManager>();
		enemies.RefPrefLesserEnemysObj.AddComponent<DRCustomCharacterLoader>();
		enemies.RefPrefLesserEnemysObj.AddComponent<DRLesserEnemyCtrl>();
		System.Collections.IEnumerator build = (System.Collections.IEnumerator)typeof(DREnemyManager).GetMethod("InitializeWave", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(enemies, null);
		// Up to where the waves are built; then it waits for the enemies' models.
		while (!enemies.IsCreatedWave && build.MoveNext()) {
		}
		Assert.Equal(2, enemies.WaveInfo.AppearedLesserInfos.Count);
		Assert.All(enemies.WaveInfo.AppearedLesserInfos, e => Assert.NotEmpty(e.Ctrl.UseAbilityList));
		UnityEngine.Object.Destroy(enemies.gameObject);
		UnityEngine.Object.Destroy(DRBattleUtility.Inst.gameObject);
		UnityEngine.Object.Destroy(battle);
		typeof(DRPhaseManager).GetProperty("Inst").SetValue(null, null);
	}

	/// <summary>
	/// J19: a unit model's face (DRCustomCharacter.AddFacialAnimationComponentWithClips, with the Facial/FacialAnimation
	/// clips) played as a battle unit plays it (DRFacialAnimationCtrl) moves the face texture to each step's area in turn.
	/// </summary>
	[Fact]
	public void FacialClipStepsMoveTheFaceOffset()
	{
		GameHarness.Start();
		DRFacialAnimationClip blink = ScriptableObject.CreateInstance<DRFacialAnimationClip>();
		blink.name = "Blink";
		blink.isLoop = true;
		blink.faceAnimArray = new[] { new DRFacialAnimationClip.FacialAnimationSplit(), new DRFacialAnimationClip.FacialAnimationSplit() };
		blink.faceAnimArray[0].time = blink.faceAnimArray[1].time = 0.1f;
		blink.faceAnimArray[1].id.x = 64;
		blink.faceAnimArray[1].id.y = 128;
		Resources.Register("Facial/FacialAnimation00", blink);
		GameObject face = new GameObject("Face");
		Material faceMaterial = new Material(Shader.Find("Unlit/Texture")) { name = "face" };
		faceMaterial.mainTexture = new Texture2D(256, 256);
		face.AddComponent<SkinnedMeshRenderer>().material = faceMaterial;
		typeof(DRCustomCharacter).GetMethod("AddFacialAnimationComponentWithClips", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(new DRCustomCharacter(), new object[] { face.transform, faceMaterial });
		DRFacialAnimationCtrl ctrl = new DRFacialAnimationCtrl();
		ctrl.Init(face.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.PlayerUnit);
		ctrl.PlayAnim(DRConstant.FacialAnimType.Default);

		Material shown = face.GetComponent<Renderer>().material;
		Assert.Equal(new Vector2(0f, 0f), shown.mainTextureOffset);
		Assert.True(GameHarness.RunUntil(() => shown.mainTextureOffset != Vector2.zero, 600), "the face kept its first step");
		Assert.Equal(new Vector2(0.25f, -0.5f), shown.mainTextureOffset);
		Assert.True(GameHarness.RunUntil(() => shown.mainTextureOffset == Vector2.zero, 600), "the looping clip did not come back to its first step");
		UnityEngine.Object.Destroy(face);
	}

	/// <summary>
	/// J19: an effect that the pool helpers spawn under the caller's parent, as the screens spawn their pooled
	/// objects, goes back to its pool when its life time is over.
	/// </summary>
	[Fact]
	public void PooledEffectSpawnedUnderAParentReturnsToItsPool()
	{
		GameHarness.Start();
		PathologicalGames.SpawnPool pool = new GameObject("EffectPool").AddComponent<PathologicalGames.SpawnPool>();
		new GameObject("PoolSystemRoot").AddComponent<DRPoolSystemManager>().RefUIDataPoolTransform = pool.transform;
		GameObject prefab = new GameObject("Effect");
		prefab.SetActive(false);
		prefab.AddComponent<DRPooledEffect>();
		GameObject parent = new GameObject("EffectParent");
		Transform effect = DRPoolSystemUtility.SpawnObject("EffectPool", prefab.transform, parent.transform);
		Assert.Same(parent.transform, effect.parent);
		effect.GetComponent<DRPooledEffect>().LifeTime = 0f;
		Assert.True(GameHarness.RunUntil(() => !effect.gameObject.activeSelf, 10), "the effect was not despawned");
		Assert.Same(pool.transform, effect.parent);
		foreach (GameObject made in new[] { pool.gameObject, GameObject.Find("PoolSystemRoot"), prefab, parent }) {
			UnityEngine.Object.Destroy(made);
		}
	}
}
