/*
 * Shows a network message and pauses the game by setting Time.timeScale to 0. On OK, type 0
 * restores normal speed, clears the login state and loads the Title scene; type 1 restores the
 * earlier time scale and hides the popup.
 */
using UnityEngine;

public class GameMessagePopup : MonoBehaviour
{
    [SerializeField]
    private UILabel m_MessageLabel = null;

    private int m_Type = 0;//0-Logout 1-ok

    private float m_beforTimeScale = 0.0f;

    public void ShowNetworkMessage(string message, int type)
    {
        // A visible logout message is never replaced, and a visible message of the same type is
        // not shown again, which also keeps m_beforTimeScale from being overwritten with the
        // paused 0.
        if (gameObject.activeInHierarchy && m_Type == 0)
            return;

        if (gameObject.activeInHierarchy && m_Type == type)
            return;


        m_Type = type;  //0-Logout 1-ok


        gameObject.SetActive(true);

        m_beforTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

        m_MessageLabel.text = message;
    }

    public void OnOK()
    {
        if(m_Type == 0)
        {
            Time.timeScale = 1.0f;
            AndroidBridge.Instance.IsLogin = false;
            Application.LoadLevel("Title");
        }
        else
        {
            Time.timeScale = m_beforTimeScale;
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Escape acts as OK only for non-logout messages and never during a tutorial.
        if (m_Type != 0 && Input.GetKeyDown(KeyCode.Escape))
        {
            if (!TutorialManager.Instance.IsTutorial)
            {
                OnOK();
            }
        }
    }
}
