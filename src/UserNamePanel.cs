using UnityEngine;

// The title screen's nickname entry.
public class UserNamePanel : MonoBehaviour
{
	public UIInput m_input;

	public void ShowPanel()
	{
		gameObject.SetActive(true);
	}

	public string GetInputName()
	{
		return m_input.value;
	}
}
