using UnityEngine;

/// <summary>
/// Skill popup.
/// The popup of one skill (opened by SkillItem through LobbyGUIManager.SetSkillPopup): level, description, next-level cost and
/// the skill points; Upgrade raises the level through the server (characters/upgradeskill.json: gold and a skill point, refused
/// when short), Equip makes an active skill (Skill1..Skill4) the one the character uses in a run (characters/equipskill.json).
/// </summary>
public class SkillPopup : MonoBehaviour {

	public UISprite skillIcon;
	public UILabel skillLevel;
	public UILabel skillName;
	public UILabel skillInfo;
	public UILabel skillGold;						// skill upgrade cost
	public UILabel skillPointLabel;					// the character's skill points
	public UILabel fullLevelLabel;					// full level mark
	public GameObject upgradeButton;
	public GameObject equipButton;					// active skills only
	public GameObject equipMark;					// the equipped active skill

	private SkillItem.SkillType skillType;
	private bool waiting = false;

	public void SetSkillPopup(SkillItem.SkillType t) {
		skillType = t;
		waiting = false;
		gameObject.SetActive(true);
		Refresh();
	}

	void Refresh() {
		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );
		int level = SkillItem.GetSkillLevel(characterData, skillType);

		skillIcon.spriteName = SkillItem.GetSpriteName(skillType);
		skillName.text = SkillItem.GetSkillName(skillType);
		skillLevel.text = "LV."+level;
		skillInfo.text = SkillItem.GetSkillInfo(skillType);
		skillPointLabel.text = characterData.skillPoint.ToString();

		// the cost of the next level (current level + 1); at the full level there is no upgrade
		int cost = SkillItem.GetNextLevelCost(skillType, level);
		if(cost >= 0) {
			skillGold.gameObject.SetActive(true);
			fullLevelLabel.gameObject.SetActive(false);
			skillGold.text = cost.ToString();
			upgradeButton.SetActive(true);
		} else {
			skillGold.gameObject.SetActive(false);
			fullLevelLabel.gameObject.SetActive(true);
			upgradeButton.SetActive(false);
		}

		// the PB skill is always on; one of the active skills is equipped
		equipButton.SetActive(skillType != SkillItem.SkillType.PB);
		equipMark.SetActive(skillType != SkillItem.SkillType.PB && characterData.skill == (int)skillType);
	}

	// Upgrade: asks the server; the answer comes back as OnUpgradeComplete or OnUpgradeError.
	public void OnUpgrade() {
		if(waiting) {
			return;
		}
		if(TutorialManager.Instance.IsTutorial && TutorialManager.Instance.GetCurrentEvent() != TutorialManager.EVENT_UPGRADE_SKILL) {
			return;
		}
		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );
		if(SkillItem.GetNextLevelCost(skillType, SkillItem.GetSkillLevel(characterData, skillType)) < 0) {
			return;
		}
		waiting = true;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
		GameWebManager.Instance.RequestUpgradeSkill((int)skillType, gameObject);
		AudioManager.EffectAudioPlay("ui_button_ok_sort", 0f);

		TutorialManager.Instance.NextTutorialWithEvent(TutorialManager.EVENT_UPGRADE_SKILL);
	}

	// Equip: the character uses this active skill from the next run on (the server only stores it).
	public void OnEquip() {
		if(waiting || skillType == SkillItem.SkillType.PB) {
			return;
		}
		if(TutorialManager.Instance.IsTutorial && TutorialManager.Instance.GetCurrentEvent() != TutorialManager.EVENT_EQUIP_SKILL) {
			return;
		}
		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );
		if(characterData.skill != (int)skillType) {
			characterData.skill = (int)skillType;
			GameData.SetCharacterData(GameData.characterNumber, characterData);
			GameWebManager.Instance.RequestEquipSkill((int)skillType);
			LobbyGUIManager.SetSkillItems();
			Refresh();
		}
		AudioManager.EffectAudioPlay("ui_button_ok_sort", 0f);

		TutorialManager.Instance.NextTutorialWithEvent(TutorialManager.EVENT_EQUIP_SKILL);
	}

	public void OnClose() {
		if(waiting || TutorialManager.Instance.IsTutorial) {
			return;
		}
		gameObject.SetActive(false);
		LobbyGUIManager.SetPopup(false);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	// GameWebManager: the server upgraded the skill (CharacterData, skill points and gold are already changed).
	public void OnUpgradeComplete() {
		waiting = false;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetSkillPoint();
		LobbyGUIManager.SetSkillItems();
		Refresh();
	}

	// GameWebManager: the server refused (gold or skill points short, full level) or did not answer; nothing changed.
	public void OnUpgradeError() {
		waiting = false;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) && !waiting && !LobbyGUIManager.isShowMessagePopuup()) {
			OnClose();
		}
	}
}
