// The lobby's mailbox, missions, daily missions and ranking.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MailMissionTests
{
	/// <summary>
	/// Gives the text of the MessagePopup that Game.Find returns, or null when there is none, so a
	/// test can check both what a popup says and that no popup is up.
	/// </summary>
	static string Popup() { MessagePopup p = Game.Find<MessagePopup>(); return p == null ? null : p.messageLabel.text; }
	/// <summary>
	/// Reads a non-public instance field by reflection on the object's runtime type and casts it to
	/// T; the field must be visible there with these binding flags, or GetField returns null and
	/// GetValue throws.
	/// </summary>
	static T Get<T>(object owner, string field) { return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner); }
	/// <summary>
	/// Returns the loaded objects of type T that Unity's FindObjectsOfType finds; the tests count
	/// mail, mission and ranking rows with it and also index into the result.
	/// </summary>
	static T[] All<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

	[Fact]
	public void TheMailboxListsTheMailsCountsDownAndReceivingOneAddsItsGold()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			// The veteran already has two mails (the GM gold mail among them), so with this one
			// the list shows three; the 1 and 3 passed to Give show as "3 Ruby". It expires 65.5
			// seconds from now.
			GameServer.Present old = game.Server.Store.Give(u, 1, 3, "Soon gone", "Pal");
			(old.Created, old.Expires) = (DateTime.UtcNow.AddDays(-2), DateTime.UtcNow.AddSeconds(65.5));
			game.Login().Do("click LobbyGUIManager.OnMail");
			Assert.Equal(3, All<LobbyMail>().Length);
			Assert.Contains("LobbyMail(Clone)/m_senderLabel \"GM\"", game.Screen);
			Assert.Contains("m_messageLabel \"Welcome! Here are some coins.\n1,000 Gold\"", game.Screen);
			Assert.Contains("m_messageLabel \"Soon gone\n3 Ruby\"", game.Screen);
			Assert.Contains("m_senderOnlyLabel \"Pal\"", game.Screen);
			// With about 65 seconds left, the left-time label is Text(67) formatted with 1.
			Assert.Contains("m_leftTimeLabel \"" + string.Format(Game.Text(67), 1) + "\"", game.Screen);
			game.Do("wait 6");
			// Six seconds later, under a minute remains and the label switches to Text(68)'s form;
			// only the text before its placeholder is matched, because the value that fills it
			// changes as time passes.
			Assert.Contains(Game.Text(68).Replace("{0}", "") + "\"", game.Screen);
			game.Do("wait 60");
			// Sixty more seconds pass the expiry, and the open list drops the mail by itself
			// without being opened again, leaving 2.
			Assert.Equal(2, All<LobbyMail>().Length);
			// The claimed row is the GM gold mail: the server's coins and the client's
			// GameData.Coin both end at 1000, and the lobby's gold label follows.
			game.Do("click LobbyMail.OnReward", "wait 1");
			// Text(72) gets the amount with a group separator, "1,000".
			Assert.Equal(string.Format(Game.Text(72), "1,000"), Popup());
			Assert.Equal((1000L, 1000L), (u.Coin, GameData.Coin));
			Assert.Single(All<LobbyMail>());
			Assert.Contains("goldLabel0 \"1,000\"", game.Screen);
		}
	}

	[Fact]
	public void AMailWhoseTimeIsUpWhenTheListIsBuiltIsNotShown()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			game.Login();
			// The store is changed under its own lock because the game is already logged in. The
			// mail is only 0.9 seconds from expiry, so when the mail list is built it is left out
			// and only the veteran's two mails show.
			lock (game.Server.Store) game.Server.Store.Give(u, 1, 3, "Just gone", "Pal").Expires = DateTime.UtcNow.AddSeconds(0.9);
			game.Do("click LobbyGUIManager.OnMail");
			Assert.Equal(2, All<LobbyMail>().Length);
		}
	}

	[Fact]
	public void AMailOverTheCapShowsText70AndOneAlreadyGoneText69()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			u.Coin = GameServer.Store.CoinCap - 400;
			game.Login().Do("click LobbyGUIManager.OnMail", "click LobbyMail.OnReward", "wait 1");
			// With 400 coins of room under CoinCap, the 1000-gold mail does not fit: the popup is
			// Text(70) formatted with "600" (1000 minus the 400 of room), and the mail stays
			// listed.
			Assert.Equal(string.Format(Game.Text(70), "600"), Popup());
			Assert.Equal(2, All<LobbyMail>().Length);
			// The first present is removed on the server while the client still lists it, so
			// claiming that row gets Text(69), the row leaves the list, and the coins stay where
			// they were.
			lock (game.Server.Store) u.Presents.RemoveAt(0);
			game.Do("click MessagePopup.OnOk", "click LobbyMail.OnReward", "wait 1");
			Assert.Equal(Game.Text(69), Popup());
			Assert.Single(All<LobbyMail>());
			Assert.Equal(GameServer.Store.CoinCap - 400, u.Coin);
		}
	}

	[Fact]
	public void ReceiveAllTakesTheMailsThatFitAndSaysHowManyAreLeft()
	{
		using (Game game = new Game())
		{
			GameServer.User u = game.Veteran();
			u.Ruby = GameServer.Store.RubyCap - 5;
			game.Login().Do("click LobbyGUIManager.OnMail", "click LobbyMailPanel.OnReceiveAllMail", "wait 1");
			Assert.Equal(string.Format(Game.Text(75), 1, 1), Popup());
			Assert.Equal(1000L, GameData.Coin);
			Assert.Single(All<LobbyMail>());
			// With the server's rubies cleared, the second receive-all takes the last mail:
			// Text(74) formatted with 1, 10 rubies on the client, and an empty list.
			lock (game.Server.Store) u.Ruby = 0;
			game.Do("click MessagePopup.OnOk", "click LobbyMailPanel.OnReceiveAllMail", "wait 1");
			Assert.Equal(string.Format(Game.Text(74), 1), Popup());
			Assert.Equal(10, GameData.ruby);
			Assert.Empty(All<LobbyMail>());
		}
	}

	/// <summary>
	/// Stores each tuple as a mission keyed by its id (a repeated id keeps the last tuple) on a
	/// veteran, then sets MissionsSeeded.
	/// </summary>
	static GameServer.User WithMissions(Game game, params (int id, int type, int value)[] missions)
	{
		GameServer.User u = game.Veteran();
		foreach (var m in missions) u.Missions[m.id] = new GameServer.Mission { Id = m.id, Type = m.type, Value = m.value };
		u.MissionsSeeded = true;
		return u;
	}

	[Fact]
	public void FinishedMissionsComeFirstAndAClaimPaysAndAddsTheNextMission()
	{
		using (Game game = new Game())
		{
			GameServer.User u = WithMissions(game, (401, 3, 1), (101, 0, 1), (701, 6, 1));
			game.Login();
			// Missions 401 and 101 are at 1 / 1 and 701 is at 1 / 3, so the lobby badge counts 2
			// finished.
			Assert.Contains("missionButton/m_CompleteCountObjet/m_CompletedLabel \"2\"", game.Screen);
			game.Do("click LobbyGUIManager.OnMission2");
			string[] progress = All<LobbyMissionItem>().Select(i => i.m_pregress.text).ToArray();
			// The finished missions come first, ahead of the unfinished 1 / 3, so row 0 has a
			// reward button and row 2 does not.
			Assert.Equal(new[] { "1 / 1", "1 / 1", "1 / 3" }, progress);
			Assert.Equal(string.Format(Game.Text(9), 1), All<LobbyMissionItem>()[0].m_name.text);
			Assert.True(All<LobbyMissionItem>()[0].m_rewardBtn.gameObject.activeSelf);
			Assert.False(All<LobbyMissionItem>()[2].m_rewardBtn.gameObject.activeSelf);
			game.Do("click LobbyMissionItem.OnReward", "wait 1");
			Assert.Equal(string.Format(Game.Text(72), 1000), Popup());
			Assert.Equal((1000L, 1000L), (u.Coin, GameData.Coin));
			// Claiming 101 pays 1000 coins and replaces it with 102, which is listed after the
			// others under Text(9) formatted with 5; the badge then drops to 1.
			Assert.Equal(new[] { 102, 401, 701 }, u.Missions.Keys.OrderBy(k => k));
			Assert.Equal(new[] { "Reenlist 1 times", "Defeat 3 mid-bosses", string.Format(Game.Text(9), 5) }, All<LobbyMissionItem>().Select(i => i.m_name.text));
			game.Do("click MessagePopup.OnOk", "click LobbyGUIManager.OnMainLobby");
			Assert.Contains("missionButton/m_CompleteCountObjet/m_CompletedLabel \"1\"", game.Screen);
		}
	}

	[Fact]
	public void AMissionRewardOverTheCoinCapGoesToTheMailboxWithText119()
	{
		using (Game game = new Game())
		{
			GameServer.User u = WithMissions(game, (101, 0, 1));
			u.Coin = GameServer.Store.CoinCap - 10;
			game.Login().Do("click LobbyGUIManager.OnMission2", "click LobbyMissionItem.OnReward", "wait 1");
			// The 1000-coin reward does not fit in 10 coins of room, so it goes to the mailbox as
			// a 1000 present with Text(119). The coins are unchanged, and the mission still
			// advances to 102.
			Assert.Equal(Game.Text(119), Popup());
			Assert.Equal(GameServer.Store.CoinCap - 10, u.Coin);
			Assert.Equal(1000, u.Presents.Last().Amount);
			Assert.Equal(new[] { 102 }, u.Missions.Keys);
		}
	}

	[Fact]
	public void TodaysDailyMissionShowsItsProgressGoesToTheServerAndIsMarkedWhenFinished()
	{
		using (Game game = new Game())
		{
			// The server's current daily mission day is set to 1 before login, so the client loads
			// day 1.
			game.Server.Settings.DailyToday = 1;
			GameServer.User u = game.Veteran();
			game.Login();
			DaliyMissionData daily = GameData.Instance.getDailyMiddionData();
			daily.AddMissionValue(DaliyMissionType.MonsterKill, 40);
			GameData.Instance.ServerUpdateDailyMission();
			game.Do("click LobbyGUIManager.OnMission1", "wait 0.5");
			Assert.Equal(7, All<UIDayMission>().Length);
			Assert.Contains("m_DayMissions0/m_Gage/m_valueLabel \"40 / 100\"", game.Screen);
			// Seven day entries show. Day 1's gauge shows the 40 kills against 100 with a 500
			// reward, and entry 1 (day 2) has a target of 3.
			Assert.Contains("m_DayMissions1/m_ValueLabel \"3\"", game.Screen);
			Assert.Contains("m_DayMissions0/m_RewardLabel \"500\"", game.Screen);
			Assert.Equal(40, u.Daily.Single().Value);
			// The other 60 kills bring day 1 to its target of 100. Within a second the server
			// marks it complete and adds a 500 present, and the lobby button and the day's sprite
			// show it as completed.
			daily.AddMissionValue(DaliyMissionType.MonsterKill, 60);
			game.Do("wait 1", "click LobbyGUIManager.OnMainLobby");
			Assert.True(u.Daily.Single().Complete);
			Assert.Equal(500, u.Presents.Last().Amount);
			Assert.True(Get<GameObject>(Game.Find<DailyMissionButton>(), "m_CompletedObjet").activeSelf);
			game.Do("click LobbyGUIManager.OnMission1");
			Assert.True(Get<UISprite>(All<UIDayMission>()[0], "m_CompleteSprite").gameObject.activeSelf);
			Assert.Contains("m_DayMissions0/m_ValueLabel \"100\"", game.Screen);
		}
	}

	[Fact]
	public void ProgressForADayThatIsOverIsRefusedAndTheMissionsReload()
	{
		using (Game game = new Game())
		{
			game.Server.Settings.DailyToday = 1;
			game.Veteran();
			game.Login();
			// The server moves to day 2 after login, so the client's 100 kills for day 1 are
			// refused. The client reloads to day 2, whose entry shows 0 / 3.
			game.Server.Settings.DailyToday = 2;
			GameData.Instance.getDailyMiddionData().AddMissionValue(DaliyMissionType.MonsterKill, 100);
			game.Do("wait 1", "click LobbyGUIManager.OnMission1");
			Assert.Equal(2, GameData.Instance.getDailyMiddionData().GetToday());
			Assert.Contains("m_DayMissions1/m_Gage/m_valueLabel \"0 / 3\"", game.Screen);
		}
	}

	[Fact]
	public void AFacebookPlayerSeesTheFriendAndTheGlobalRanking()
	{
		using (Game game = new Game())
		{
			MeldedorActivity.Account = "acc";
			MeldedorActivity.WithFacebook = true;
			game.Veteran().BestScore = 500;
			// Two friends with Facebook ids and one user without; the player has a score of 500.
			foreach (var (name, fb, score) in new[] { ("F1", "fb-friend-1", 900), ("F2", "fb-friend-2", 300), ("Ace", "", 2000) })
			{
				GameServer.User other = game.Server.Store.NewUser(game.Server.Settings);
				(other.Name, other.FacebookId, other.BestScore) = (name, fb, score);
			}
			game.Login().Do("click LobbyGUIManager.OnRanking", "wait 1");
			// The friend ranking orders 900, 500 and 300. The friends show as "Friend 1" and
			// "Friend 2", not by their stored names, and the player shows as Text(99). Ace has no
			// Facebook id and is left out.
			Assert.Equal(new[] { "Friend 1", Game.Text(99), "Friend 2" }, All<TopRanker>().Select(r => Get<UILabel>(r, "m_nameLabel").text));
			Assert.Equal(new[] { "1", "2", "3" }, All<CloseRanker>().Select(r => Get<UILabel>(r, "m_RankLabel").text));
			Assert.All(All<TopRanker>(), r => Assert.NotNull(Get<UITexture>(r, "m_PhotoTexture").mainTexture));
			UILabel left = Game.Find<RankLeftTime>().GetComponent<UILabel>();
			string before = left.text;
			game.Do("wait 1.5");
			Assert.NotEqual(before, left.text);
			game.Do("click RankingPanel.OnGlobalRank", "wait 1");
			// The global ranking takes the top three of everyone: Ace 2000, Friend 1 900, then the
			// player at 500.
			Assert.Equal(new[] { "Ace", "Friend 1", Game.Text(99) }, All<TopRanker>().Select(r => Get<UILabel>(r, "m_nameLabel").text));
			Assert.Equal("900", Get<UILabel>(All<TopRanker>()[1], "m_scoreLabel").text);
		}
	}

	[Fact]
	public void AGuestIsAskedToLogInGetsTheConnectPanelAndConnectsToTheFriendsRanking()
	{
		using (Game game = new Game())
		{
			MeldedorActivity.WithFacebook = true;
			game.Veteran().BestScore = 1234;
			game.Login().Do("click LobbyGUIManager.OnRanking");
			// A guest opening the ranking gets Text(96) and no panel; OK logs the guest in, so the
			// next open shows the connect panel with the score "1,234" and no rankers.
			Assert.Equal(Game.Text(96), Popup());
			Assert.Null(Game.Find<RankingPanel>());
			game.Do("click MessagePopup.OnOk", "wait 1", "click LobbyGUIManager.OnRanking", "wait 1");
			Assert.False(AndroidBridge.Instance.IsGuest);
			Assert.Contains("m_facebookConnectPanel/m_MyScore \"1,234\"", game.Screen);
			Assert.Empty(All<TopRanker>());
			game.Do("click RankingPanel.OnGlobalRank");
			// Global rank before connecting gives Text(124). After OnFacebookConnect the panel
			// goes away, and since the store has no other users the friend ranking holds only the
			// player.
			Assert.Equal(Game.Text(124), Popup());
			game.Do("click MessagePopup.OnOk", "click RankingPanel.OnFacebookConnect", "wait 1");
			Assert.DoesNotContain("m_facebookConnectPanel", game.Screen);
			Assert.Equal(new[] { Game.Text(99) }, All<TopRanker>().Select(r => Get<UILabel>(r, "m_nameLabel").text));
		}
	}
}
