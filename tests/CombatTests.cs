// Enemies, the mid-boss and the boss: the stage's waves, hitting and being hit, the mid-boss, the boss fight.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CombatTests
{
	// A veteran's run from the lobby, with the given HP and attack added to the Tarantula; the dice start the same each time.
	static Game Run(int hpAdd = 0, int attAdd = 0)
	{
		UnityEngine.Random.seed = 8;
		Game game = new Game();
		GameServer.Character c = game.Veteran().Characters[0];
		c.HpAdd = hpAdd;
		c.AttAdd = attAdd;
		game.Login();
		return game.Do("click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5");
	}

	static Character Hero { get { return GameManager.m_Character; } }
	static IEnumerable<Transform> Pool(PathologicalGames.SpawnPool pool) { return Enumerable.Range(0, pool.Count).Select(i => pool[i]); }
	static IEnumerable<EnemyBase> Enemies { get { return Pool(GameManager.Instance.EnemyPool).Select(t => t.GetComponent<EnemyBase>()).Where(e => e != null); } }
	static object Get(object o, string field)
	{
		// Tries the object's own type first, then each base type. A field found on none ends in a
		// NullReferenceException once the walk passes object.
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) return f.GetValue(o);
		}
	}
	/// <summary>
	/// First throws when no ongoing mission has that type, so the test fails rather than reading
	/// zero.
	/// </summary>
	static int Mission(MissionType type) { return GameData.Instance.GetOnGoingMission().Cast<MissionData.OnGoingMission>().First(m => m.type == type).value; }

	// Waits (a second at a time, at most the given seconds) until the condition holds.
	static void Until(Game game, Func<bool> done, int seconds, Action each = null)
	{
		// The condition is checked before each wait, so one already met costs no time. each runs
		// after every wait, and the final assert fails the test once the seconds are used up.
		for (int i = 0; i < seconds && !done(); i++)
		{
			game.Do("wait 1");
			if (each != null) each();
		}
		Assert.True(done());
	}

	[Fact]
	public void TheStagesWavesComeOutAppearFightAndLeave()
	{
		// on a phone that writes 1,5 for 1.5 the tables read the same
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The culture is put back in finally, so a failing assert leaves no German culture behind
		// for the next test.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Waves();
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	static void Waves()
	{
		using (Game game = Run(5000))
		{
			HashSet<string> seen = new HashSet<string>();
			bool hiddenWhileWaiting = true, inTheLanes = true;
			game.Do("drag 0.5 0.3 0.5 0.9");
			// Stops short of the mid-boss, which the mid-boss tests meet between 60 and 63.
			Until(game, () => MapManager.Instance.Distance > 56f, 40, () =>
			{
				// Sampled once a second, so something spawned and despawned between two samples is
				// not seen.
				seen.UnionWith(Pool(GameManager.Instance.EnemyPool).Concat(Pool(GameManager.Instance.BulletPool)).Concat(Pool(GameManager.Instance.EtcPool)).Select(t => t.name));
				IEnumerable<EnemyBase> waiting = Enemies.Where(e => (EnemyState)Get(e, "m_state") == EnemyState.AppearWait);
				hiddenWhileWaiting &= waiting.All(e => !((GameObject)Get(e, "m_rendererObject")).activeSelf);
				// each waits at its place in the table: the lanes are 1.4 to either side
				inTheLanes &= waiting.All(e => Mathf.Abs(e.transform.position.x) <= 1.4f);
			});
			foreach (string kind in new[] { "SoldierShortRange", "SoldierShooter", "SoldierBoom", "Launcher", "Grenadier", "Hound" })
				Assert.Contains(kind, seen);
			// rifle bullets, rockets, grenades, the bomber's blast; some came from smoke
			foreach (string shot in new[] { "enemy_bullet", "rocket", "grenade", "fx_bomb_smoke", "fx_smoke" })
				Assert.Contains(shot, seen);
			Assert.True(hiddenWhileWaiting);
			Assert.True(inTheLanes);
			Assert.DoesNotContain(Enemies, e => e.transform.position.z < -1f);
		}
	}

	[Fact]
	public void HitsKnockEnemiesDownAndKillsScoreDropAndCountTheMission()
	{
		using (Game game = Run())
		{
			string screen = "";
			HashSet<string> seen = new HashSet<string>();
			// the player steps in on the soldiers, a little at a time
			for (int i = 0; i < 75 && Mission(MissionType.MonsterKill) < 2; i++)
			{
				game.Do("drag 0.5 0.5 0.5 0.505");
				screen += game.Screen;
				seen.UnionWith(Enemies.Select(e => Get(e, "m_state").ToString()));
				seen.UnionWith(Pool(GameManager.Instance.EtcPool).Concat(Pool(GameManager.Instance.ItemPool)).Select(t => t.name));
			}
			// the first two soldiers came at the character, its sword's animation events knocked them down and killed them
			Assert.Contains("(DamageNumber) \"100\"", screen);
			Assert.Superset(new HashSet<string> { "Rush", "Down", "Death", "fx_hit", "fx_mon_dead" }, seen);
			// what they dropped came out of the ItemPool
			Assert.True(GameManager.Instance.ItemPool.transform.childCount > 0);
			// Each soldier's kill scores 100.
			Assert.Equal(2 * 100, GameManager.Instance.Score);
			// The label is read only after a further second.
			game.Do("wait 1");
			Assert.Contains("m_scoreLabel (GameScoreLabel) \"200\"", game.Screen);
		}
	}

	[Fact]
	public void EnemyShotsHurtTheCharacterUnlessShieldedAndHp0IsDeathAndContinue()
	{
		using (Game game = Run())
		{
			int hp = Hero.HP;
			Until(game, () => Hero.HP < hp, 30);
			// Spawned on the character, the shield is in force within the next second. HP is taken
			// only after that and must not drop over five seconds.
			GameManager.Instance.ItemPool.Spawn("Shield", Hero.transform.position, Quaternion.identity);
			game.Do("wait 1");
			hp = Hero.HP;
			game.Do("wait 5");
			Assert.Equal(hp, Hero.HP);
			Until(game, () => Hero.CharState == CharacterState.Death, 200);
			// Death leaves HP at exactly 0 and the stage at Continue.
			Assert.Equal(0, Hero.HP);
			Assert.Equal(GameManager.GameStage.Continue, GameManager.Instance.gameStage);
		}
	}

	[Fact]
	public void TheMidBossComesAtItsDistanceFightsAndDiesIntoTheMission()
	{
		using (Game game = Run(20000, 200))
		{
			game.Do("drag 0.5 0.3 0.5 0.9");
			Until(game, () => GameManager.Instance.MidBossCount == 1, 40);
			// Single fails unless the pool holds exactly one Shooter.
			Shooter shooter = Enemies.OfType<Shooter>().Single();
			Assert.InRange(MapManager.Instance.Distance, 60f, 63f);
			HashSet<string> seen = new HashSet<string>();
			int hp = Hero.HP;
			Until(game, () => Mission(MissionType.MidBossKill) == 1, 100, () =>
			{
				// State and attack kind are joined by a space, so "Idle Fire" is the Idle state
				// during the Fire attack.
				seen.Add(Get(shooter, "m_state") + " " + Get(shooter, "m_attackKind"));
				seen.UnionWith(Pool(GameManager.Instance.BulletPool).Select(t => t.name));
			});
			// it came to its place and ran its fire, bomb-soldier and dash attacks
			Assert.Superset(new HashSet<string> { "Idle Fire", "Attack Fire", "Attack Boom", "boom_soldier", "Retreat Dash" }, seen);
			Assert.True(Hero.HP < hp);
			Assert.False(shooter.gameObject.activeSelf);
			Assert.Equal(1, Mission(MissionType.MidBossKill));
		}
	}

	[Fact]
	public void AStagesMidBossComesOnceARunAndAgainInTheNext()
	{
		using (Game game = Run(20000))
		{
			game.Do("drag 0.5 0.3 0.5 0.9");
			Until(game, () => GameManager.Instance.MidBossCount == 1, 40);
			// Three seconds on the count is still 1: the mid-boss does not come twice in one run.
			game.Do("wait 3");
			Assert.Equal(1, GameManager.Instance.MidBossCount);
			// given up, the next run meets it again at its distance
			Hero.SendMessage("SetDamage", 100000);
			Until(game, () => GameManager.Instance.gameStage == GameManager.GameStage.Continue, 10);
			game.Do("click GameContinuePopup.OnGiveUp", "wait 0.5", "click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5", "drag 0.5 0.3 0.5 0.9");
			Until(game, () => GameManager.Instance.MidBossCount == 1, 40);
			Assert.InRange(MapManager.Instance.Distance, 60f, 63f);
		}
	}

	[Fact]
	public void AfterTheWarningTheBossFightsSummonsAndItsDeathIsTheVictory()
	{
		using (Game game = Run(20000, 400))
		{
			game.Do("drag 0.5 0.3 0.5 0.9");
			Until(game, () => MapManager.Instance.Distance > 297f, 200);
			Assert.NotEmpty(Enemies);
			while (!GameManager.Instance.BossWarnning) game.Do("wait 0.1");
			// the field's enemies blew up and went
			Assert.Empty(Pool(GameManager.Instance.EnemyPool));
			Assert.Contains("fx_mon_dead", Pool(GameManager.Instance.EtcPool).Select(t => t.name));
			Until(game, () => GameManager.Instance.Boss, 5);
			// Once the boss is in, the map pool holds a single piece, the boss ground.
			Assert.Equal("bossground_sky", Pool(MapManager.Instance.Pool).Single().name);
			IronSteel boss = (IronSteel)GameManager.m_Boss;
			UISprite bar = GameObject.Find("m_bossHPBar").GetComponent<UISprite>();
			Assert.Equal(1f, bar.fillAmount);
			HashSet<string> seen = new HashSet<string>();
			Until(game, () => boss.IsDeath(), 60, () =>
			{
				seen.Add(Get(boss, "m_state").ToString());
				seen.UnionWith(Pool(GameManager.Instance.EnemyPool).Concat(Pool(GameManager.Instance.BulletPool)).Concat(Pool(GameManager.Instance.EtcPool)).Select(t => t.name));
			});
			// it came in, attacked, summoned its soldiers and took the character's hits
			Assert.Superset(new HashSet<string> { "Init", "ComeOn", "SoldierBoss", "fx_hit" }, seen);
			Assert.Contains(seen, st => new[] { "GunAttack", "MissileAttack", "GroundAttack", "Dash", "AttackClose" }.Contains(st));
			// The bar goes from full to empty over the fight and hides within two seconds of the
			// boss's death.
			Assert.Equal(0f, bar.fillAmount);
			game.Do("wait 2");
			Assert.False(bar.gameObject.activeSelf);
			Assert.Equal(GameManager.GameStage.Auto, GameManager.Instance.gameStage);
			Assert.True(Hero.GetComponent<Animator>().GetBool("victory"));
			Assert.Equal(1, Mission(MissionType.BossKill));
			Assert.Empty(Pool(GameManager.Instance.EnemyPool));
		}
	}

	// The first soldier, once it walks in.
	static EnemyBase Walker(Game game)
	{
		Until(game, () => Enemies.Any(e => (EnemyState)Get(e, "m_state") == EnemyState.Move), 15);
		// Waits up to 15 seconds for a soldier in Move, then takes the first such.
		return Enemies.First(e => (EnemyState)Get(e, "m_state") == EnemyState.Move);
	}

	[Fact]
	public void WhileLuckyKillsDropItemsTwiceAsOften()
	{
		using (Game game = Run())
		{
			EnemyBase soldier = Walker(game);
			MethodInfo dropItem = typeof(EnemyBase).GetMethod("DropItem", BindingFlags.Instance | BindingFlags.NonPublic);
			Func<int> drops = () =>
			{
				int before = GameManager.Instance.ItemPool.Count;
				// DropItem is called directly, 40 times, and drops are counted by how much the
				// ItemPool grows.
				for (int i = 0; i < 40; i++) dropItem.Invoke(soldier, null);
				return GameManager.Instance.ItemPool.Count - before;
			};
			// the drop table gives an item 70 times in 100
			int plain = drops();
			// At 70 in 100, 40 calls give 28 on average; 20 to 36 leaves room for chance.
			Assert.InRange(plain, 20, 36);
			GameManager.Instance.ItemPool.Spawn("Lucky", Hero.transform.position, Quaternion.identity);
			game.Do("wait 1");
			Assert.True(Hero.Lucky);
			// The lower bound uses integer arithmetic: a plain 28 asks for at least 42. 80 is two
			// items for each of the 40 calls.
			Assert.InRange(drops(), plain * 3 / 2, 80);
		}
	}

	[Fact]
	public void AKillingHitOnAnEnemyLyingDownCounts()
	{
		using (Game game = Run())
		{
			EnemyBase soldier = Walker(game);
			KickAssMessage hit = new KickAssMessage { position = Hero.transform.position, damage = 100 };
			soldier.kickAssmax(hit);
			// The state is read only after 0.6 seconds, once the knock-down has taken effect.
			game.Do("wait 0.6");
			Assert.Equal(EnemyState.Down, Get(soldier, "m_state"));
			// 50 HP left: the next hit kills it where it lies, and the kill counts
			soldier.kickAssmax(hit);
			game.Do("wait 2");
			Assert.False(soldier.gameObject.activeSelf);
			// One kill, 100 points, as in the two-soldier test.
			Assert.Contains("m_scoreLabel (GameScoreLabel) \"100\"", game.Screen);
			Assert.Equal(1, Mission(MissionType.MonsterKill));
		}
	}
}
