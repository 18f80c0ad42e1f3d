/*
 * Escape returns to the main lobby, unless the touch block panel is enabled or a message popup is
 * showing.
 */
using UnityEngine;

public class HeroUI : MonoBehaviour {

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!LobbyGUIManager.Instance.isEnableTouchBlockPanel() && !LobbyGUIManager.isShowMessagePopuup())
            {
                LobbyGUIManager.Instance.OnMainLobby();
            }
        }
    }
}
