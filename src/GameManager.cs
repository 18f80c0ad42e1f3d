using UnityEngine;
using System.Collections;
using PathologicalGames;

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

	const float DRON_HEIGHT = 0.1f;
	const float BOSS_WARNNING_TIME = 3f;
	static readonly Vector3 BOSS_POSITION = new Vector3(0f, 0f, 3f);

	static GameManager instance;
	public static Character m_Character;
	public static Boss m_Boss;
	public GameStage gameStage = GameStage.Lobby;

	// a run's objects: the HUD, the drone's drop box, the characters (by GameData.characterNumber) and the pools
	[SerializeField]
	GUIManager m_gui;
	[SerializeField]
	DropBox m_dropBox;
	[SerializeField]
	GameObject[] m_characterPrefabs;
	[SerializeField]
	SpawnPool m_enemyPool;
	[SerializeField]
	SpawnPool m_itemPool;
	[SerializeField]
	SpawnPool m_bulletPool;
	[SerializeField]
	SpawnPool m_characterBulletPool;
	[SerializeField]
	SpawnPool m_etcPool;
	[SerializeField]
	string m_bossPrefabName;

	int m_score;
	int m_gold;
	int m_pbSkillCount;
	bool m_boss;
	bool m_bossWarnning;
	bool m_bossWarnningShown;

	public SpawnPool EnemyPool { get { return m_enemyPool; } }
	public SpawnPool ItemPool { get { return m_itemPool; } }
	public SpawnPool BulletPool { get { return m_bulletPool; } }
	public SpawnPool CharacterBulletPool { get { return m_characterBulletPool; } }
	public SpawnPool EtcPool { get { return m_etcPool; } }
	public int Score { get { return m_score; } }
	public int MidBossCount { get; set; }
	// the boss fight is on
	public bool Boss { get { return m_boss; } }

	public static GameManager Instance
	{
		get { return instance; }
	}

	public void ChangeGameStage(GameStage stage)
	{
		GameStage before = gameStage;
		gameStage = stage;
		// Only Lobby to Game starts a run. Continue to Game (ContinueGame) resumes it.
		if (stage == GameStage.Game && before == GameStage.Lobby) {
			StartGame();
		} else if (stage == GameStage.Continue) {
			AskContinue();
		} else if (stage == GameStage.Auto) {
			Invoke("ClearStage", CLEAR_TIME);
		} else if (stage == GameStage.Lobby && before != GameStage.Lobby) {
			EndGame();
		}
	}

	// A run from the lobby: the lobby gives way to the HUD, the start map is laid and the chosen character comes.
	void StartGame()
	{
		m_score = m_gold = m_pbSkillCount = m_kill = MidBossCount = 0;
		m_boss = m_bossWarnning = m_bossWarnningShown = false;
		m_continueCount = 0;
		m_startTime = Time.time;
		// Last run's leftovers are despawned before the new map is laid.
		foreach (SpawnPool pool in new SpawnPool[] { m_enemyPool, m_itemPool, m_bulletPool, m_characterBulletPool, m_etcPool }) {
			pool.DespawnAll();
		}
		MapManager.Instance.Init();
		MapManager.Instance.ShowStartMap();
		if (m_Character != null) {
			Destroy(m_Character.gameObject);
		}
		// GameData.characterNumber must index m_characterPrefabs.
		GameObject prefab = m_characterPrefabs[GameData.characterNumber];
		m_Character = Instantiate(prefab).GetComponent<Character>();
		m_Character.name = prefab.name;
		LobbyGUIManager.Instance.gameObject.SetActive(false);
		m_gui.gameObject.SetActive(true);
		m_gui.InitGame();
	}

	public void AddScore(int score)
	{
		m_score += score;
		m_gui.AddScore();
	}

	// Coins picked up: double while the character's double lasts, times the coin event's multiplier while the event lasts.
	public void AddGold(int gold)
	{
		// 10 coins with the double and a multiplier of 3 give 60. The cast truncates: 15 * 1.5
		// gives 22.
		float rate = m_Character.DoubleCoin ? 2f : 1f;
		if (GameData.m_EventCoinLeftTime > Time.time) {
			rate *= GameData.m_EventCoinMultipleValue;
		}
		m_gold += (int)(gold * rate);
		GUIManager.SetGold(m_gold);
	}

	// A kill: counted for the run, and for the MonsterKill mission when it is a field monster's.
	public void AddKill(bool mission)
	{
		m_kill++;
		m_Character.AddExp(KILL_EXP);
		if (mission) {
			GameData.Instance.AddMissionComplete(MissionType.MonsterKill, 1);
		}
	}

	int m_kill;

	// The run's end: the continue prompt, the game over, the stage clear after the victory, back to the lobby.
	const int KILL_EXP = 10;
	const float CLEAR_TIME = 3f;		// the victory run gathers the coins first
	int m_continueCount;
	float m_startTime;

	// A death: the run's coins and exp so far are saved, the map stops and the prompt asks for the next continue's rubies.
	void AskContinue()
	{
		MapManager.Speed = 0f;
		CharacterData data = GameData.GetCharacterData(GameData.characterNumber);
		// The run's coins are added to GameData.Coin only at EndRun, so they are sent here as the
		// sum.
		GameWebManager.Instance.RequestGameDataUpdate(GameData.characterNumber, data.level, data.exp, GameData.Coin + m_gold);
		m_gui.ShowContinue(m_continueCount + 1);
	}

	// The continue is paid: the character revives where it fell, the shots at it go, and the Revival mission counts.
	public void ContinueGame()
	{
		// Counted first; the next prompt asks with m_continueCount + 1.
		m_continueCount++;
		m_bulletPool.DespawnAll();
		ChangeGameStage(GameStage.Game);
		MapManager.SetOriginSpeed();
		m_Character.Revive();
		GameData.Instance.AddMissionComplete(MissionType.Revival, 1);
	}

	public void GameOver()
	{
		EndRun(false);
	}

	void ClearStage()
	{
		EndRun(true);
	}

	// The run's coins, best score and kill are kept and sent with the level and exp (the cleared stage raises the stage).
	void EndRun(bool clear)
	{
		// Whole seconds since StartGame, including time on the continue prompt.
		int playtime = (int)(Time.time - m_startTime);
		GameData.Coin += m_gold;
		GameData.bestScore = Mathf.Max(GameData.bestScore, m_score);
		GameData.bestKill = Mathf.Max(GameData.bestKill, m_kill);
		GameData.Instance.SaveServerWithMonsterKill();
		if (clear) {
			GameWebManager.Instance.RequestClearStage(playtime);
			GameData.stageLevel++;
		} else {
			GameWebManager.Instance.RequestGameOver(playtime);
		}
		// Lobby from Game or Auto runs EndGame.
		ChangeGameStage(GameStage.Lobby);
	}

	// Back to the lobby: the run's objects go and the lobby shows the new state.
	void EndGame()
	{
		// A pending ShowBoss or ClearStage must not fire in the lobby.
		CancelInvoke();
		foreach (SpawnPool pool in new SpawnPool[] { m_enemyPool, m_itemPool, m_bulletPool, m_characterBulletPool, m_etcPool, MapManager.Instance.Pool }) {
			pool.DespawnAll();
		}
		MapManager.SetOriginSpeed();
		Destroy(m_Character.gameObject);
		m_Character = null;
		m_Boss = null;
		DialogEventManager.Instance.NextTutorial();
		m_gui.gameObject.SetActive(false);
		LobbyGUIManager.Instance.gameObject.SetActive(true);
		LobbyGUIManager.Init();
		InitLobby();
	}

	public void AddPBSkillCount()
	{
		m_pbSkillCount++;
	}

	// The drone drops its box just over the character.
	public void ShowDron()
	{
		m_dropBox.InitAppear(m_Character.transform.position + Vector3.up * DRON_HEIGHT);
	}

	// Set when the map reaches the boss distance; the warning waits while the character is in a skill (it shows it after).
	public bool BossWarnning
	{
		get { return m_bossWarnning; }
		set {
			m_bossWarnning = value;
			CharacterState state = m_Character.CharState;
			if (value && state != CharacterState.PBSkill && state != CharacterState.PBSkillMove && state != CharacterState.ActiveSkill) {
				ShowBossWarnning();
			}
		}
	}

	public void ShowBossWarnning()
	{
		// Once per run; StartGame clears the flag.
		if (m_bossWarnningShown) {
			return;
		}
		m_bossWarnningShown = true;
		m_gui.ShowBossWarnning();
		Invoke("ShowBoss", BOSS_WARNNING_TIME);
	}

	// After the warning the boss map and the boss come: the field's enemies and their shots go, the boss faces the character.
	void ShowBoss()
	{
		// The boss is spawned in m_enemyPool, so the field enemies go first.
		m_enemyPool.DespawnAll();
		m_bulletPool.DespawnAll();
		// Cleared so the enemies' LateUpdate stops taking them off the field.
		m_bossWarnning = false;
		m_boss = true;
		MapManager.ShowBossMap();
		Transform boss = m_enemyPool.Spawn(m_bossPrefabName, BOSS_POSITION, Quaternion.Euler(0f, 180f, 0f));
		m_Boss = boss.GetComponent<Boss>();
		boss.SendMessage("initBoss");
	}

	// The boss is beaten: its minions go, its bar goes, the character shows its victory and the run goes on by itself (Auto).
	public void ShowVictoryAni()
	{
		// Walked from the end, so an enemy leaving the pool does not shift the ones still to
		// visit.
		for (int i = m_enemyPool.Count - 1; i >= 0; i--) {
			EnemyBase enemy = m_enemyPool[i].GetComponent<EnemyBase>();
			if (enemy != null) {
				enemy.Disappear();
			}
		}
		GUIManager.SetBossHP(0, 0, false);
		m_Character.GetComponent<Animator>().SetBool("victory", true);
		ChangeGameStage(GameStage.Auto);
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		// Only the instance still registered clears it. A later Awake has already replaced it.
		if (instance == this) {
			instance = null;
		}
	}

	void Start()
	{
		if (gameStage == GameStage.Lobby) {
			InitLobby();
			LobbyGUIManager.Init();
		}
	}

	// The lobby's stage (also after a reenlist): the lobby characters play their lobby animation.
	public static void InitLobby()
	{
		foreach (LobbyCharacter c in FindObjectsOfType<LobbyCharacter>()) {
			c.MainLobbyAnimation();
		}
	}

	// Keep-alive: while the scene runs the server hears from the player, and answers if the login no longer holds (-10, -15).
	const float KEEP_LIVE_TIME = 60f;

	void OnEnable()
	{
		// Disabling stops the coroutine, and each enable starts a new one.
		StartCoroutine(KeepLive());
	}

	IEnumerator KeepLive()
	{
		while (true) {
			yield return new WaitForSeconds(KEEP_LIVE_TIME);
			GameWebManager.Instance.RequestKeepLive();
		}
	}
}
