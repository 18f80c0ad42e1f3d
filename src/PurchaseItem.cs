/*
 * Sells a ruby pack identified by m_ItemCode. It refuses when the rubies would take the balance
 * above 999999; otherwise it shows a confirmation popup with m_Currency and the ruby amount. OnOk
 * starts the payment with this object as the callback target.
 */
using UnityEngine;

public class PurchaseItem : MonoBehaviour
{
	[SerializeField] private string m_ItemCode;
	[SerializeField] private float m_Currency;

	public void OnPurchase()
	{
		int gem = PayraizManager.Instance.GetItemRuby(m_ItemCode);
		if(gem + GameData.ruby > 999999)
		{
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(p1 => p1.id == 88).text);
			return ;
		}

		string message = string.Format(TextManager.Instance.Find(p1 => p1.id == 91).text, m_Currency, gem);
		LobbyGUIManager.SetMessageNormalPopup(message, 1, MessagePopupType.OPENSHOP, gameObject);
	}

	public void OnOk()
	{
		//구글 결제 process Start
		PayraizManager.Instance.PayGoogle(m_ItemCode, gameObject);
	}

	public void OnCancel()
	{
		// do nothing
	}

	public void OnPurchaseComplete()
	{
		// Lifts the touch block and reports the price and the ruby amount.
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		int ruby = PayraizManager.Instance.GetItemRuby(m_ItemCode);
		string message = string.Format(TextManager.Instance.Find(p1 => p1.id == 92).text, m_Currency, ruby);
		LobbyGUIManager.SetMessageNormalPopup(message);
	}

	public void OnPurchaseError()
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
	}
}
