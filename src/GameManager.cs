using UnityEngine;
using System.Collections;

// The lobby and game scene's manager ("Test"): which stage the scene is in (lobby, a run, ...).
public class GameManager : MonoBehaviour
{
	public enum GameStage
	{
		Lobby,
		Game,
		Auto,
		Continue,
	}

	static GameManager instance;
	public GameStage gameStage = GameStage.Lobby;

	public static GameManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	void Start()
	{
		if (gameStage == GameStage.Lobby) {
			InitLobby();
		}
	}

	public static void InitLobby()
	{
		LobbyGUIManager.Init();
	}
}
