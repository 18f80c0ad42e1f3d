using UnityEngine;

public class ShopPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(LobbyGUIManager.Instance.isEnableTouchBlockPanel() == true)
			{
				
			}
			else if(LobbyGUIManager.isShowMessagePopuup() == true)
			{
			}
			else if(LobbyGUIManager.Instance.isShowAdPopup())
			{
			}
			else
			{
				LobbyGUIManager.Instance.OnMainLobby();
			}
		}

	}
}
