// The run's end and progression: the continue prompt, game over, stage clear, exp and level up, missions from
// play, the tutorial, dialog events, and the in-game checks (maintenance, keep-alive).
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	// A veteran (the dice start the same each time) whose Tarantula has the given HP and attack added, in a run from the lobby.
	static Game Run(Action<GameServer.User, GameServer.Character> setup = null, int hpAdd = 0, int attAdd = 0)
	{
		// The seed is set before the Game is made, so every random draw of the run follows from
		// it.
		UnityEngine.Random.seed = 8;
		Game game = new Game();
		GameServer.User u = game.Veteran();
		GameServer.Character c = u.Characters[0];
		(c.HpAdd, c.AttAdd) = (hpAdd, attAdd);
		if (setup != null) setup(u, c);
		game.Login();
		return game.Do("click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5", "drag 0.5 0.3 0.5 0.9");
	}

	static Character Hero { get { return GameManager.m_Character; } }
	static GameManager.GameStage Stage { get { return GameManager.Instance.gameStage; } }
	static GameServer.User User(Game game) { return game.Server.Store.Users.Values.Last(); }
	static object Get(object o, string field)
	{
		// A name that no type in the chain declares ends in a NullReferenceException once BaseType
		// runs out. Each step reads only the fields that type declares itself, so private fields
		// of base classes are found too.
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null) return f.GetValue(o);
		}
	}

	// Waits (a second at a time, at most the given seconds) until the condition holds.
	static void Until(Game game, Func<bool> done, int seconds)
	{
		// The condition is checked before each wait, so one that already holds costs no time.
		// Seconds of 120 allow at most 120 waits.
		for (int i = 0; i < seconds && !done(); i++) game.Do("wait 1");
		// This also checks the condition after the last wait.
		Assert.True(done());
	}

	static void Dies(Game game) { Until(game, () => Stage == GameManager.GameStage.Continue, 120); }

	[Fact]
	public void ADeathAsksForRubiesThatGrowWithEachContinueAndTooFewEndTheRun()
	{
		// 25 rubies pay the first continue at 10 and leave 15, which is short of the second
		// continue's 20.
		using (Game game = Run((u, c) => u.Ruby = 25, hpAdd: -900))
		{
			Dies(game);
			float distance = MapManager.Instance.Distance;
			game.Do("wait 1");
			// The map stays still while the continue prompt is up.
			Assert.Equal(distance, MapManager.Instance.Distance);
			Assert.Contains("m_continuePopup/m_costLabel \"10\"", game.Screen);
			Assert.Contains("m_continuePopup/m_rubyLabel \"25\"", game.Screen);
			game.Do("click GameContinuePopup.OnContinue");
			Assert.Equal(GameManager.GameStage.Game, Stage);
			Assert.Equal(CharacterState.Normal, Hero.CharState);
			Assert.Equal(Hero.MaxHP, Hero.HP);
			// Both the server's store and the game's own data show what is left.
			Assert.Equal((15, 15), (User(game).Ruby, GameData.ruby));
			Assert.Equal(1, User(game).Missions[801].Value);
			Dies(game);
			Assert.Contains("m_continuePopup/m_costLabel \"20\"", game.Screen);
			// With 15 rubies against a cost of 20, the continue ends the run in the lobby and
			// takes no rubies.
			game.Do("click GameContinuePopup.OnContinue", "wait 0.5");
			Assert.Equal(GameManager.GameStage.Lobby, Stage);
			Assert.Equal(15, User(game).Ruby);
		}
	}

	[Fact]
	public void GivingUpReportsTheRunAndTheLobbyShowsTheNewCoinsAndBestScore()
	{
		using (Game game = Run((u, c) => { (u.Coin, u.BestScore) = (1000, 10); MeldedorActivity.Account = "acc"; }, hpAdd: -700, attAdd: 400))
		{
			Dies(game);
			// The label groups thousands with commas, so "1,250" is read as 1250.
			int score = GameManager.Instance.Score, gold = int.Parse(Regex.Match(game.Screen, "m_goldLabel \"([0-9,]+)\"").Groups[1].Value.Replace(",", ""));
			Assert.True(score > 10 && gold > 0);
			// the coins so far are saved at the death
			game.Do("wait 0.5");
			Assert.Equal(1000 + gold, User(game).Coin);
			game.Do("click GameContinuePopup.OnGiveUp", "wait 0.5");
			GameServer.User u = User(game);
			// The stage stays at 1 because the boss was not beaten.
			Assert.Equal((1000 + gold, score, 1), (u.Coin, u.BestScore, u.Characters[0].Stage));
			// the best kill is the run's kills, which the daily mission counted
			Assert.True(u.BestKill > 0);
			Assert.Equal(u.BestKill, u.Daily.Single().Value);
			Assert.Equal((GameData.GetCharacterData(0).level, GameData.GetCharacterData(0).exp), (u.Characters[0].Level, u.Characters[0].Exp));
			Assert.True(LobbyGUIManager.Instance.gameObject.activeSelf);
			Assert.Null(Hero);
			// "#,##0" groups thousands, so 1250 shows as "1,250".
			Assert.Contains("goldLabel0 \"" + (1000 + gold).ToString("#,##0") + "\"", game.Screen);
			game.Do("click LobbyGUIManager.OnRanking", "wait 1");
			Assert.Contains("m_facebookConnectPanel/m_MyScore \"" + score.ToString("#,##0") + "\"", game.Screen);
		}
	}

	// The boss's death clears the stage; its kills, mid-bosses and boss move the missions and today's daily mission.
	[Fact]
	public void BeatingTheBossClearsTheStageMovesTheMissionsAndTheNextRunPlaysTheNextStage()
	{
		using (Game game = Run(hpAdd: 20000, attAdd: 400))
		{
			// After the boss dies the run goes into Auto, and 3.5 seconds later it is back in the
			// lobby.
			Until(game, () => Stage == GameManager.GameStage.Auto, 200);
			game.Do("wait 3.5");
			GameServer.User u = User(game);
			int kills = u.BestKill;
			Assert.Equal(GameManager.GameStage.Lobby, Stage);
			Assert.Equal((2, 2), (u.Characters[0].Stage, GameData.stageLevel));
			Assert.Contains("stageLevelLabel \"2\"", game.Screen);
			// two mid-bosses and the boss; the other kills are the monsters'
			Assert.Equal((1, 2, kills - 2), (u.Missions[101].Value, u.Missions[401].Value, u.Missions[501].Value));
			Assert.Equal(kills - 2, u.Daily.Single().Value);
			game.Do("click LobbyGUIManager.OnMission2");
			// The lobby's mission list shows the same count, out of 100.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<LobbyMissionItem>(), i => i.m_pregress.text == (kills - 2) + " / 100");
			game.Do("click LobbyGUIManager.OnMainLobby", "click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5");
			// stage 2: the town first, the boss at 400
			Assert.StartsWith("Town", MapManager.Instance.Pool[1].name);
			game.Do("wait 5");
			// Progress is distance over 400, compared to four places. At 40, for example, it is
			// 0.1.
			Assert.Equal(MapManager.Instance.Distance / 400f, MapManager.Instance.GetMapProgress(), 4);
		}
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	public void KillsGiveExpTimesTheEventUpToALevelUpWithSkillPointsAndTheSkillsNewDamage(int skill)
	{
		// Exp 95 plus one kill at 20 makes 115. That is level 2 with 15 left over. Skill levels of
		// 1 give the 21 and 41 in the formulas below.
		using (Game game = Run((u, c) => (c.Exp, c.Skill, c.SkillLevel1, c.SkillLevel2, c.SkillLevel3, c.SkillLevel4) = (95, skill, 1, 1, 1, 1), attAdd: 200))
		{
			// The kills are read from the ongoing MonsterKill mission.
			Func<int> kills = () => GameData.Instance.GetOnGoingMission().Cast<MissionData.OnGoingMission>().First(m => m.type == MissionType.MonsterKill).value;
			Until(game, () => kills() > 0, 30);
			CharacterData data = GameData.GetCharacterData(0);
			// EXP x2: 20 a kill
			Assert.Equal((2, 95 + 20 * kills() - 100), (data.level, data.exp));
			Assert.Contains("m_levelUp/m_HPUpLabel \"+50\"", game.Screen);
			Assert.Contains("m_levelUp/m_AttUpLable \"+5\"", game.Screen);
			// 1000 plus 50 for level 2, with no HP added.
			Assert.Equal(1050, Hero.MaxHP);
			// Tarantula's skill, from the new attack as at the run's start: 1: attack x (20 + level) / 10; 2: attack x 10 x
			// (40 + level) / 40 at twice the sword's reach; 3: each shot attack / 2 x (40 + level) / 20; 4: attack x (40 + level) / 30
			float attack = 100f + 5 + 200;
			float[] damage = { attack * 21 / 10, attack * 10 * 41 / 40, attack * 0.5f * 41 / 20, attack * 41 / 30 };
			// Skills 1 and 2 keep their damage in m_attackActiveSkill, and 3 and 4 keep theirs in
			// m_activeSkillGunAttack.
			Assert.Equal(damage[skill - 1], (float)Get(Hero, skill <= 2 ? "m_attackActiveSkill" : "m_activeSkillGunAttack"), 3);
			// Twice a reach of 0.3.
			if (skill == 2) Assert.Equal(0.6f, (float)Get(Hero, "m_distanceOfActiveSkill"), 3);
			// After 2.5 seconds the level-up panel is gone and the skill point has reached the
			// server.
			game.Do("wait 2.5");
			Assert.Equal((1, 1), (User(game).Characters[0].SkillPoint, GameData.GetCharacterData(0).skillPoint));
			Assert.DoesNotContain("m_levelUp/", game.Screen);
		}
	}

	/// <summary>
	/// The text of the tutorial's dialog, read from its non-public field.
	/// </summary>
	static string Said { get { return ((NPCDialog)Get(TutorialManager.Instance, "gameDialog")).m_textLabel.text; } }

	[Fact]
	public void ANewPlayersFirstRunTeachesThePBSkillAndItsStepIsRewarded()
	{
		using (Game game = new Game())
		{
			game.Do("tap", "wait 2", "type Neo", "click Title.OnInputUserName", "wait 3");
			Assert.Equal(Game.Text(301), Said);
			// The PB gauge fills in 20 seconds, so the PB button works by then.
			game.Do("click NPCDialog.OnNext", "wait 20", "click GUIManager.OnPBSkill", "wait 3");
			// The map stays still while the tutorial speaks.
			Assert.Equal(0f, MapManager.Instance.Distance);
			for (int id = 302; id <= 306; id++)
			{
				Assert.Equal(Game.Text(id), Said);
				game.Do("click NPCDialog.OnNext", "wait 0.5");
			}
			Assert.False(TutorialManager.Instance.IsTutorial);
			Assert.Equal(1, User(game).TutorialStep);
			Assert.Contains("m_tutorialReward/m_RubyLabel \"" + game.Server.Settings.TutorialRewardGem + "\"", game.Screen);
			game.Do("wait 2");
			// Once the tutorial ends, the map moves.
			Assert.True(MapManager.Instance.Distance > 0f);
		}
	}

	// The second run's step uses the active skill, which is learned only in the lobby part after it: skill 1 is lent.
	[Fact]
	public void TheSecondRunLendsSkill1ForItsStepAndTheLobbyPartComesAfterIt()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			(u.TutorialStep, u.Characters[0].HpAdd) = (1, -900);
			game.Login().Do("click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5");
			Assert.Equal(Game.Text(307), Said);
			game.Do("click GUIManager.OnActiveSkill", "wait 2.5");
			for (int id = 308; id <= 310; id++)
			{
				Assert.Equal(Game.Text(id), Said);
				game.Do("click NPCDialog.OnNext", "wait 0.5");
			}
			Assert.Equal(2, u.TutorialStep);
			Dies(game);
			game.Do("click GameContinuePopup.OnGiveUp", "wait 0.5");
			// The lent skill is taken back when the run ends.
			Assert.Equal(0, GameData.GetCharacterData(0).skill);
			Assert.Contains("npcDialog/m_textLabel \"" + Game.Text(311) + "\"", game.Screen);
			Assert.True(((GameObject)Get(LobbyGUIManager.Instance, "upgradeArrow")).activeSelf);
		}
	}

	[Fact]
	public void TheStagesFirstMidBossBringsItsDialogOnceAndItIsKeptAsSeen()
	{
		using (Game game = Run(hpAdd: 20000, attAdd: 200))
		{
			// Text 201 is the mid-boss's dialog.
			Until(game, () => Said == Game.Text(201), 60);
			Assert.Equal(1, GameManager.Instance.MidBossCount);
			game.Do("wait 0.5", "click NPCDialog.OnNext", "wait 0.5");
			Assert.False(DialogEventManager.Instance.IsEventText);
			// The seen event is kept in PlayerPrefs under "DialogEvent".
			Assert.Equal("1", PlayerPrefs.GetString("DialogEvent", ""));
			// the stage's first mid-boss again: seen, no dialog
			DialogEventManager.Instance.CheckDialogEventWithMidBoss(1, 1);
			Assert.False(DialogEventManager.Instance.IsEventText);
		}
	}

	[Fact]
	public void MaintenanceStartingDuringARunSendsThePlayerBackToTheTitle()
	{
		using (Game game = Run(hpAdd: 20000))
		{
			game.Server.Settings.Maintenance = true;
			// The switch is found within 61 seconds of play.
			Until(game, () => Application.loadedLevelName == "Title", 61);
		}
	}

	[Fact]
	public void ALoginElsewhereFoundInARunShowsItsPopupAndOkGoesBackToTheTitle()
	{
		using (Game game = Run(hpAdd: 20000))
		{
			// A new Identifier on the server stands for a login on another device.
			User(game).Identifier = "another device";
			Until(game, () => game.Screen.Contains("m_messagePopup/"), 61);
			Assert.Contains("\"" + Game.Text(115) + "\"", game.Screen);
			game.Do("click GameMessagePopup.OnOK", "wait 0.5");
			Assert.Equal("Title", Application.loadedLevelName);
		}
	}

	// A new player's first run as the tutorial leads: the name, the PB skill and its texts; then the run goes on.
	static Game FirstRun(Game game)
	{
		// The same seed as Run, so the first run plays out the same each time.
		UnityEngine.Random.seed = 8;
		// These are the same steps as the tutorial test, without its checks.
		game.Do("tap", "wait 2", "type Neo", "click Title.OnInputUserName", "wait 3", "click NPCDialog.OnNext", "wait 20", "click GUIManager.OnPBSkill", "wait 3");
		for (int id = 302; id <= 306; id++) game.Do("click NPCDialog.OnNext", "wait 0.5");
		return game;
	}

	// After a death, the second run: the active skill and its texts.
	static void SecondRun(Game game)
	{
		Dies(game);
		game.Do("click GameContinuePopup.OnGiveUp", "wait 0.5", "click LobbyGUIManager.OnButtonTapToPlay", "wait 0.5", "click GUIManager.OnActiveSkill", "wait 2.5");
		for (int id = 308; id <= 310; id++)
		{
			Assert.Equal(Game.Text(id), Said);
			game.Do("click NPCDialog.OnNext", "wait 0.5");
		}
	}

	[Fact]
	public void AMidBossTextLeftUntappedEndsWithItsRunAndTheNextRunsTutorialGoesOn()
	{
		using (Game game = FirstRun(new Game()))
		{
			// The mid-boss's text is left untapped, and the run ends with it.
			Until(game, () => Said == Game.Text(201), 120);
			SecondRun(game);
			Assert.Equal(2, User(game).TutorialStep);
		}
	}

	// The lobby part's skill lesson is paid with what the two runs leave: skill 1 is learned and equipped for the next login.
	[Fact]
	public void ANewPlayerFollowingTheTutorialLearnsAndEquipsSkill1()
	{
		// Both Games share one prefs file and one server, so the second login sees what the first
		// one saved.
		string prefs = System.IO.Path.GetTempFileName();
		using (GameServer.Server server = GameServer.Server.Start(0))
		{
			using (Game game = FirstRun(new Game(server: server, prefsFile: prefs)))
			{
				SecondRun(game);
				// This is the third run's death, after the two tutorial runs.
				Dies(game);
				game.Do("click GameContinuePopup.OnGiveUp", "wait 0.5", "click LobbyGUIManager.OnUpgrade3", "click SkillItem@skillItems1.OnButtonClick",
					"click SkillPopup.OnUpgrade", "wait 1", "click SkillPopup.OnEquip", "wait 1", "click NPCDialog.OnNext", "wait 0.5");
				Assert.Equal(3, User(game).TutorialStep);
			}
			using (Game game = new Game(server: server, prefsFile: prefs))
			{
				game.Login().Do("click LobbyGUIManager.OnUpgrade3");
				Assert.Contains("skillItems1/skillLevel \"LV.1\"", game.Screen);
				Assert.True(((SkillItem[])Get(LobbyGUIManager.Instance, "skillItems"))[1].equipMark.activeSelf);
			}
		}
		System.IO.File.Delete(prefs);
	}
}
