/*
 * Maps the Escape key on the reenlist screen to closing the reenlist popup if it is open, or else
 * going back to the main lobby.
 */
using UnityEngine;

public class ReenlistUI : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Each empty branch swallows Escape while that blocking state holds, and the checks
			// run in this order.
			if(LobbyGUIManager.Instance.isEnableTouchBlockPanel() == true)
			{
			}
			else if(LobbyGUIManager.Instance.isReenlistView() == true)
			{
			}
			else if(LobbyGUIManager.isShowMessagePopuup() == true)
			{
			}
			else if(TutorialManager.Instance.IsTutorial == true)
			{
			}
			else {
				if(LobbyGUIManager.Instance.isOpenReenlistPopup() == false)
				{
					LobbyGUIManager.Instance.OnMainLobby();
				}
				else
				{
					LobbyGUIManager.Instance.OnCloseReenlistPopup();
				}
			}
		}
	}
}
