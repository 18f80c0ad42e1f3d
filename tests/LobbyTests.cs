// The lobby: the hero's state, attribute and skill upgrades, reenlist, the hero carousel, settings, message popups,
// the account, events and notices, keep-alive.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LobbyTests
{
	/// <summary>
	/// Each expected line must appear somewhere in the screen text as a plain substring; the order
	/// is not checked, and with no lines given nothing is asserted.
	/// </summary>
	static void Has(string screen, params string[] lines) { foreach (string l in lines) Assert.Contains(l, screen); }
	/// <summary>
	/// Returns the first component of type T whose object has exactly this name; if none matches,
	/// First throws and the test fails here, and if several share the name, whichever
	/// FindObjectsOfType lists first is used.
	/// </summary>
	static T Named<T>(string name) where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().First(c => c.name == name); }
	/// <summary>
	/// True when any object of this name is active in the hierarchy, so an active object under an
	/// inactive parent counts as hidden, and of several with the same name one active copy is
	/// enough.
	/// </summary>
	static bool Shown(string name) { return Host.AllObjects().Any(g => g.name == name && g.activeInHierarchy); }

	[Fact]
	public void TheLobbyShowsTheHerosStateTheEventsAndTheMailCount()
	{
		using (Game game = new Game())
		{
			// The server's user record is edited before Login, and the lobby text checked below
			// shows these values after the login reads them.
			GameServer.User u = game.Veteran();
			u.Coin = 12345;
			u.Ruby = 7;
			GameServer.Character c = u.Characters[0];
			c.Level = 3; c.Exp = 50; c.HpAdd = 10; c.AttAdd = 2; c.Stage = 4; c.Reenlist = 1; c.SkillPoint = 2; c.Power = 2;
			game.Login();
			// The coin count is shown with a thousands separator (12345 as "12,345"), and the HP
			// and attack share one label with two line breaks between them.
			Has(game.Screen, "goldLabel0 \"12,345\"", "rubyLabel0 \"7\"", "characterLabel \"Tarantula\"", "m_userNameLabel \"Vet\"",
				"chevronName \"Private III\"", "expBar fill 0.17", "characterHPAttLabel \"1110\n\n112\"", "stageLevelLabel \"4\"",
				"m_MultipleLabel \"EXP x2\"", "m_MultipleLabel \"COIN x2\"", "m_countLabel \"2\"");
			Assert.Equal("rank_03", Named<UISprite>("chevronIconIcons0").spriteName);
			game.Do("click LobbyGUIManager.OnUpgrade1");
			// In the expected label text, [ff0000] is the label's colour markup, so the added part
			// shows in red.
			Has(game.Screen, "upgrade1HPLabel \"1110\"", "upgrade1AttackLabel \"112\"", "reenlistButtonLabel \"1,100\"", "upgrade1AfterHPLabel \"1000 [ff0000](+54)\"");
			// Escape closes the first upgrade panel before the third opens; items inside it are
			// named as "parent/child" so that equal child names in different items stay apart.
			game.Do("key Escape", "click LobbyGUIManager.OnUpgrade3");
			Has(game.Screen, "attributeItems1/attributeName \"POWER\"", "attributeItems1/attributeLevel \"LV.2\"", "attributeItems1/attributeGold \"4000\"",
				"skillItems1/skillLevel \"LV.0\"", "upgrade3/skillPointLabel \"2\"");
		}
	}

	[Fact]
	public void TwoAttributesUpgradeAndAThirdWithTooLittleGoldIsRefused()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			u.Coin = 2500;
			game.Login();
			// The Type@object form picks which of several components of the same type gets the
			// click; the first attribute level costs 1000, so gold goes from 2500 to 1500 and the
			// next level is priced at 2000.
			game.Do("click LobbyGUIManager.OnUpgrade3", "click AttributeItem@attributeItems0.OnButtonClick", "click AttributePopup.OnOk", "wait 1");
			Has(game.Screen, "attributeItems0/attributeLevel \"LV.1\"", "attributeItems0/attributeGold \"2000\"", "attributePopup/attributeLevel \"LV.1\"", "goldLabel0 \"1,500\"");
			// The second attribute's first level also costs 1000: 1500 - 1000 = 500.
			game.Do("click AttributePopup.OnClose", "click AttributeItem@attributeItems1.OnButtonClick", "click AttributePopup.OnOk", "wait 1");
			Has(game.Screen, "attributeItems1/attributeLevel \"LV.1\"", "goldLabel0 \"500\"");
			// A second OK on the same popup asks for the 2000 level with only 500 left, so the
			// level, the shown price and the gold all stay as they were.
			game.Do("click AttributePopup.OnOk", "wait 1");
			Has(game.Screen, "attributeItems1/attributeLevel \"LV.1\"", "attributePopup/attributeGold \"2000\"", "goldLabel0 \"500\"");
			// The server's record agrees with the screen: one level each in Shield and Power, and
			// 500 coin left.
			Assert.Equal(new[] { 1, 1, 500 }, new[] { u.Characters[0].Shield, u.Characters[0].Power, (int)u.Coin });
			// The touch-blocking panel must be gone again after the refused request, or the lobby
			// would stay locked.
			Assert.False(Shown("disableTouchPanelObject"));
		}
	}

	[Fact]
	public void SkillsUpgradeWithGoldAndPointsAndOneIsEquipped()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			u.Coin = 1500;
			u.Characters[0].SkillPoint = 2;
			game.Login();
			// This skill level takes one of the two skill points and no gold, so points drop to 1
			// in both the popup and the panel while the gold stays at 1,500.
			game.Do("click LobbyGUIManager.OnUpgrade3", "click SkillItem@skillItems1.OnButtonClick", "click SkillPopup.OnUpgrade", "wait 1");
			Has(game.Screen, "skillItems1/skillLevel \"LV.1\"", "skillPopup/skillPointLabel \"1\"", "upgrade3/skillPointLabel \"1\"", "goldLabel0 \"1,500\"");
			game.Do("click SkillPopup.OnEquip", "wait 1");
			Assert.Equal(1, u.Characters[0].Skill);
			Assert.True(Named<SkillItem>("skillItems1").equipMark.activeSelf);
			// The other skill's level costs the last point and 1000 gold, taking gold from 1500 to
			// 500.
			game.Do("click SkillPopup.OnClose", "click SkillItem@skillItems0.OnButtonClick", "click SkillPopup.OnUpgrade", "wait 1");
			Has(game.Screen, "skillItems0/skillLevel \"LV.1\"", "upgrade3/skillPointLabel \"0\"", "goldLabel0 \"500\"");
			// With no points left, the upgrade is refused: level, points and gold keep their
			// values.
			game.Do("click SkillPopup.OnUpgrade", "wait 1");
			Has(game.Screen, "skillItems0/skillLevel \"LV.1\"", "upgrade3/skillPointLabel \"0\"", "goldLabel0 \"500\"");
			Assert.Equal(1, u.Characters[0].PbSkill);
		}
	}

	[Fact]
	public void ReenlistResetsTheLevelRaisesTheAddsAndShowsOldAndNew()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			u.Coin = 1500;
			GameServer.Character c = u.Characters[0];
			// From level 5, reenlisting is expected to set the level to 1 and the experience to 0
			// and to raise the stored adds.
			c.Level = 5; c.Exp = 80;
			game.Login();
			game.Do("click LobbyGUIManager.OnUpgrade1", "click LobbyGUIManager.OnReenlistPopup");
			Assert.True(Shown("reenlistPopup"));
			game.Do("click LobbyGUIManager.OnReenlist", "wait 0.4");
			// In order: level, experience, reenlist count, HpAdd, AttAdd and coin, all read from
			// the server's record.
			Assert.Equal(new[] { 1, 0, 1, 96, 9, 500 }, new[] { c.Level, c.Exp, c.Reenlist, c.HpAdd, c.AttAdd, (int)u.Coin });
			// The popup shows the old value, then ">", then the new value in red markup.
			Has(game.Screen, "reenlist/reenlistHpLabel \"1200 > [ff0000]1096\"", "reenlist/reenlistAttLabel \"120 > [ff0000]109\"");
			UILabel hp = Named<UILabel>("reenlistHpLabel");
			// The labels fade in: right after the reenlist they are still partly transparent, the
			// first tap makes them fully opaque, and the second tap closes the view.
			Assert.True(hp.alpha < 1);
			game.Do("tap");
			Assert.Equal(1, hp.alpha);
			game.Do("tap");
			Assert.False(Shown("reenlist"));
			Has(game.Screen, "upgrade1HPLabel \"1096\"", "reenlistButtonLabel \"1,100\"", "reenlistLabel \"1\"", "goldLabel0 \"500\"", "chevronName \"Private I\"");
			// Mission 701 of the server's user holds 1 after this single reenlist.
			Assert.Equal(1, u.Missions[701].Value);
		}
	}

	[Fact]
	public void ReenlistWithTooLittleGoldOffersTheShopAndSendsNothing()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			// 999 coin is below the 1,100 reenlist price the lobby shows, so a Yes/No message
			// offering the shop appears instead of the reenlist popup.
			u.Coin = 999;
			u.Characters[0].Level = 5;
			game.Login();
			game.Do("click LobbyGUIManager.OnUpgrade1", "click LobbyGUIManager.OnReenlistPopup");
			MessagePopup popup = Game.Find<MessagePopup>();
			Assert.Equal(Game.Text(23), popup.messageLabel.text);
			Assert.True(popup.YseObject.activeSelf && popup.NoObject.activeSelf && !popup.OkObject.activeSelf);
			Assert.False(Shown("reenlistPopup"));
			game.Do("click MessagePopup.OnCancel", "wait 1");
			Assert.False(Shown("messagePopup"));
			// Cancelling sends nothing, so the server still has level 5.
			Assert.Equal(5, u.Characters[0].Level);
		}
	}

	[Fact]
	public void TheHeroCarouselSwipesBetweenHeroesAndTheLobbyCharactersAct()
	{
		using (Game game = new Game())
		{
			game.Veteran();
			game.Login();
			// Two seconds give the lobby character time to start acting, which shows up as act
			// cues on its Animator.
			game.Do("wait 2");
			Animator tarantula = Named<Animator>("characterLobbyCharacter0");
			Assert.Contains("act1", tarantula.Cues);
			// A right-to-left drag turns the carousel to the next hero; after three seconds the
			// first hero has moved to local x -0.48 and the second stands at local z -5.
			game.Do("click LobbyGUIManager.OnCharacter", "drag 0.8 0.5 0.2 0.5", "wait 3");
			Assert.Contains("characterLabel \"Scorpion\"", game.Screen);
			Assert.True(Math.Abs(tarantula.transform.localPosition.x + 0.48f) < 0.01f);
			Assert.True(Math.Abs(Named<Transform>("characterLobbyCharacter1").localPosition.z + 5f) < 0.01f);
			game.Do("drag 0.2 0.5 0.8 0.5");
			Assert.Contains("characterLabel \"Tarantula\"", game.Screen);
			// The gun animation ends on the act4 cue within 2.2 seconds, and the armor animation
			// sets the idle flag straight away.
			game.Do("click LobbyCharacter@characterLobbyCharacter0.GunAnimation", "wait 2.2");
			Assert.Equal("act4", tarantula.Cues.Last());
			game.Do("click LobbyCharacter@characterLobbyCharacter0.ArmorAnimation");
			Assert.True(tarantula.GetBool("idle"));
			game.Do("key Escape");
			Assert.False(Shown("character0"));
			Assert.True(Shown("mainLobby"));
		}
	}

	[Fact]
	public void TheCarouselPlacesTheHeroesOnTheirStandWhereverItStands()
	{
		using (Game game = new Game())
		{
			game.Veteran();
			game.Login();
			// The whole carousel is moved; the hero's expected z stays -5 because the stand
			// position is checked in local coordinates.
			Named<Transform>("LobbyCharacters").position = new Vector3(1, 2, 10);
			game.Do("click LobbyGUIManager.OnCharacter", "drag 0.8 0.5 0.2 0.5", "wait 3");
			Assert.True(Math.Abs(Named<Transform>("characterLobbyCharacter1").localPosition.z + 5f) < 0.01f);
		}
	}

	[Fact]
	public void ALobbyCharacterWithKnivesButNoGunGoesOnActing()
	{
		using (Game game = new Game())
		{
			game.Veteran();
			game.Login();
			LobbyCharacter hero = Named<LobbyCharacter>("characterLobbyCharacter0");
			// The private gun field is cleared by reflection and the old cues are dropped, so any
			// act cue within five seconds shows the acting loop goes on without a gun.
			typeof(LobbyCharacter).GetField("gunObject", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hero, null);
			Animator animator = hero.GetComponent<Animator>();
			animator.Cues.Clear();
			game.Do("wait 5");
			Assert.Contains(animator.Cues, c => c.StartsWith("act"));
		}
	}

	[Fact]
	public void SettingsKeepTheirValuesAcrossStartsAndTheMusicFollowsThem()
	{
		// The server and prefs file are handed to both games, so neither game disposes them; the
		// file is deleted only after both runs.
		string prefs = System.IO.Path.GetTempFileName();
		using (GameServer.Server server = GameServer.Server.Start(0))
		{
			using (Game first = new Game(server: server, prefsFile: prefs))
			{
				first.Veteran();
				first.Login();
				AudioSource bgm = Named<AudioSource>("BGM");
				Assert.True(bgm.isPlaying);
				Assert.Equal("BGM_Lobby", bgm.clip.name);
				first.Do("click LobbyGUIManager.OnSetting", "click UIToggle@m_BGMOFFToggle.OnClick", "click UIToggle@m_EffectOFFToggle.OnClick",
					"click UIToggle@m_MessageOFFToggle.OnClick", "key Escape");
				Assert.False(bgm.isPlaying);
				Assert.True(Shown("mainLobby"));
			}
			using (Game second = new Game(server: server, prefsFile: prefs))
			{
				// No Veteran call here: the guest number is already in the shared prefs file and
				// the user on the shared server, so this start logs the same player in.
				second.Login();
				// The effect count is read before the settings clicks; an equal count afterwards
				// shows the toggle clicks played no effect sound while effects stay off.
				int effects = Named<AudioSource>("Effect").Played.Count;
				second.Do("click LobbyGUIManager.OnSetting");
				Has(second.Screen, "m_BGMOFFToggle on", "m_EffectOFFToggle on", "m_MessageOFFToggle on");
				Assert.False(Named<AudioSource>("BGM").isPlaying);
				second.Do("click UIToggle@m_BGMONToggle.OnClick", "key Escape");
				Assert.True(Named<AudioSource>("BGM").isPlaying);
				Assert.Equal(effects, Named<AudioSource>("Effect").Played.Count);
			}
		}
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void AYesNoPopupForwardsNoAndYesToItsCaller()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			game.Login();
			game.Do("click LobbyGUIManager.OnRanking");
			MessagePopup popup = Game.Find<MessagePopup>();
			Assert.Equal(Game.Text(96), popup.messageLabel.text);
			game.Do("click MessagePopup.OnCancel", "wait 1");
			// Cancel closes the question and does not open the ranking, and the player is still a
			// guest.
			Assert.False(Shown("messagePopup") || Shown("ranking"));
			Assert.True(AndroidBridge.Instance.IsGuest);
			// Answering OK links the account, so the guest flag clears and the server stores the
			// account id.
			game.Do("click LobbyGUIManager.OnRanking", "click MessagePopup.OnOk", "wait 1");
			Assert.False(AndroidBridge.Instance.IsGuest);
			Assert.Equal("test-account", u.ZepeId);
		}
	}

	[Fact]
	public void LostNetworkShowsAnOkPopupAndTheBackKeyReturnsToTheTitle()
	{
		using (Game game = new Game())
		{
			game.Veteran();
			game.Login();
			// With the network gone, within half a second the game shows message 116 with only an
			// OK button, and Escape leads back to the title.
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Do("wait 0.5");
			MessagePopup popup = Game.Find<MessagePopup>();
			Assert.Equal(Game.Text(116), popup.messageLabel.text);
			Assert.True(popup.OkObject.activeSelf && !popup.YseObject.activeSelf);
			game.Do("key Escape", "wait 0.5");
			Assert.Equal("Title", Application.loadedLevelName);
		}
	}

	[Fact]
	public void AGuestLinksAnAccountForItsRewardAndLogoutForgetsThePlayer()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			u.Coin = 500;
			game.Login();
			Assert.True(Shown("zepeLoginRewardObject"));
			game.Do("click LobbyGUIManager.OnZepe", "wait 1");
			Assert.Equal("test-account", u.ZepeId);
			// Linking pays a reward of 1000: 500 coin becomes 1,500, and the reward marker
			// disappears.
			Assert.Contains("goldLabel0 \"1,500\"", game.Screen);
			Assert.False(Shown("zepeLoginRewardObject"));
			game.Do("click LobbyGUIManager.OnZepe");
			Assert.Equal("zepe", MeldedorActivity.Opened.Last());
			game.Do("click LobbyGUIManager.OnLogOut", "wait 0.5");
			Assert.Equal("Title", Application.loadedLevelName);
			// Logging out resets the stored guest number and user id to "0", so the next tap on
			// the title signs up a second user on the server.
			Assert.Equal(new[] { "0", "0" }, new[] { GameData.GuestNumber, GameData.userID.ToString() });
			game.Do("tap", "wait 2");
			Assert.Equal(2, game.Server.Store.Users.Count);
		}
	}

	[Fact]
	public void EventBoardsOpenOneAfterAnotherUntilSeenTodayAndTheNoticeOpensItsBoard()
	{
		string prefs = System.IO.Path.GetTempFileName();
		using (GameServer.Server server = GameServer.Server.Start(0))
		{
			// Boards 2 and 3 are added to the server's list; the expected opening order 1, 2, 3
			// shows board 1 is already there.
			server.Settings.EventBoardIds.AddRange(new[] { 2, 3 });
			string board = "http://203.0.113.10/p2/eventBoards/viewevent?id=";
			using (Game first = new Game(server: server, prefsFile: prefs))
			{
				first.Veteran();
				// Putting the boards aside for today in the first run means the second start, with
				// the same prefs file, opens none of them.
				MeldedorActivity.EventNotToday = true;
				first.Login();
				Assert.Equal(new[] { board + 1, board + 2, board + 3 }, MeldedorActivity.Opened);
			}
			using (Game second = new Game(server: server, prefsFile: prefs))
			{
				second.Login();
				Assert.Empty(MeldedorActivity.Opened);
				second.Do("click LobbyGUIManager.OnNotice");
				Assert.Equal("http://203.0.113.10/p2/boards/notice?page=1", MeldedorActivity.Opened.Single());
				Assert.False(Shown("disableTouchPanelObject"));
			}
		}
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void BoardsPutAsideOnAnotherDayOpenAgain()
	{
		using (Game game = new Game())
		{
			game.Server.Settings.EventBoardIds.Add(2);
			game.Veteran();
			// The saved day is yesterday, in the M/d/yyyy form, so the boards put aside then count
			// as unseen and both open again.
			PlayerPrefs.SetString("EventBoardDay", DateTime.Now.AddDays(-1).ToString("M/d/yyyy"));
			PlayerPrefs.SetString("EventBoardIds", "1,2");
			game.Login();
			Assert.Equal(2, MeldedorActivity.Opened.Count);
		}
	}

	[Fact]
	public void AnEventBadgeGoesWhenItsTimeIsUp()
	{
		using (Game game = new Game())
		{
			game.Server.Settings.Events.Clear();
			// The only event shows as EXP x3 and ends ten seconds from now; the coin badge never
			// shows, and the experience badge goes once the time has passed.
			game.Server.Settings.Events.Add(new GameServer.GameEvent(0, 3f, DateTime.UtcNow.AddSeconds(10)));
			game.Veteran();
			game.Login();
			Assert.Contains("m_MultipleLabel \"EXP x3\"", game.Screen);
			Assert.False(Shown("m_EventCoinSprite"));
			game.Do("wait 10");
			Assert.False(Shown("m_EventExpSprite"));
		}
	}

	[Fact]
	public void KeepAliveGoesOnWhileTheLoginHoldsAndABlockedUserGoesBackToTheTitle()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			game.Login();
			// Sixty-one seconds pass without a popup while the login holds; after the server marks
			// the user blocked, the next sixty seconds bring message 118, and Escape returns to
			// the title.
			game.Do("wait 61");
			Assert.False(Shown("messagePopup"));
			u.Blocked = true;
			game.Do("wait 60");
			Assert.Equal(Game.Text(118), Game.Find<MessagePopup>().messageLabel.text);
			game.Do("key Escape", "wait 0.5");
			Assert.Equal("Title", Application.loadedLevelName);
		}
	}
}
