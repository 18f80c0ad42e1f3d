/*
 * Renders one lobby mail entry from MailData, counts down its remaining time each frame, and
 * claims its reward through the web manager. SetData must run first, because Update, setLeftTime
 * and the click handlers all read the stored m_Data. The entry asks its parent to remove it with a
 * "DestroyItem" message carrying this component in three cases: when the time runs out, after a
 * successful claim, and on error code 2.
 */
using UnityEngine;

public class LobbyMail : MonoBehaviour
{
	public class MailData
	{
		public int m_ID;//받은 메일 ID
		public int m_Type;//보상 타입
		public double m_leftTime;//남은 시간
		public string m_Message;//내용
		public string m_Sender;//보낸 사람
		public int m_value;//보상 값
		public bool m_isNew;//받은지 24시간 안되었으면 true
	}

	[SerializeField] private UISprite m_newSprite;
	[SerializeField] private UILabel m_senderLabel;
	[SerializeField] private UILabel m_senderOnlyLabel;
	[SerializeField] private UILabel m_leftTimeLabel;
	[SerializeField] private UILabel m_messageLabel;
	[SerializeField] private UISprite m_itemIcon;
	
	private MailData m_Data;

	public void SetData(MailData mailData)
	{
		m_Data = mailData;
		string typeMessage = string.Empty;
		// Type 0 pays gold and type 1 pays ruby; for example, a value of 12345 reads "12,345
		// Gold". Any other type leaves the reward text empty and the icon unchanged.
		switch(mailData.m_Type)
		{
		case 0:
			typeMessage = string.Format("{0} Gold", mailData.m_value.ToString("#,##0"));
			m_itemIcon.spriteName = "gold_72x72";
			break;
		case 1:
			typeMessage = string.Format("{0} Ruby", mailData.m_value.ToString("#,##0"));
			m_itemIcon.spriteName = "gem_72x72";
			break;
		}

		// New mail shows the badge and uses the sender label next to it; older mail uses the
		// standalone sender label instead.
		if(mailData.m_isNew)
		{
			m_newSprite.gameObject.SetActive(true);
			m_senderLabel.gameObject.SetActive(true);
			m_senderOnlyLabel.gameObject.SetActive(false);
			m_senderLabel.text = mailData.m_Sender;
		}
		else
		{
			m_newSprite.gameObject.SetActive(false);
			m_senderLabel.gameObject.SetActive(false);
			m_senderOnlyLabel.gameObject.SetActive(true);
			m_senderOnlyLabel.text = mailData.m_Sender;
		}		
		
		setLeftTime();

		//message
		m_messageLabel.text = string.Format("{0}\n{1}", mailData.m_Message, typeMessage);
	}

	void Update()
	{
		// Counting stops once the time reaches zero, so the expiry path in setLeftTime fires only
		// on the frame the value crosses zero.
		if(m_Data.m_leftTime > 0f)
		{
			m_Data.m_leftTime -= Time.deltaTime;
			setLeftTime();
		}
	}

	private void setLeftTime()
	{
		string leftTime = string.Empty;

		m_leftTimeLabel.color = new Color(1f, 1f, 1f);
		// Shows the largest whole unit: 7265 seconds gives 2 through text 66, 150 gives 2 through
		// text 67, and 45 gives 45 through text 68. A running countdown turns the label reddish.
		if(m_Data.m_leftTime > 0f)
		{
			int lsec = (int)m_Data.m_leftTime;
			int time = lsec/3600;
			m_leftTimeLabel.color = new Color(0.93f, 0.3f, 0.39f);
			if(time > 0)
			{
				leftTime = string.Format(TextManager.Instance.Find(p => p.id == 66).text, time);
			}
			else
			{
				int mtime = lsec/60;
				if(mtime > 0)
				{
					leftTime = string.Format(TextManager.Instance.Find(p => p.id == 67).text, mtime);
				}
				else
				{
					leftTime = string.Format(TextManager.Instance.Find(p => p.id == 68).text, lsec);
				}
			}
			m_leftTimeLabel.text = leftTime;
		}
		else
		{
			// SetData also reaches this directly when the mail arrives with no time left, so such
			// mail is removed at once.
			transform.parent.SendMessage("DestroyItem", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	#region click

	public void OnReward()
	{
		// The touch block is lifted again in OnRewardComplete and OnRewardError.
		LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
		GameWebManager.Instance.RequestReceiveMail(m_Data.m_ID, gameObject);
	}

	public void OnRewardComplete()
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		string message = string.Empty;
		if(m_Data.m_Type == 0)
		{
			message = string.Format(TextManager.Instance.Find(p1 => p1.id == 72).text, m_Data.m_value.ToString("#,##0"));
		}
		else if(m_Data.m_Type == 1)
		{
			message = string.Format(TextManager.Instance.Find(p1 => p1.id == 73).text, m_Data.m_value.ToString("#,##0"));
		}
		LobbyGUIManager.SetMessageNormalPopup(message);

		transform.parent.SendMessage("DestroyItem", this, SendMessageOptions.DontRequireReceiver);

		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetRuby();
	}

	public void OnRewardError(int error)
	{		
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);

		if(error == 2)
		{
			transform.parent.SendMessage("DestroyItem", this, SendMessageOptions.DontRequireReceiver);
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(p1 => p1.id == 69).text);
		}
		else if(error == 3)
		{
			string message = string.Empty;
			if(m_Data.m_Type == 0)
			{
				// Reports how far the balance plus this reward goes past the constant; for
				// example, a balance of 9999999000 with a 1999 reward gives 1,000.
				long overvalue = GameData.Coin + m_Data.m_value - 9999999999;
				message = string.Format(TextManager.Instance.Find(p1 => p1.id == 70).text, overvalue.ToString("#,##0"));
			}
			else if(m_Data.m_Type == 1)
			{
				long overvalue = GameData.ruby + m_Data.m_value - 999999;
				message = string.Format(TextManager.Instance.Find(p1 => p1.id == 71).text, overvalue.ToString("#,##0"));
			}
			LobbyGUIManager.SetMessageNormalPopup(message);
		}

		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetRuby();
	}
	#endregion
}
