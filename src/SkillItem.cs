using UnityEngine;

/// <summary>
/// Skill item.
/// One skill slot of the upgrade screen (PB, Skill1..Skill4): its level, description and next-level cost; a tap opens the SkillPopup.
/// </summary>
public class SkillItem : MonoBehaviour {

	// The numbers are the server's skillkind (characters/upgradeskill.json, equipskill.json); CharacterData.skill is 1..4 = Skill1..Skill4.
	public enum SkillType {
		PB = 0, Skill1 = 1, Skill2 = 2, Skill3 = 3, Skill4 = 4
	}

	public UISprite skillIcon;
	public UILabel skillLevel;
	public UILabel skillName;
	public UILabel skillInfo;
	public UILabel skillGold;						// skill upgrade cost
	public UILabel fullLevelLabel;					// full level mark
	public GameObject equipMark;					// the equipped active skill

	private SkillType skillType;

	// Sets the item from the current character.
	public void SetSkillItem(SkillType t) {
		skillType = t;

		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );
		int level = GetSkillLevel(characterData, t);

		skillIcon.spriteName = GetSpriteName(t);
		skillLevel.text = "LV."+level;
		skillName.text = GetSkillName(t);
		skillInfo.text = GetSkillInfo(t);

		// the cost of the next level (current level + 1); none at the full level
		int cost = GetNextLevelCost(t, level);
		if(cost >= 0) {
			skillGold.gameObject.SetActive(true);
			fullLevelLabel.gameObject.SetActive(false);
			skillGold.text = cost.ToString();
		} else {
			skillGold.gameObject.SetActive(false);
			fullLevelLabel.gameObject.SetActive(true);
		}

		equipMark.SetActive(t != SkillType.PB && characterData.skill == (int)t);
	}

	public void OnButtonClick() {
		// In the tutorial only the step that asks for Skill1 opens a popup.
		if(TutorialManager.Instance.IsTutorial) {
			if(TutorialManager.Instance.GetCurrentEvent() != TutorialManager.EVENT_OPEN_SKILL1 || skillType != SkillType.Skill1) {
				return;
			}
		}

		// popup
		LobbyGUIManager.SetPopup(true);
		LobbyGUIManager.SetSkillPopup(skillType);
		AudioManager.EffectAudioPlay("ui_button_ok_sort", 0f);

		TutorialManager.Instance.NextTutorialWithEvent(TutorialManager.EVENT_OPEN_SKILL1);
	}

	public static int GetSkillLevel(CharacterData characterData, SkillType t) {
		switch(t) {
		case SkillType.PB:
			return characterData.pb;
		case SkillType.Skill1:
			return characterData.skillLevel1;
		case SkillType.Skill2:
			return characterData.skillLevel2;
		case SkillType.Skill3:
			return characterData.skillLevel3;
		case SkillType.Skill4:
			return characterData.skillLevel4;
		}
		return 0;
	}

	// The gold to reach level + 1 (SkillCostData, as the server charges it), or -1 at the full level.
	public static int GetNextLevelCost(SkillType t, int level) {
		int index = GameData.skillCostData.FindIndex(item => (item.level == (level+1)));
		if(index == -1) {
			return -1;
		}
		SkillCostData.Row row = GameData.skillCostData[index];
		switch(t) {
		case SkillType.PB:
			return row.pb;
		case SkillType.Skill1:
			return row.skill1;
		case SkillType.Skill2:
			return row.skill2;
		case SkillType.Skill3:
			return row.skill3;
		case SkillType.Skill4:
			return row.skill4;
		}
		return -1;
	}

	// The active skill's description for the current character (SkillData: index 0..3 = Skill1..Skill4); the PB skill has none.
	public static string GetSkillInfo(SkillType t) {
		if(t == SkillType.PB) {
			return "";
		}
		SkillData.Row row = GameData.skillData.Find(item => (item.character == GameData.characterNumber && item.index == ((int)t - 1)));
		if(!row.isLoaded) {
			return "";
		}
		return row.info;
	}

	public static string GetSkillName(SkillType t) {
		if(t == SkillType.PB) {
			return "PB";
		}
		return "SKILL "+(int)t;
	}

	public static string GetSpriteName(SkillType t) {
		if(t == SkillType.PB) {
			return "skill_pb";
		}
		return "skill_"+(int)t;
	}
}
