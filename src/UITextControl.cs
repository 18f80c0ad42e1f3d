using UnityEngine;

/// <summary>
/// A label whose text comes from the text table (TextManager) by id.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UITextControl : MonoBehaviour {

	private UILabel label;
	private int textId = 0;

	// Shows the text of this id. Callers may set it while the label is still inactive (before Awake), so the label is looked up here.
	public void SetTextId(int id) {
		textId = id;
		if(label == null) {
			label = GetComponent<UILabel>();
		}
		label.text = TextManager.Instance.Find(t => t.id == textId).text;
	}
}
