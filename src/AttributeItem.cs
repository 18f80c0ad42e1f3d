using UnityEngine;

/// <summary>
/// Attribute item.
/// 속성 항목
/// </summary>
public class AttributeItem : MonoBehaviour {

	public enum AttributeType {
		Power = 1, Shield, Lucky, Double, Crazy
	}

	public UISprite attributeIcon;
	public UILabel attributeLevel;
	public UILabel attributeName;
	public UITextControl attributeInfo;
	public UILabel attributeGold;					// 속성 업글 비용 
	
	public BoxCollider2D collider;
	public UILabel fullLevelLabel;					// 속성 업글 완료 표시 레이블 

	private AttributeType attributeType;

	// 속성 항목 셋팅 
	public void SetAttributeItem(AttributeType t) {
		attributeType = t;

		CharacterData characterData = GameData.GetCharacterData( GameData.characterNumber );

		int nextAttributeTableIndex = 0;
		switch(t) {
		case AttributeType.Power:
			attributeIcon.spriteName = "item_power";
			attributeLevel.text = "LV."+characterData.poewer;
			attributeName.text = "POWER";
			attributeInfo.SetTextId(4);

			// 다음 레벨의 업글 비용 표시 (현재 레벨 + 1)
			nextAttributeTableIndex = GameData.attributeData.FindIndex(item => (item.level == (characterData.poewer+1)));
			if(nextAttributeTableIndex != -1) {
				attributeGold.gameObject.SetActive(true);
				fullLevelLabel.gameObject.SetActive(false);
				attributeGold.text = GameData.attributeData[nextAttributeTableIndex].power.ToString();
				collider.enabled = true;
			} 
			// 최대 레벨이면 다음 레벨의 속성 데이터가 없으므로 풀레벨 표시
			else {
				collider.enabled = true;
				attributeGold.gameObject.SetActive(false);
				fullLevelLabel.gameObject.SetActive(true);
			}
			break;
		case AttributeType.Shield:
			attributeIcon.spriteName = "s_icon";
			attributeLevel.text = "LV."+characterData.shield;
			attributeName.text = "SHIELD";
			attributeInfo.SetTextId(5);

			// 다음 레벨의 업글 비용 표시 (현재 레벨 + 1)
			nextAttributeTableIndex = GameData.attributeData.FindIndex(item => (item.level == (characterData.shield+1)));
			if(nextAttributeTableIndex != -1) {
				attributeGold.gameObject.SetActive(true);
				fullLevelLabel.gameObject.SetActive(false);
				attributeGold.text = GameData.attributeData[nextAttributeTableIndex].shield.ToString();
				collider.enabled = true;
			} 
			// 최대 레벨이면 다음 레벨의 속성 데이터가 없으므로 풀레벨 표시
			else {
				collider.enabled = true;
				attributeGold.gameObject.SetActive(false);
				fullLevelLabel.gameObject.SetActive(true);
			}
			break;
		case AttributeType.Lucky:
			attributeIcon.spriteName = "item_lucky";
			attributeLevel.text = "LV."+characterData.lucky;
			attributeName.text = "LUCKY";
			attributeInfo.SetTextId(6);

			// 다음 레벨의 업글 비용 표시 (현재 레벨 + 1)
			nextAttributeTableIndex = GameData.attributeData.FindIndex(item => (item.level == (characterData.lucky+1)));
			if(nextAttributeTableIndex != -1) {
				attributeGold.gameObject.SetActive(true);
				fullLevelLabel.gameObject.SetActive(false);
				attributeGold.text = GameData.attributeData[nextAttributeTableIndex].lucky.ToString();
				collider.enabled = true;
			}
			// 최대 레벨이면 다음 레벨의 속성 데이터가 없으므로 풀레벨 표시
			else {
				collider.enabled = true;
				attributeGold.gameObject.SetActive(false);
				fullLevelLabel.gameObject.SetActive(true);
			}
			break;
		case AttributeType.Double:
			attributeIcon.spriteName = "item_double";
			attributeLevel.text = "LV."+characterData.dou;
			attributeName.text = "DOUBLE";
			attributeInfo.SetTextId(7);

			// 다음 레벨의 업글 비용 표시 (현재 레벨 + 1)
			nextAttributeTableIndex = GameData.attributeData.FindIndex(item => (item.level == (characterData.dou+1)));
			if(nextAttributeTableIndex != -1) {
				attributeGold.gameObject.SetActive(true);
				fullLevelLabel.gameObject.SetActive(false);
				attributeGold.text = GameData.attributeData[nextAttributeTableIndex].doubleVal.ToString();
				collider.enabled = true;
			} 
			// 최대 레벨이면 다음 레벨의 속성 데이터가 없으므로 풀레벨 표시
			else {
				collider.enabled = true;
				attributeGold.gameObject.SetActive(false);
				fullLevelLabel.gameObject.SetActive(true);
			}
			break;
		case AttributeType.Crazy:
			attributeIcon.spriteName = "item_crazy";
			attributeLevel.text = "LV."+characterData.crazy;
			attributeName.text = "CRAZY";
			attributeInfo.SetTextId(8);

			// 다음 레벨의 업글 비용 표시 (현재 레벨 + 1)
			nextAttributeTableIndex = GameData.attributeData.FindIndex(item => (item.level == (characterData.crazy+1)));
			if(nextAttributeTableIndex != -1) {
				attributeGold.gameObject.SetActive(true);
				fullLevelLabel.gameObject.SetActive(false);
				attributeGold.text = GameData.attributeData[nextAttributeTableIndex].crazy.ToString();
				collider.enabled = true;
			} 
			// 최대 레벨이면 다음 레벨의 속성 데이터가 없으므로 풀레벨 표시
			else {
				collider.enabled = true;
				attributeGold.gameObject.SetActive(false);
				fullLevelLabel.gameObject.SetActive(true);
			}
			break;

		}
	}
	
	public void OnButtonClick() {
		// 팝업 
		LobbyGUIManager.SetPopup(true);
		LobbyGUIManager.SetAttributePopup(attributeType);
        AudioManager.EffectAudioPlay("ui_button_ok_sort", 0f);
	}
}
