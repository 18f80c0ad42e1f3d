// A run: tap to play from the lobby, the scrolling map, moving, pickups and the drone, skills and Fever, the
// in-game messages; the new player's way from the lobby into the first run.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RunTests
{
	// A veteran whose Tarantula is at level 3 with 20 HP and 7 attack added and the given active skill, in a run from the lobby.
	static Game Run(int skill = 1, int hpAdd = 20)
	{
		Game game = new Game();
		GameServer.Character c = game.Veteran().Characters[0];
		// Level 3 is two steps above level 1: HP 1000 + 2 × 50 + 20 = 1120 and attack 100 + 2 × 5
		// + 7 = 117, as the tap-to-play test checks.
		c.Level = 3;
		c.HpAdd = hpAdd;
		c.AttAdd = 7;
		c.Skill = skill;
		// All four skill levels are set to 1 so that whichever skill is chosen can be used.
		c.SkillLevel1 = c.SkillLevel2 = c.SkillLevel3 = c.SkillLevel4 = 1;
		game.Login();
		// Do returns the game, so callers can chain more steps onto the started run.
		return game.Do("click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5");
	}

	static Character Hero { get { return GameManager.m_Character; } }
	/// <summary>
	/// Finds a HUD sprite by object name; the tests read its fillAmount as the level of that gauge.
	/// </summary>
	static UISprite Bar(string name) { return GameObject.Find(name).GetComponent<UISprite>(); }
	/// <summary>
	/// Lists the names of the instances spawned in each pool, pool by pool in index order from 0 to
	/// Count − 1, so a test can look for an effect or a block by name.
	/// </summary>
	static string[] Spawned(params PathologicalGames.SpawnPool[] pools) { return pools.SelectMany(p => Enumerable.Range(0, p.Count).Select(i => p[i].name)).ToArray(); }

	// What an enemy's death drops lands in front of the character.
	static void Drop(string item, float z = 1f) { GameManager.Instance.ItemPool.Spawn(item, new Vector3(0f, 0.1f, z), Quaternion.identity); }

	[Fact]
	public void TapToPlayStartsARunWithTheCharacterAndItsHud()
	{
		using (Game game = Run(2))
		{
			Assert.Equal(GameManager.GameStage.Game, GameManager.Instance.gameStage);
			Assert.False(LobbyGUIManager.Instance.gameObject.activeSelf);
			Assert.IsType<Tarantula>(Hero);
			// OrgCharData: HP 1000 + 50 a level, attack 100 + 5 a level; then the character's adds
			Assert.Equal(1000 + 2 * 50 + 20, Hero.HP);
			// m_attackNormal is a non-public field declared on Character, so it is looked up on
			// typeof(Character) rather than on the Tarantula type.
			Assert.Equal(100f + 2 * 5 + 7, typeof(Character).GetField("m_attackNormal", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Hero));
			Assert.Equal("skill_2", Bar("m_skillSprite").spriteName);
			string screen = game.Screen;
			Assert.Contains("m_hpLabel \"1120\"", screen);
			Assert.Contains("MapManager/Start Block (MapBlock)", screen);
			Assert.Contains("m_scoreLabel (GameScoreLabel) \"0\"", screen);
			Assert.Contains("m_name \"Defeat 100 monsters\"", screen);
			Assert.Contains("m_progress \"0 / 100\"", screen);
			// The coin event's x 2 shown here doubles every gold pickup in the tests below.
			Assert.Contains("m_eventCoin/m_MultipleLabel \"x 2\"", screen);
		}
	}

	[Fact]
	public void TheFloorScrollsThroughTheStagesThemesUpToTheBossWarning()
	{
		// strong enough not to fall to the enemies on the way (a death stops the map)
		using (Game game = Run(hpAdd: 20000))
		{
			game.Do("drag 0.5 0.3 0.5 0.9", "wait 16");
			// stage 1 turns from Cago to Town at 40: a connect block comes between
			string[] blocks = Spawned(MapManager.Instance.Pool);
			Assert.Contains("Connect Block", blocks);
			Assert.Contains(blocks, b => b.StartsWith("Town"));
			// The map bar is the distance over 300, where the boss warning comes, so 25 to 32
			// units after 16 seconds gives a fill between 25/300 and 32/300.
			Assert.InRange(Bar("m_mapBar").fillAmount, 25f / 300, 32f / 300);
			// Waits up to 200 seconds for the boss warning, which must come between 300 and 302.
			for (int i = 0; i < 200 && !GameManager.Instance.BossWarnning; i++) game.Do("wait 1");
			Assert.InRange(MapManager.Instance.Distance, 300f, 302f);
			Assert.Contains("(DealyDisappearUI)", game.Screen);
		}
	}

	[Fact]
	public void AThemeOfOneBlockLaysThatBlockAgainAndAgain()
	{
		// the block table with one block a theme
		string root = Resources.Root, dir = Directory.CreateTempSubdirectory().FullName;
		foreach (string f in Directory.GetFiles(root)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
		// The copied table drops every line containing "Block 2", leaving one block per theme;
		// Resources.Root then points the game at the copy.
		File.WriteAllLines(Path.Combine(dir, "MapBlockData.txt"), File.ReadAllLines(Path.Combine(root, "MapBlockData.txt")).Where(l => !l.Contains("Block 2")));
		Resources.Root = dir;
		try
		{
			Game game = null;
			// The run goes on a task with a 60-second limit, so if laying the lone block never
			// finishes, Wait returns false and the test fails instead of hanging.
			Assert.True(Task.Run(() => game = Run(hpAdd: 20000).Do("drag 0.5 0.3 0.5 0.9", "wait 5")).Wait(TimeSpan.FromSeconds(60)));
			using (game)
				Assert.Equal(new[] { "Cago Block 1" }, Spawned(MapManager.Instance.Pool).Distinct());
		}
		finally
		{
			// Restores the real tables and deletes the copy even when an assertion fails, so the
			// other tests read the original files.
			Resources.Root = root;
			Directory.Delete(dir, true);
		}
	}

	[Fact]
	public void DraggingMovesTheCharacterInTheLaneAndForwardSpeedsTheMap()
	{
		using (Game game = Run())
		{
			float speed = MapManager.Speed;
			game.Do("drag 0.5 0.5 0.6 0.5", "wait 1");
			// A drag of 0.1 of the screen width moves the character 0.1 × width × 3 / height; on
			// 800 × 600 that is 0.4.
			Assert.Equal(0.1f * Screen.width * 3f / Screen.height, Hero.transform.position.x, 3);
			game.Do("drag 0.5 0.5 1 1", "wait 1");
			// The far drag to the corner leaves the character at x 1 and z 1 and raises the map
			// speed by exactly 1.
			Assert.Equal(new Vector3(1f, 0f, 1f), Hero.transform.position);
			Assert.Equal(speed + 1f, MapManager.Speed, 3);
		}
	}

	[Fact]
	public void GoldAddsCoinsTimesTheCoinEventAndHpHeals()
	{
		using (Game game = Run())
		{
			Drop("Gold2");
			game.Do("wait 1.5");
			// Gold2 shows 100 under the x 2 coin event.
			Assert.Contains("m_goldLabel \"100\"", game.Screen);
			Hero.SendMessage("SetDamage", 300);
			Drop("HP");
			game.Do("wait 1.5");
			// The HP pickup heals 200 after the 300 damage: 1120 − 300 + 200 = 1020. Both pickups
			// are collected, so the item pool is empty.
			Assert.Equal(1120 - 300 + 200, Hero.HP);
			Assert.Equal(0, GameManager.Instance.ItemPool.Count);
		}
	}

	[Fact]
	public void ShieldDoubleAndLuckyLastTheirTime()
	{
		using (Game game = Run())
		{
			foreach (string item in new[] { "Shield", "Double", "Lucky" }) Drop(item);
			game.Do("wait 1.5");
			Hero.SendMessage("SetDamage", 300f);
			// The shield takes the 300 damage, so HP stays at 1120.
			Assert.Equal(1120, Hero.HP);
			Assert.True(Hero.Lucky);
			Drop("Gold1");
			game.Do("wait 1.5");
			// Gold1's 10 is doubled by the coin event and again by Double: 10 × 2 × 2 = 40.
			Assert.Contains("m_goldLabel \"" + 10 * 2 * 2 + "\"", game.Screen);
			game.Do("wait 8");
			Hero.SendMessage("SetDamage", 300f);
			// After 8 more seconds the shield and Lucky have run out, so the same 300 damage
			// leaves 820.
			Assert.Equal(820, Hero.HP);
			Assert.False(Hero.Lucky);
		}
	}

	[Fact]
	public void AnEffectThatEndsGoesBackToItsPoolForTheNextSpawn()
	{
		using (Game game = Run())
		{
			// as the shield pickup spawns it
			Transform shield = GameManager.Instance.EtcPool.Spawn("shield", Vector3.zero, Quaternion.identity);
			game.Do("wait 1");
			Assert.Equal(0, GameManager.Instance.EtcPool.Count);
			// The effect despawns within a second, leaving the pool empty, and the next spawn
			// hands back the same Transform.
			Assert.Same(shield, GameManager.Instance.EtcPool.Spawn("shield", Vector3.zero, Quaternion.identity));
		}
	}

	[Fact]
	public void CrazyPickupsFillTheFeverGaugeIntoFeverWhichEndsWhenItDrains()
	{
		using (Game game = Run())
		{
			// The pickups are spaced 0.3 apart in z so that each is collected on its own; four of
			// them give 80, which is 20 each, and a 0.8 bar.
			for (int i = 0; i < 4; i++) Drop("Crazy", 1f + i * 0.3f);
			game.Do("wait 3");
			Assert.Equal(80f, Hero.FeverGage);
			Assert.Equal(0.8f, Bar("m_crazyBar").fillAmount, 3);
			Drop("Crazy");
			game.Do("wait 1.5");
			// The fifth pickup brings the gauge to 100 and starts Fever; 7 seconds later Fever has
			// drained the gauge to 0 and the state is back to Normal.
			Assert.Equal(CharacterState.Fever, Hero.CharState);
			game.Do("wait 7");
			Assert.Equal(CharacterState.Normal, Hero.CharState);
			Assert.Equal(0f, Hero.FeverGage);
		}
	}

	[Fact]
	public void TheDroneDropsABoxWhoseGaugeComesOutWithANotice()
	{
		using (Game game = Run())
		{
			game.Do("click GUIManager.OnActiveSkill", "wait 2", "drag 0.5 0.3 0.5 0.9");
			for (int i = 0; i < 40 && !game.Screen.Contains("m_noticePanel/"); i++) game.Do("wait 1");
			Assert.InRange(MapManager.Instance.Distance, 50f, 52f);
			// The drone's box notice comes at distance 50 to 52. It is either Text(111) with Fever
			// started, or Text(112) with the active gauge full; either way it is gone 3 seconds
			// later.
			if (game.Screen.Contains(Game.Text(111))) Assert.Equal(CharacterState.Fever, Hero.CharState);
			else
			{
				Assert.Contains(Game.Text(112), game.Screen);
				Assert.Equal(1f, Bar("m_activeBar").fillAmount);
			}
			game.Do("wait 3");
			Assert.DoesNotContain("m_noticePanel/", game.Screen);
		}
	}

	[Theory]
	[InlineData(1, "fx_double_groundburst2")]
	[InlineData(2, "heart brek_slash_end_1")]
	[InlineData(3, "ta_bullet_grandfinal")]
	[InlineData(4, "ta_bullet_grandfinal_boom")]
	public void EachActiveSkillRunsItsCourseAndComesBackToNormal(int skill, string spawns)
	{
		using (Game game = Run(skill))
		{
			game.Do("click GUIManager.OnActiveSkill", "wait 1");
			Assert.Equal(CharacterState.ActiveSkill, Hero.CharState);
			Assert.Contains(spawns, Spawned(GameManager.Instance.EtcPool, GameManager.Instance.CharacterBulletPool));
			// Using the skill empties the active bar. Five seconds later the skill is over and the
			// bar has only begun to refill (0.001 to 0.05), so a second press does nothing.
			Assert.Equal(0f, Bar("m_activeBar").fillAmount);
			game.Do("wait 5");
			Assert.Equal(CharacterState.Normal, Hero.CharState);
			Assert.InRange(Bar("m_activeBar").fillAmount, 0.001f, 0.05f);
			game.Do("click GUIManager.OnActiveSkill");
			Assert.Equal(CharacterState.Normal, Hero.CharState);
		}
	}

	[Fact]
	public void ThePBSkillWaitsForItsGaugeRunsItsCourseAndStopsTheGun()
	{
		using (Game game = Run(3))
		{
			game.Do("click GUIManager.OnPBSkill");
			// Pressing PB before its gauge is full does nothing; 20 seconds fill it.
			Assert.Equal(CharacterState.Normal, Hero.CharState);
			game.Do("wait 20");
			Assert.Equal(1f, Bar("m_pbBar").fillAmount);
			game.Do("click GUIManager.OnActiveSkill", "wait 0.5", "click GUIManager.OnPBSkill", "wait 1");
			Assert.Equal(CharacterState.PBSkillMove, Hero.CharState);
			// During the PB move no character bullets are spawned. Two seconds later the character
			// is back at the origin in Normal state, and the PB bar has started to refill.
			Assert.Empty(Spawned(GameManager.Instance.CharacterBulletPool));
			game.Do("wait 2");
			Assert.Equal(CharacterState.Normal, Hero.CharState);
			Assert.Equal(Vector3.zero, Hero.transform.position);
			Assert.InRange(Bar("m_pbBar").fillAmount, 0.01f, 0.1f);
		}
	}

	[Fact]
	public void LostNetworkShowsTheMessageAndOkGoesBackToTheTitle()
	{
		using (Game game = Run())
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Do("wait 0.5", "key Escape");
			Assert.Contains("\"" + Game.Text(116) + "\"", game.Screen);
			// The lost-network message pauses the game with a time scale of 0. OK, once the
			// network is back, loads the Title and sets the time scale back to 1.
			Assert.Equal(0f, Time.timeScale);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			game.Do("click GameMessagePopup.OnOK", "wait 0.5");
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void ANewPlayerGoesFromTheLobbyStraightIntoTheFirstRun()
	{
		using (Game game = new Game())
		{
			game.Do("tap", "wait 2", "type Neo", "click Title.OnInputUserName", "wait 3");
			Assert.Equal(GameManager.GameStage.Game, GameManager.Instance.gameStage);
			Assert.True(TutorialManager.Instance.IsTutorial);
			Assert.IsType<Tarantula>(Hero);
			game.Do("wait 2");
			// The new player starts in the Game stage with the tutorial on, and two seconds later
			// the map has not moved.
			Assert.Equal(0f, MapManager.Instance.Distance);
		}
	}
}
