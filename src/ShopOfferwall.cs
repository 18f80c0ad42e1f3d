/*
 * Opens the Tapjoy offerwall on request, and sends Escape back to the main lobby unless touch is
 * blocked or a message popup is showing.
 */
using UnityEngine;

public class ShopOfferwall : MonoBehaviour {
	public void OnShowOfferwall()
	{
		TapjoyManager.Instance.ShowOfferwall();
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(LobbyGUIManager.Instance.isEnableTouchBlockPanel() == true)
			{

			}
			else if(LobbyGUIManager.isShowMessagePopuup() == true)
			{
				
			}			
			else{
				LobbyGUIManager.Instance.OnMainLobby();
			}
		}
	}

}
