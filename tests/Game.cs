// A test's game: the program started anew in this process, as `dotnet run --project start` starts it, with the
// server stand-in in-process on a free port and the game's requests sent to it through HTTP_PROXY.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public readonly GameServer.Server Server;
	readonly string prefs;
	readonly bool ownServer, ownPrefs;

	public Game(bool start = true, GameServer.Server server = null, string prefsFile = null)
	{
		// A Game disposes only the server and prefs file it made itself. Two Games in turn can
		// therefore share both, as a restart on one device does.
		ownServer = server == null;
		ownPrefs = prefsFile == null;
		Server = server ?? GameServer.Server.Start(0);
		// WWW builds a new HttpClient whenever HTTP_PROXY changes, so each Game's requests reach
		// its own server's port.
		Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + Server.Port);
		prefs = prefsFile ?? Path.GetTempFileName();
		PlayerPrefs.FilePath = prefs;
		Host.Reset(typeof(Title).Assembly);
		Debug.Sink = null;
		Debug.Lines.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.systemLanguage = SystemLanguage.English;
		MeldedorActivity.Account = null;
		MeldedorActivity.EventNotToday = false;
		MeldedorActivity.Opened.Clear();
		MeldedorActivity.WithFacebook = MeldedorActivity.PaidForTest = MeldedorActivity.Refused = false;
		TapjoyUnity.Tapjoy.Earned = 0;
		TapjoyUnity.Tapjoy.VideoAvailable = UnityEngine.Advertisements.Advertisement.Ready = true;
		// With start false, every static is reset but no scene is loaded.
		if (!start) return;
		Scenes.Register();
		Application.LoadLevel("Title");
		Host.Run(0.5f);
	}

	/// <summary>A typed action, as the player types it into the start.</summary>
	public Game Do(params string[] lines)
	{
		foreach (string line in lines) Player.Do(line, TextWriter.Null);
		return this;
	}

	public string Screen { get { return Player.Show(); } }
	public string Log { get { return string.Join("\n", Debug.Lines); } }
	public static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>A player who has played before: named, past the tutorial, and this device's guest.</summary>
	public GameServer.User Veteran(string name = "Vet")
	{
		GameServer.User u = Server.Store.NewUser(Server.Settings);
		u.Name = name;
		u.TutorialStep = 3;
		// The saved guest number is what ties this device to the new user at login.
		PlayerPrefs.SetString("GuestNumber", u.Guest);
		return u;
	}

	public static string TitleText(int id) { return TitleTextManager.Instance.Find(t => t.id == id).text; }
	public static string Text(int id) { return TextManager.Instance.Find(t => t.id == id).text; }

	/// <summary>Taps to start and waits for the login chain and the loading to reach the lobby.</summary>
	public Game Login()
	{
		Do("tap 0.5 0.5", "wait 3");
		// The lobby is the level named Test.
		Assert.Equal("Test", Application.loadedLevelName);
		return this;
	}

	public void Dispose()
	{
		if (ownServer) Server.Dispose();
		if (ownPrefs) File.Delete(prefs);
	}
}
