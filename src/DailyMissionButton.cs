/*
 * On each enable, shows the completed marker if the lobby's new-mission flag is set, then clears
 * the flag so it shows only once.
 */
using UnityEngine;

public class DailyMissionButton : MonoBehaviour
{
    [SerializeField]
    private GameObject m_CompletedObjet;
    
    void OnEnable()
    {
        if (LobbyGUIManager.m_bDailyMissionNew)
        {
            m_CompletedObjet.SetActive(true);
        }
        else
        {
            m_CompletedObjet.SetActive(false);
        }

        LobbyGUIManager.m_bDailyMissionNew = false;
    }
}
