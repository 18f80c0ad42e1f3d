/*
 * Shows a one-button message. On OK it sends OnTitleMessageOk with the stored type to the caller
 * and then hides itself; without a caller it just hides.
 */
using UnityEngine;

public class TitleMessagePanel : MonoBehaviour {
	
	[SerializeField] UILabel m_messageLabel;
	GameObject m_retObject;
	int m_messageType;

	public void ShowMessage(string strMessage,int type = 0 ,GameObject rObj = null)
	{
		m_retObject = rObj;
		m_messageType = type;
		gameObject.SetActive(true);
		m_messageLabel.text = strMessage;
	}

	public void OnOk()
	{
		if(m_retObject != null)
		{
			m_retObject.SendMessage("OnTitleMessageOk", m_messageType, SendMessageOptions.DontRequireReceiver );
		}
		gameObject.SetActive(false);
	}
}
