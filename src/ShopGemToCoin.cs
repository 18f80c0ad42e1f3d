/*
 * Exchanges a fixed gem price for a fixed coin amount in the shop. OnExchange checks the balance
 * and the coin cap, then asks for confirmation through a message popup that reports back to this
 * object. OnOk then blocks touch and sends the request, and the server's answer arrives at
 * OnExchangeComplete or OnExchangeError.
 */
using UnityEngine;


public class ShopGemToCoin : MonoBehaviour {

	[SerializeField] int m_Coin;
	[SerializeField] int m_Gem;
	/// <summary>
	/// A value of 1 marks the popup as an insufficient-gems notice, so OnOk sends nothing; 0 lets
	/// OnOk proceed.
	/// </summary>
	int m_Oktype; 

	public void OnExchange(){

		if(GameData.ruby < m_Gem)
		{
			TapjoyManager.Instance.PlacementRequest("InsufficientCurrency", true);
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(t1 => t1.id == 86).text, 0, MessagePopupType.OPENSHOP, gameObject);
			m_Oktype = 1;
			return;
		}
		// Caps the total at 9,999,999,999 coins; for example, 9,999,999,000 plus 1,000 would
		// exceed it and is refused.
		if(GameData.Coin + m_Coin > 9999999999)
		{
			m_Oktype = 0;
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(t1 => t1.id == 87).text, 0, 0, null);
			return;
		}
		string strCoin = m_Coin.ToString("#,##0");
		string strRuby = m_Gem.ToString("#,##0");
		string message = string.Format(TextManager.Instance.Find(t1 => t1.id == 89).text, strRuby, strCoin);
		m_Oktype = 0;
		LobbyGUIManager.SetMessageNormalPopup(message, 1, MessagePopupType.OPENSHOP, gameObject);

	}

	public void OnExchangeComplete(int coin)
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		string strCoin = m_Coin.ToString("#,##0");
		string strRuby = m_Gem.ToString("#,##0");
		string message = string.Format(TextManager.Instance.Find(t1 => t1.id == 90).text, strRuby, strCoin);
		m_Oktype = 0;
		LobbyGUIManager.SetMessageNormalPopup(message , 0, 0, null);
		
		// Refreshes the gold and ruby displays once the exchange is reported done.
		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetRuby();
	}
	public void OnExchangeError(int error)
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		if(error == 0)
		{
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(t1 => t1.id == 86).text, 0, MessagePopupType.OPENSHOP, gameObject);
			m_Oktype = 1;
		}
		else if(error == 1)
		{
			m_Oktype = 0;
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(t1 => t1.id == 87).text, 0, 0, null);
		}
	}

	public void OnOk(){
		if(m_Oktype == 1) return;
		LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
		GameWebManager.Instance.RequestExchangeGemToCoin(m_Gem, gameObject);
	}
	public void OnCancel(){
		if(m_Oktype == 1)
		{
		}
	}

}
