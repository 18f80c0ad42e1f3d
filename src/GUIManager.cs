/*
 * The run's HUD widgets are reached mostly through static setters that use the one instance
 * registered by Awake and cleared by OnDestroy. Callers must therefore use those statics only
 * while a HUD exists, or the instance field is null. Bars take a 0–1 fill amount, either passed in
 * or computed here from the character's HP, the map's progress or the rank table. Popups, panels
 * and the damage numbers are handed to their own components or pool.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

// The HUD of a run: the in-game counterpart of LobbyGUIManager. The bars (HP, SP, exp, map, fever, active skill, PB),
// coins and score, the on-going missions, the event multipliers, the skill buttons, damage numbers and the messages.
public class GUIManager : MonoBehaviour
{
	[SerializeField]
	UISprite m_hpBar;
	[SerializeField]
	UILabel m_hpLabel;
	[SerializeField]
	UISprite m_spBar;
	[SerializeField]
	UISprite m_expBar;
	[SerializeField]
	UISprite m_mapBar;
	[SerializeField]
	UISprite m_crazyBar;
	[SerializeField]
	UISprite m_activeBar;
	[SerializeField]
	UISprite m_skillSprite;
	[SerializeField]
	UISprite m_pbBar;
	[SerializeField]
	UISprite m_bossHPBar;
	[SerializeField]
	UILabel m_goldLabel;
	[SerializeField]
	GameScoreLabel m_scoreLabel;
	[SerializeField]
	GameMissionPanel m_missionPanel;
	[SerializeField]
	EventMultipleGame m_eventExp;
	[SerializeField]
	EventMultipleGame m_eventCoin;
	[SerializeField]
	GameMessagePopup m_messagePopup;
	[SerializeField]
	GameNoticePanel m_noticePanel;
	[SerializeField]
	DealyDisappearUI m_bossWarnning;
	[SerializeField]
	SpawnPool m_damageNumberPool;
	[SerializeField]
	GameContinuePopup m_continuePopup;
	[SerializeField]
	LevelUpUI m_levelUp;
	[SerializeField]
	TutorialRewardDialog m_tutorialReward;

	/// <summary>
	/// Every static setter and ShowLevelUp go through this reference.
	/// </summary>
	static GUIManager instance;

	public static GUIManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		// Clearing only its own registration leaves alone a HUD that has since registered itself
		// in Awake.
		if (instance == this) {
			instance = null;
		}
	}

	// A run's start: the score and coins from 0, the map and exp bars, the missions going on, the events that last.
	public void InitGame()
	{
		m_scoreLabel.RefleshScore();
		SetGold(0);
		SetMapBar();
		SetExpBar();
		m_missionPanel.InitMission();
		// A badge shows only while its event's end time, in Time.time seconds, is still ahead.
		m_eventExp.gameObject.SetActive(GameData.m_EventExpLeftTime > Time.time);
		m_eventCoin.gameObject.SetActive(GameData.m_EventCoinLeftTime > Time.time);
		m_bossHPBar.gameObject.SetActive(false);
	}

	public static void SetHPBar()
	{
		Character character = GameManager.m_Character;
		// The cast to float comes before the division, so 45 of 120 HP fills 0.375 instead of
		// truncating to 0.
		instance.m_hpBar.fillAmount = (float)character.HP / character.MaxHP;
		instance.m_hpLabel.text = character.HP.ToString();
	}

	public static void SetSPBar()
	{
		instance.m_spBar.fillAmount = GameManager.m_Character.SPRate;
	}

	public static void SetExpBar()
	{
		CharacterData data = GameData.GetCharacterData(GameData.characterNumber);
		// Exp is measured against the exp stored on the row for the next level. With 30 exp toward
		// a row of 120 the fill is 0.25. When no row for the next level is found (isLoaded false),
		// the bar is empty.
		RankData.Row next = GameData.rankData.Find(row => row.level == data.level + 1);
		instance.m_expBar.fillAmount = next.isLoaded ? (float)data.exp / next.exp : 0f;
	}

	public static void SetMapBar()
	{
		instance.m_mapBar.fillAmount = MapManager.Instance.GetMapProgress();
	}

	public static void SetCrazyBar(float rate)
	{
		instance.m_crazyBar.fillAmount = rate;
	}

	public static void SetActiveBar(float rate)
	{
		instance.m_activeBar.fillAmount = rate;
	}

	public static void SetPBBar(float rate)
	{
		instance.m_pbBar.fillAmount = rate;
	}

	// The equipped active skill's button (none without a skill).
	public static void SetSkillSpriteName(int skill)
	{
		// The sprite name is still looked up for the cast value, but a skill number of 0 or below
		// hides the button and its cooldown bar.
		instance.m_skillSprite.spriteName = SkillItem.GetSpriteName((SkillItem.SkillType)skill);
		instance.m_skillSprite.gameObject.SetActive(skill > 0);
		instance.m_activeBar.gameObject.SetActive(skill > 0);
	}

	public static void SetBossHP(int max, int hp, bool show)
	{
		instance.m_bossHPBar.gameObject.SetActive(show);
		// Float division gives the remaining share: 300 of 1200 fills 0.25.
		instance.m_bossHPBar.fillAmount = (float)hp / max;
	}

	public static void SetGold(int gold)
	{
		// The number gets group separators from the current culture, so 12345 shows as 12,345 in
		// English.
		instance.m_goldLabel.text = gold.ToString("#,##0");
	}

	public void AddScore()
	{
		m_scoreLabel.AddScore();
	}

	public void OnPBSkill()
	{
		GameManager.m_Character.UsePBSkill();
	}

	public void OnActiveSkill()
	{
		GameManager.m_Character.UseActiveSkill();
	}

	public void AddDamageNumberUI(Vector3 position, string text)
	{
		// The number is spawned at the origin, and InitData receives the world position it is to
		// show at.
		m_damageNumberPool.Spawn("DamageNumber", Vector3.zero, Quaternion.identity).GetComponent<DamageNumber>().InitData(text, position);
	}

	public void RemoveDamageNumberUI(Transform number)
	{
		m_damageNumberPool.Despawn(number);
	}

	public void ShowBossWarnning()
	{
		m_bossWarnning.ShowUI();
	}

	public void ShowNoticeMessage(string message)
	{
		m_noticePanel.ShowNotice(message);
	}

	// The network is gone: the popup's OK goes back to the title.
	public void ShowNetworkMessage()
	{
		// These three network popups take their message text from the text table by fixed id.
		m_messagePopup.ShowNetworkMessage(TextManager.Instance.Find(t => t.id == 116).text, 0);
	}

	// Keep-alive refusals (GameWebManager.ResponeKeepLive): the popup's OK goes back to the title.
	public void ShowBlockUser()
	{
		m_messagePopup.ShowNetworkMessage(TextManager.Instance.Find(t => t.id == 118).text, 0);
	}

	public void ShowLoginInvailid()
	{
		m_messagePopup.ShowNetworkMessage(TextManager.Instance.Find(t => t.id == 115).text, 0);
	}

	public void ShowTutorialReward(int ruby)
	{
		m_tutorialReward.ShowUI(ruby);
	}

	public void ShowContinue(int count)
	{
		m_continuePopup.ShowContinue(count);
	}

	public static void ShowLevelUp(int hpUp, int attUp)
	{
		instance.m_levelUp.ShowLevelUp(hpUp, attUp);
	}
}
