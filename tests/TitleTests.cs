// The title screen: the start, tap to start, maintenance, sign-in and the login chain, the user name, the exit dialog
// and the notices.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class TitleTests
{
	/// <summary>
	/// Uses activeInHierarchy, so a panel counts as hidden if it or any parent is inactive.
	/// </summary>
	static bool Shown(MonoBehaviour panel) { return panel.gameObject.activeInHierarchy; }

	[Fact]
	public void TheGameStartsAtTheTitleWithItsTouchPrompt()
	{
		using (Game game = new Game())
		{
			// Game starts the Title scene by default; the Korean test passes start: false to avoid
			// this.
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.Contains("Title/touch alpha", game.Screen);
		}
	}

	[Fact]
	public void BackKeyOpensTheExitDialogAndASecondBackClosesIt()
	{
		using (Game game = new Game())
		{
			Title title = Game.Find<Title>();
			// Escape toggles the exit panel: the first press opens it and the second closes it.
			game.Do("key Escape");
			Assert.True(Shown(title.m_ExitPanel));
			game.Do("key Escape");
			Assert.False(Shown(title.m_ExitPanel));
		}
	}

	[Fact]
	public void TheLobbyShowsTheTablesAndTexts()
	{
		using (Game game = new Game())
		{
			game.Veteran();
			game.Login();
			// the character's name (Text), its base HP (CharacterData) and the first rank's name (RankData)
			Assert.Contains("characterLabel \"Tarantula\"", game.Screen);
			// Only the start of the HP label is matched, so any text after the base HP is allowed.
			Assert.Contains("characterHPAttLabel \"1000", game.Screen);
			Assert.Contains("chevronName \"Private I\"", game.Screen);
		}
	}

	[Fact]
	public void ATapInTheTopOrBottomBandDoesNothing()
	{
		using (Game game = new Game())
		{
			// Taps near the bottom and top edges must not start a login. No user is created and
			// the touch prompt stays active.
			game.Do("tap 0.5 0.95", "tap 0.5 0.05", "wait 1");
			Assert.Empty(game.Server.Store.Users);
			Assert.True(Game.Find<Title>().touchScreen.gameObject.activeInHierarchy);
		}
	}

	[Fact]
	public void MaintenanceShowsItsNoticeAndStopsTheLogin()
	{
		using (Game game = new Game())
		{
			// With maintenance on, the tap shows the exit notice panel with the server's
			// maintenance title and contents. The login stops before any user is created.
			game.Server.Settings.Maintenance = true;
			game.Server.Settings.MaintenanceTitle = "Closed today";
			game.Do("tap", "wait 1");
			Assert.True(Shown(Game.Find<Title>().m_ExitNoticePanel));
			Assert.Contains("\"Closed today\"", game.Screen);
			Assert.Contains("\"" + game.Server.Settings.MaintenanceContents + "\"", game.Screen);
			Assert.Empty(game.Server.Store.Users);
		}
	}

	[Fact]
	public void ANewGuestSignsInNamesItselfAndReachesTheLobby()
	{
		using (Game game = new Game())
		{
			// The server's events are cleared before this login.
			game.Server.Settings.Events.Clear();
			game.Do("tap", "wait 2");
			Assert.True(Shown(Game.Find<Title>().m_userNamePanel));
			// The typed name is submitted from the name panel. Reaching the Test scene means the
			// login finished, and the client's id, guest number and name must match the single
			// user the server created.
			game.Do("type Neo", "click Title.OnInputUserName", "wait 3");
			Assert.Equal("Test", Application.loadedLevelName);
			GameServer.User user = game.Server.Store.Users.Values.Single();
			Assert.Equal("Neo", user.Name);
			Assert.Equal(user.Id, GameData.userID);
			Assert.Equal(user.Guest, GameData.GuestNumber);
			Assert.Equal("Neo", GameData.Name);
		}
	}

	[Fact]
	public void TheLoginChainFillsGameDataAndASecondStartIsTheSamePlayer()
	{
		// Both games share one server and one prefs file, so the second start reads the identity
		// saved by the first. Assert.Single then shows that no second account was made. The file
		// is deleted after both games are disposed.
		string prefs = System.IO.Path.GetTempFileName();
		using (GameServer.Server server = GameServer.Server.Start(0))
		{
			GameServer.User user;
			using (Game first = new Game(server: server, prefsFile: prefs))
			{
				user = first.Veteran("Twice");
				user.Coin = 4321;
				user.Ruby = 12;
				user.BestScore = 777;
				user.Characters[0].Level = 3;
				first.Login();
				Assert.Equal(user.Id, GameData.userID);
				Assert.Equal(4321, GameData.Coin);
				Assert.Equal(12, GameData.ruby);
				Assert.Equal(777, GameData.bestScore);
				Assert.Equal(3, GameData.GetCharacterData(0).level);
				// The event coin multiplier and the opened event page come from the server's event
				// settings, which the login applies.
				Assert.Equal(2f, GameData.m_EventCoinMultipleValue);
				Assert.Contains("http://203.0.113.10/p2/eventBoards/viewevent?id=1", MeldedorActivity.Opened);
				Assert.Contains("goldLabel0 \"4,321\"", first.Screen);
			}
			using (Game second = new Game(server: server, prefsFile: prefs))
			{
				second.Login();
				Assert.Equal(user.Id, GameData.userID);
				Assert.Single(server.Store.Users);
			}
		}
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void WithAnAccountSetTheSignInIsThatAccountsPlayer()
	{
		using (Game game = new Game())
		{
			// The sign-in account matches the user's ZepeId. GuestNumber is deleted so that no
			// guest identity is left, and the client then reports a non-guest with GuestNumber
			// "-1".
			MeldedorActivity.Account = "acc-7";
			GameServer.User user = game.Veteran("Acc");
			user.ZepeId = "acc-7";
			PlayerPrefs.DeleteKey("GuestNumber");
			game.Login();
			Assert.False(AndroidBridge.Instance.IsGuest);
			Assert.Equal("acc-7", AndroidBridge.Instance.ZepeUID);
			Assert.Equal(user.Id, GameData.userID);
			Assert.Equal("-1", GameData.GuestNumber);
		}
	}

	[Fact]
	public void TheUserNameIsCheckedHereAndByTheServer()
	{
		using (Game game = new Game())
		{
			game.Server.Store.NewUser(game.Server.Settings).Name = "Taken";
			Title title = Game.Find<Title>();
			// The name "A" and the eleven-letter "TooLongName" both fail the client's length check
			// (Text 8). "Al Bo" fails for its space (Text 10). "Taken" passes the client but the
			// server refuses it as already used (Text 9), keeping the name panel open. Only
			// "Fresh" logs in.
			game.Do("tap", "wait 2", "type A", "click Title.OnInputUserName");
			Assert.Contains(Game.TitleText(8), game.Screen);
			game.Do("click TitleMessagePanel.OnOk", "type TooLongName", "click Title.OnInputUserName");
			Assert.Contains(Game.TitleText(8), game.Screen);
			game.Do("click TitleMessagePanel.OnOk", "type Al Bo", "click Title.OnInputUserName");
			Assert.Contains(Game.TitleText(10), game.Screen);
			game.Do("click TitleMessagePanel.OnOk", "type Taken", "click Title.OnInputUserName", "wait 1");
			Assert.Contains(Game.TitleText(9), game.Screen);
			Assert.True(Shown(title.m_userNamePanel));
			game.Do("click TitleMessagePanel.OnOk", "type Fresh", "click Title.OnInputUserName", "wait 3");
			Assert.Equal("Test", Application.loadedLevelName);
			Assert.NotNull(game.Server.Store.ByName("Fresh"));
		}
	}

	[Fact]
	public void TheExitDialogShowsTheBannerAndQuitsThroughTheExitAdOrCloses()
	{
		using (Game game = new Game())
		{
			Title title = Game.Find<Title>();
			game.Do("key Escape");
			// Opening the exit dialog loads the banner image and its link from the server.
			Assert.Equal(1, ExitBannerManager.Instance.BigBannerImage.width);
			Assert.StartsWith("http://game-server.example/", ExitBannerManager.Instance.LinkUrl);
			game.Do("click Title.OnExitCancel");
			Assert.False(Shown(title.m_ExitPanel));
			Assert.False(Host.QuitRequested);
			// Quitting through OK shows Tapjoy's AppExit placement before the quit is requested,
			// while Cancel only closes the panel.
			game.Do("key Escape", "click Title.OnExitOk");
			Assert.Contains("AppExit", TapjoyUnity.Tapjoy.Shown);
			Assert.True(Host.QuitRequested);
		}
	}

	[Fact]
	public void ABlockedAccountGetsTheBlockNoticeAndIsLoggedOutOnOk()
	{
		using (Game game = new Game())
		{
			MeldedorActivity.Account = "acc-blocked";
			// The blocked account's login shows notice texts 13 and 12. OK clears the saved
			// sign-in session and returns to the touch screen without quitting.
			game.Server.Store.NewUser(game.Server.Settings, "acc-blocked").Blocked = true;
			Title title = Game.Find<Title>();
			game.Do("tap", "wait 1");
			Assert.Contains("\"" + Game.TitleText(13) + "\"", game.Screen);
			Assert.Contains("\"" + Game.TitleText(12) + "\"", game.Screen);
			game.Do("click Title.OnExitOk", "wait 0.5");
			Assert.False(Shown(title.m_ExitNoticePanel));
			Assert.Equal("", PlayerPrefs.GetString("android.signin.session", ""));
			Assert.True(title.touchScreen.gameObject.activeInHierarchy);
			Assert.False(Host.QuitRequested);
		}
	}

	[Fact]
	public void AnOldVersionGetsTheVersionNotice()
	{
		using (Game game = new Game())
		{
			// Raising the server's minimum version above the client's stops the login with texts
			// 14 and 15, before any user is created.
			game.Server.Settings.MinVersion = 15;
			game.Do("tap", "wait 1");
			Assert.Contains("\"" + Game.TitleText(14) + "\"", game.Screen);
			Assert.Contains("\"" + Game.TitleText(15) + "\"", game.Screen);
			Assert.Empty(game.Server.Store.Users);
		}
	}

	[Fact]
	public void WithoutNetworkTheGameSaysSoAndSwallowsTheNextTap()
	{
		using (Game game = new Game())
		{
			// With no network, the tap shows Text 17. Network is restored before OK, and the touch
			// that ends right after OK is swallowed, so no user appears. Only the next tap logs
			// in.
			Application.internetReachability = NetworkReachability.NotReachable;
			game.Do("tap");
			Assert.Contains("\"" + Game.TitleText(17) + "\"", game.Screen);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			game.Do("click TitleMessagePanel.OnOk");
			Input.SetTouch(new Vector2(640, 360), TouchPhase.Ended);
			game.Do("wait 1");
			Assert.Empty(game.Server.Store.Users);
			game.Do("tap", "wait 1");
			Assert.Single(game.Server.Store.Users);
		}
	}

	[Fact]
	public void ALoginTheServerRefusesReturnsToTheTitleAndForgetsAnUnknownGuest()
	{
		using (Game game = new Game())
		{
			// The saved guest number 999 is unknown to the server, which refuses the login. The
			// client then deletes the key, so GetString returns its "forgotten" default.
			PlayerPrefs.SetString("GuestNumber", "999");
			game.Do("tap", "wait 1");
			Assert.True(Game.Find<Title>().touchScreen.gameObject.activeInHierarchy);
			Assert.Equal("forgotten", PlayerPrefs.GetString("GuestNumber", "forgotten"));
			Assert.Equal("Title", Application.loadedLevelName);
		}
	}

	// A proxy where the game server's address answers a web host's page; the maintenance check answers as usual.
	static HttpListener WebPage()
	{
		// Binding to port 0 lets the system pick a free port, which is read and released so that
		// the HttpListener can take it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		HttpListener web = new HttpListener();
		// The "*" host lets the listener accept proxied requests whatever Host they name.
		web.Prefixes.Add("http://*:" + port + "/");
		web.Start();
		Task.Run(() =>
		{
			while (web.IsListening)
			{
				HttpListenerContext c = web.GetContext();
				// Requests for the maintenance check host get a JSON answer, so that check passes.
				// Every other request, including the login, gets an HTML page.
				byte[] page = Encoding.UTF8.GetBytes(c.Request.Url.Host == "check.maintenance.example" ? " {\"code\":\"1\"}" : "<html>It works!</html>");
				c.Response.OutputStream.Write(page, 0, page.Length);
				c.Response.Close();
			}
		});
		// Setting HTTP_PROXY sends the game's HTTP requests to this listener. Disposing the
		// listener at the end of the test stops it, and the loop condition ends the loop.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + port);
		return web;
	}

	[Fact]
	public void ALoginAnswerThatIsNotJsonReturnsToTheTitleAndTheNextTapLogsIn()
	{
		using (Game game = new Game())
		using (HttpListener web = WebPage())
		{
			Title title = Game.Find<Title>();
			game.Do("tap", "wait 1");
			Assert.True(title.touchScreen.gameObject.activeInHierarchy);
			Assert.False(title.StateLabel.gameObject.activeInHierarchy);
			// After the HTML answer, the client is back at the touch screen with the state label
			// hidden. Pointing the proxy at the real game server lets the next tap log in and
			// create one user.
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + game.Server.Port);
			game.Do("tap", "wait 1");
			Assert.Single(game.Server.Store.Users);
		}
	}

	[Fact]
	public void ARefusedSignInSaysSoAndItsOkLogsOutToTheTitle()
	{
		using (Game game = new Game())
		{
			// The client reports a refused sign-in with Text 16. Its OK clears the saved session,
			// hides the message panel and returns to the touch screen without creating a user.
			MeldedorActivity.Refused = true;
			PlayerPrefs.SetString("android.signin.session", "acc-old");
			Title title = Game.Find<Title>();
			game.Do("tap", "wait 1");
			Assert.Contains("\"" + Game.TitleText(16) + "\"", game.Screen);
			game.Do("click TitleMessagePanel.OnOk", "wait 0.5");
			Assert.False(Shown(title.m_MessagePanel));
			Assert.Equal("", PlayerPrefs.GetString("android.signin.session", ""));
			Assert.True(title.touchScreen.gameObject.activeInHierarchy);
			Assert.Empty(game.Server.Store.Users);
		}
	}

	[Fact]
	public void OnAKoreanDeviceTheTitleAndTheLobbyShowTheKoreanTexts()
	{
		// Starting without the title lets the system language be set first. The scenes are then
		// registered and Title is loaded by hand.
		using (Game game = new Game(start: false))
		{
			Application.systemLanguage = SystemLanguage.Korean;
			Scenes.Register();
			Application.LoadLevel("Title");
			Host.Run(0.5f);
			// A user with no name makes the login ask for one, so the Korean length message can be
			// checked before "Kim" is accepted and the lobby shows the Korean character name.
			game.Veteran().Name = null;
			game.Do("tap", "wait 2", "type A", "click Title.OnInputUserName");
			Assert.Contains("\"이름은 2~7자여야 합니다.\"", game.Screen);
			game.Do("click TitleMessagePanel.OnOk", "type Kim", "click Title.OnInputUserName", "wait 3");
			Assert.Equal("Test", Application.loadedLevelName);
			Assert.Contains("\"타란툴라\"", game.Screen);
		}
	}
}
