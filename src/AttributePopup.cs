using UnityEngine;

/// <summary>
/// Attribute popup.
/// The upgrade popup of one attribute (opened by AttributeItem through LobbyGUIManager.SetAttributePopup): level, description
/// and next-level cost; OK upgrades it through the server (characters/upgradeattribute.json), which refuses when the gold is short.
/// </summary>
public class AttributePopup : MonoBehaviour {

	public UISprite attributeIcon;
	public UILabel attributeLevel;
	public UILabel attributeName;
	public UITextControl attributeInfo;
	public UILabel attributeGold;					// attribute upgrade cost
	public UILabel fullLevelLabel;					// full level mark
	public GameObject okButton;

	private AttributeItem.AttributeType attributeType;
	private bool waiting = false;

	public void SetAttributePopup(AttributeItem.AttributeType t) {
		attributeType = t;
		waiting = false;
		gameObject.SetActive(true);
		Refresh();
	}

	void Refresh() {
		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );
		switch(attributeType) {
		case AttributeItem.AttributeType.Power:
			attributeIcon.spriteName = "item_power";
			attributeName.text = "POWER";
			attributeInfo.SetTextId(4);
			break;
		case AttributeItem.AttributeType.Shield:
			attributeIcon.spriteName = "s_icon";
			attributeName.text = "SHIELD";
			attributeInfo.SetTextId(5);
			break;
		case AttributeItem.AttributeType.Lucky:
			attributeIcon.spriteName = "item_lucky";
			attributeName.text = "LUCKY";
			attributeInfo.SetTextId(6);
			break;
		case AttributeItem.AttributeType.Double:
			attributeIcon.spriteName = "item_double";
			attributeName.text = "DOUBLE";
			attributeInfo.SetTextId(7);
			break;
		case AttributeItem.AttributeType.Crazy:
			attributeIcon.spriteName = "item_crazy";
			attributeName.text = "CRAZY";
			attributeInfo.SetTextId(8);
			break;
		}
		int level = GetLevel(characterData);
		attributeLevel.text = "LV."+level;

		// the cost of the next level (current level + 1); at the full level there is no next row and no upgrade
		int cost = GetNextLevelCost(level);
		if(cost >= 0) {
			attributeGold.gameObject.SetActive(true);
			fullLevelLabel.gameObject.SetActive(false);
			attributeGold.text = cost.ToString();
			okButton.SetActive(true);
		} else {
			attributeGold.gameObject.SetActive(false);
			fullLevelLabel.gameObject.SetActive(true);
			okButton.SetActive(false);
		}
	}

	int GetNextLevelCost(int level) {
		int index = GameData.attributeData.FindIndex(item => (item.level == (level+1)));
		if(index == -1) {
			return -1;
		}
		AttributeData.Row row = GameData.attributeData[index];
		switch(attributeType) {
		case AttributeItem.AttributeType.Power:
			return row.power;
		case AttributeItem.AttributeType.Shield:
			return row.shield;
		case AttributeItem.AttributeType.Lucky:
			return row.lucky;
		case AttributeItem.AttributeType.Double:
			return row.doubleVal;
		case AttributeItem.AttributeType.Crazy:
			return row.crazy;
		}
		return -1;
	}

	// OK: asks the server for the upgrade; the answer comes back as UpgradeComplete or UpgradeError.
	public void OnOk() {
		if(waiting) {
			return;
		}
		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );
		if(GetNextLevelCost(GetLevel(characterData)) < 0) {
			return;
		}
		waiting = true;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
		GameWebManager.Instance.RequestUpgradeAttribute((int)attributeType, gameObject);
		AudioManager.EffectAudioPlay("ui_button_ok_sort", 0f);
	}

	public void OnClose() {
		if(waiting) {
			return;
		}
		gameObject.SetActive(false);
		LobbyGUIManager.SetPopup(false);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	// GameWebManager: the server upgraded the attribute (CharacterData and gold are already changed).
	public void UpgradeComplete() {
		waiting = false;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetAttributeItems();
		Refresh();
	}

	// GameWebManager: the server refused (not enough gold, full level) or did not answer; nothing changed.
	public void UpgradeError() {
		waiting = false;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
	}

	int GetLevel(CharacterData characterData) {
		switch(attributeType) {
		case AttributeItem.AttributeType.Power:
			return characterData.poewer;
		case AttributeItem.AttributeType.Shield:
			return characterData.shield;
		case AttributeItem.AttributeType.Lucky:
			return characterData.lucky;
		case AttributeItem.AttributeType.Double:
			return characterData.dou;
		case AttributeItem.AttributeType.Crazy:
			return characterData.crazy;
		}
		return 0;
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) && !waiting && !LobbyGUIManager.isShowMessagePopuup()) {
			OnClose();
		}
	}
}
