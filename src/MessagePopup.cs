/*
 * Shows a message with either an OK button or Yes/No buttons and handles the answer according to
 * an okType code. SetMessage must be called first: it activates the popup and records the type and
 * the object to notify. OnOk and OnCancel close the popup, clear the lobby's popup flag, and for
 * types 2 and 3 forward the choice to that object through SendMessage. Pressing Escape acts as
 * Cancel.
 */
using UnityEngine;

public class MessagePopup : MonoBehaviour
{
    public UILabel messageLabel;
    public GameObject OkObject;
    public GameObject YseObject;
    public GameObject NoObject;

    int m_okType = 0;
    public int GetType()
    {
        return m_okType;
    }

    GameObject m_reObject = null;

    public void SetMessage(string message, int btnType, int okType = 0, GameObject reObject = null)
    {
        m_reObject = reObject;
        gameObject.SetActive(true);
        messageLabel.text = message;
        m_okType = okType;
        // A btnType of 0 shows only OK; any other value shows Yes and No.
        if (btnType == 0)
        {
            OkObject.SetActive(true);
            YseObject.SetActive(false);
            NoObject.SetActive(false);
        }
        else
        {
            OkObject.SetActive(false);
            YseObject.SetActive(true);
            NoObject.SetActive(true);
        }
    }

    public void OnOk()
    {
        if (m_okType == 0)
        {
            gameObject.SetActive(false);
            LobbyGUIManager.SetMessagePopup(false);
        }
        else if (m_okType == 1)
        {
            // Type 1 grants 1000 coins and refreshes the gold display. It then reuses this popup
            // for a plain OK message, so the popup stays open.
            GameData.Coin += 1000L;
            LobbyGUIManager.SetGold();
            SetMessage(TextManager.Instance.Find(t1 => t1.id == 31).text, 0);
        }
        else if (m_okType == 2)
        {
            gameObject.SetActive(false);
            LobbyGUIManager.SetMessagePopup(false);
            m_reObject.SendMessage("OnOk", SendMessageOptions.DontRequireReceiver);
        }

        AudioManager.EffectAudioPlay("dropsound", 0.0f);
    }

    public void OnCancel()
    {
        gameObject.SetActive(false);
        LobbyGUIManager.SetMessagePopup(false);
        AudioManager.EffectAudioPlay("dropsound", 0.0f);

        if (m_okType == 2)
        {
            m_reObject.SendMessage("OnCancel", SendMessageOptions.DontRequireReceiver);
        }
        else if (m_okType == 3)
        {
            m_reObject.SendMessage("BackToTitle", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnCancel();
        }
    }
}
