/*
 * Keeps a grid of mail entries cloned from a prefab and rebuilds it from scratch each time a mail
 * list arrives. Receiving all mail blocks touches and sends one request for every mail. When the
 * result comes back, the panel rebuilds the grid from the returned list, shows a message with the
 * count and refreshes gold and ruby. Single entries can be removed through DestroyItem, and Escape
 * returns to the main lobby.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyMailPanel : MonoBehaviour
{
	[SerializeField] private GameObject m_LobbyMailObject;
	private List<LobbyMail> m_LobbyMailList;

	private void Awake()
	{
		if(m_LobbyMailList == null)
		{
			m_LobbyMailList = new List<LobbyMail>();
		}
	}

	public void SetMails(System.Collections.ArrayList mailList)
	{
		// SetMails also creates the list, so it works even if it is called before Awake has run.
		if(m_LobbyMailList == null)
		{
			m_LobbyMailList = new List<LobbyMail>();
		}
		// DestroyImmediate removes the old entries at once, so the Reposition call below lays out
		// only the new children.
		for(int i=0;i<m_LobbyMailList.Count;i++)
		{
			DestroyImmediate(m_LobbyMailList[i].gameObject);
		}
		m_LobbyMailList.Clear();
		
		var parentTr = transform;
		for(int i=0;i<mailList.Count;i++)
		{
			GameObject go = Instantiate(m_LobbyMailObject, new Vector3(0, 0, 0), Quaternion.identity);
			go.transform.parent = transform;
			go.transform.localScale = new Vector3(1f, 1f, 1f);
			var li = go.GetComponent<LobbyMail>();
			// Every element must be a LobbyMail.MailData, or this cast throws
			// InvalidCastException.
			var mailData = (LobbyMail.MailData)mailList[i];
			m_LobbyMailList.Add(li);
			li.SetData(mailData);
		}

		GetComponent<UIGrid>().Reposition();
	}

	#region public Method

	public void OnReceiveAllMail()
	{
		if(m_LobbyMailList.Count <= 0)
		{
			return ;
		}
		LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
		// This panel's object is passed as the target for the reply, and OnReceiveAllMailComplete
		// releases the touch block set above.
		GameWebManager.Instance.RequestReceiveMailAll(gameObject);
	}

	public void OnReceiveAllMailComplete(GameWebManager.TossData tossData)
	{
		//Receive Ok or End
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		
		SetMails((System.Collections.ArrayList)tossData.objectData);
		// The count is taken from the rebuilt list. Zero picks text 74, formatted with state only;
		// otherwise text 75 gets state and count, e.g. 3 mails left fills {1} with 3.
		int mailCount = m_LobbyMailList.Count;
		int state = tossData.paramInt1;

		string message = string.Empty;
		if(mailCount <= 0)
		{
			message = string.Format(TextManager.Instance.Find(p1 => p1.id == 74).text, state);
		}
		else
		{
			message = string.Format(TextManager.Instance.Find(p1 => p1.id == 75).text, state, mailCount);
		}
		LobbyGUIManager.SetMessageNormalPopup(message);
		
		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetRuby();
	}

	/// <summary>
	/// The search compares references; if li is not in the list, nothing is destroyed but the grid
	/// is still repositioned.
	/// </summary>
	public void DestroyItem(LobbyMail li)
	{
		for(int i=0; i<m_LobbyMailList.Count; i++)
		{
			if(li == m_LobbyMailList[i])
			{
				m_LobbyMailList.RemoveAt(i);
				DestroyImmediate(li.gameObject);
				break;
			}
		}
		GetComponent<UIGrid>().Reposition();
	}

	#endregion

	public void Update()
	{
		// Escape acts only while neither the touch block panel nor a message popup is shown.
		if(Input.GetKeyDown(KeyCode.Escape) && LobbyGUIManager.Instance.isEnableTouchBlockPanel() == false && LobbyGUIManager.isShowMessagePopuup() == false)
		{
			LobbyGUIManager.Instance.OnMainLobby();
		}
	}
}
