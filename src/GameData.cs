/*
 * Only the first GameData lives across scene loads. Awake destroys any later copy, and on the
 * first pass builds every data table from a TextAsset of the same name under Resources. Most user
 * state and tables are static fields, while a few tables and the missions sit on the instance
 * reached through GameData.Instance. Character records are kept in a static dictionary keyed by
 * character number, and settings and the event board choices are stored in PlayerPrefs. Text is
 * turned into Base64 AES ciphertext and back with one fixed key and IV.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The game's data across scenes: the user's state, the data tables, the missions and the AES scheme of the server and the tables.
/// </summary>
public class GameData : MonoBehaviour
{
	/// <summary>
	/// Event board ids the user chose not to see again on m_strDay ("M/d/yyyy").
	/// </summary>
	public class EventBoardData
	{
		public string m_strDay;
		public ArrayList m_ids;
	}

	/// <summary>
	/// Both helpers use this same pair, so AES_decrypt only reverses what AES_encrypt produced. AES
	/// needs a 16-byte IV and a 16, 24 or 32-byte key, so changed text must keep a valid UTF-8 byte
	/// length.
	/// </summary>
	private static readonly byte[] AES_KEY = Encoding.UTF8.GetBytes("P2GameDataAESKey0123456789abcdef");
	private static readonly byte[] AES_IV = Encoding.UTF8.GetBytes("P2GameDataAESIV0");

	private static GameData instance = null;
	public static GameData Instance { get { return instance; } }

	// user
	public static int userID = 0;
	public static string Name = null;
	public static string ZepeID = "0";
	public static long Coin = 0;
	public static int ruby = 0;
	public static int characterNumber = 0;
	public static int bestScore = 0;
	public static int bestKill = 0;
	public static int tutorialStep = 0;

	// events: multipliers and the Time.time they end at
	public static float m_EventExpMultipleValue = 1f;
	public static float m_EventCoinMultipleValue = 1f;
	public static float m_EventExpLeftTime = 0f;
	public static float m_EventCoinLeftTime = 0f;

	// tables
	public static AttributeData attributeData;
	public static RankData rankData;
	public static SkillCostData skillCostData;
	public static SkillData skillData;
	public static SkillUpgradeData skillUpgradeData;
	public static MapBlockData mapBlockData;
	public static DialogEventData dialogEventData;
	public static StageEnemyData stageEnemyData;
	public static WayPointData wayPointData;
	private OrgCharData m_orgCharData;
	private StageBossData m_stageBossData;
	private StageLevelData m_stageLevelData;
	private StageMidBossData m_stageMidBossData;
	private MissionData m_missionData;
	/// <summary>
	/// Unlike the other instance tables, this one is built with the object, from no text asset.
	/// </summary>
	private DaliyMissionData m_dailyMissionData = new DaliyMissionData();

	public ArrayList m_eventIDs = new ArrayList();

	/// <summary>
	/// Being static, the records outlast any GameData instance, and only SetCharacterData writes
	/// them.
	/// </summary>
	private static Dictionary<int, CharacterData> m_characterDatas = new Dictionary<int, CharacterData>();

	private void Awake()
	{
		// A second copy, for example from reloading a scene that holds one, is destroyed before it
		// can rebuild the static tables over the first one's data.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		// When an asset is missing, its table's constructor receives the null that LoadText
		// returns after logging.
		attributeData = new AttributeData(LoadText("AttributeData"));
		rankData = new RankData(LoadText("RankData"));
		skillCostData = new SkillCostData(LoadText("SkillCostData"));
		skillData = new SkillData(LoadText("SkillData"));
		skillUpgradeData = new SkillUpgradeData(LoadText("SkillUpgradeData"));
		mapBlockData = new MapBlockData(LoadText("MapBlockData"));
		dialogEventData = new DialogEventData(LoadText("DialogEventData"));
		stageEnemyData = new StageEnemyData(LoadText("StageEnemyData"));
		wayPointData = new WayPointData(LoadText("WayPointData"));
		m_orgCharData = new OrgCharData(LoadText("OrgCharData"));
		m_stageBossData = new StageBossData(LoadText("StageBossData"));
		m_stageLevelData = new StageLevelData(LoadText("StageLevelData"));
		m_stageMidBossData = new StageMidBossData(LoadText("StageMidBossData"));
		m_missionData = new MissionData(LoadText("MissionData"));
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private static string LoadText(string name)
	{
		// Resources.Load searches every Resources folder and returns null when no asset has the
		// name.
		TextAsset asset = Resources.Load<TextAsset>(name);
		if (asset == null)
		{
			Debug.LogError("GameData: no table " + name);
			return null;
		}
		return asset.text;
	}

	#region AES
	private static Aes CreateAes()
	{
		// With CBC and PKCS7 the ciphertext is the UTF-8 length rounded up to the next 16 bytes,
		// plus a full block when it is already aligned. So 20 bytes give 32, and 16 bytes also
		// give 32.
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = AES_KEY;
		aes.IV = AES_IV;
		return aes;
	}

	public string AES_encrypt(string plain)
	{
		byte[] data = Encoding.UTF8.GetBytes(plain);
		using (Aes aes = CreateAes())
		using (ICryptoTransform transform = aes.CreateEncryptor())
		{
			// One TransformFinalBlock call processes the whole input and its padding, and Base64
			// lets the bytes travel as text.
			return Convert.ToBase64String(transform.TransformFinalBlock(data, 0, data.Length));
		}
	}

	public string AES_decrypt(string cipher)
	{
		// FromBase64String throws FormatException on malformed text. The decryptor throws
		// CryptographicException when the padding doesn't check out, as with a truncated or
		// foreign ciphertext.
		byte[] data = Convert.FromBase64String(cipher);
		using (Aes aes = CreateAes())
		using (ICryptoTransform transform = aes.CreateDecryptor())
		{
			return Encoding.UTF8.GetString(transform.TransformFinalBlock(data, 0, data.Length));
		}
	}
	#endregion

	#region user
	/// <summary>
	/// The guest account number this device logs in with: "0" a new guest, "-1" a platform account.
	/// </summary>
	public static string GuestNumber
	{
		get { return PlayerPrefs.GetString("GuestNumber", "0"); }
		set { PlayerPrefs.SetString("GuestNumber", value); }
	}

	public static bool BGMPlay
	{
		// PlayerPrefs stores no bools, so 1 and 0 stand in and any nonzero value reads as true.
		// BGM and effects default on, Muffler off.
		get { return PlayerPrefs.GetInt("BGMPlay", 1) != 0; }
		set { PlayerPrefs.SetInt("BGMPlay", value ? 1 : 0); }
	}

	public static bool EffectPlay
	{
		get { return PlayerPrefs.GetInt("EffectPlay", 1) != 0; }
		set { PlayerPrefs.SetInt("EffectPlay", value ? 1 : 0); }
	}

	public static bool Muffler
	{
		get { return PlayerPrefs.GetInt("Muffler", 0) != 0; }
		set { PlayerPrefs.SetInt("Muffler", value ? 1 : 0); }
	}

	public static CharacterData GetCharacterData(int kind)
	{
		CharacterData data;
		// An unknown number gets a fresh record tagged with that number, which is not stored until
		// passed to SetCharacterData.
		if (!m_characterDatas.TryGetValue(kind, out data))
		{
			data = new CharacterData();
			data.character = kind;
		}
		return data;
	}

	public static void SetCharacterData(int kind, CharacterData data)
	{
		// Overwriting the record's character with the key keeps the dictionary key and the field
		// in agreement.
		data.character = kind;
		m_characterDatas[kind] = data;
	}

	/// <summary>
	/// The current character's stage.
	/// </summary>
	public static int stageLevel
	{
		get { return GetCharacterData(characterNumber).stageLevel; }
		set
		{
			// The record is fetched, changed and stored again, which also creates the entry for a
			// character that had none.
			CharacterData data = GetCharacterData(characterNumber);
			data.stageLevel = value;
			SetCharacterData(characterNumber, data);
		}
	}
	#endregion

	#region events
	public ArrayList GetEventIds()
	{
		return m_eventIDs;
	}

	public void SetEventIds(ArrayList ids)
	{
		// Only the reference is kept, so the caller's later changes to that list show here.
		m_eventIDs = ids;
	}

	public static EventBoardData GetEventBoardData()
	{
		EventBoardData data = new EventBoardData();
		data.m_strDay = PlayerPrefs.GetString("EventBoardDay", "");
		data.m_ids = new ArrayList();
		// An empty saved string splits into one empty piece, which the length check skips; "3,7"
		// gives 3 and 7. int.Parse throws on any piece that isn't a number.
		foreach (string id in PlayerPrefs.GetString("EventBoardIds", "").Split(','))
		{
			if (id.Length > 0)
			{
				data.m_ids.Add(int.Parse(id));
			}
		}
		return data;
	}

	public static void SetEventBoardData(EventBoardData data)
	{
		// This builds the comma string that GetEventBoardData splits, and an empty list is saved
		// as an empty string.
		string[] ids = new string[data.m_ids.Count];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = data.m_ids[i].ToString();
		}
		PlayerPrefs.SetString("EventBoardDay", data.m_strDay);
		PlayerPrefs.SetString("EventBoardIds", string.Join(",", ids));
	}
	#endregion

	#region tables
	public OrgCharData.Row getOrgCharData(int kind)
	{
		return m_orgCharData.Find(row => row.id == kind);
	}

	public StageBossData.BossData getBossData(int stageLevel)
	{
		return m_stageBossData.getBossDataData(stageLevel);
	}

	public StageLevelData.LevelData getStageLevelData(int stageLevel)
	{
		return m_stageLevelData.getLevelData(stageLevel);
	}

	public StageMidBossData.MidBossData getMidBossDataAtDistance(int stageLevel, float distance)
	{
		return m_stageMidBossData.getMidBossDataAtDistance(stageLevel, distance);
	}
	#endregion

	#region missions
	public MissionData.Mission getMissionData(int id)
	{
		return m_missionData.Find(mission => mission.id == id);
	}

	public ArrayList GetOnGoingMission()
	{
		return m_missionData.GetOnGoingMission();
	}

	public MissionData.OnGoingMission AddOnGoingMission(MissionData.Mission mission)
	{
		return m_missionData.AddOnGoingMission(mission);
	}

	public void AddOnGoingMission(int id, int type, int value)
	{
		m_missionData.AddOnGoingMission(id, type, value);
	}

	public void ClearOnGoingMission()
	{
		m_missionData.ClearOnGoingMission();
	}

	public void CompleteOnGoingMission(int id)
	{
		m_missionData.CompleteOnGoingMission(id);
	}

	// Play moves the on-going missions, and today's daily mission for the kills it counts.
	public void AddMissionComplete(MissionType type, int add)
	{
		// MissionType and DaliyMissionType are separate enums, so each kill type is mapped to its
		// same-named daily type by hand. A MidBossKill of 1 adds 1 to both, and types without a
		// match, such as Revival, reach only the mission table.
		m_missionData.AddMissionComplete(type, add);
		if (type == MissionType.MonsterKill) {
			m_dailyMissionData.AddMissionValue(DaliyMissionType.MonsterKill, add);
		} else if (type == MissionType.MidBossKill) {
			m_dailyMissionData.AddMissionValue(DaliyMissionType.MidBossKill, add);
		} else if (type == MissionType.BossKill) {
			m_dailyMissionData.AddMissionValue(DaliyMissionType.BossKill, add);
		}
	}

	public void SaveServerWithMonsterKill()
	{
		m_missionData.SaveServerWithMonsterKill();
	}

	public DaliyMissionData getDailyMiddionData()
	{
		return m_dailyMissionData;
	}

	public void ServerUpdateDailyMission()
	{
		m_dailyMissionData.UpdateServer();
	}
	#endregion
}
