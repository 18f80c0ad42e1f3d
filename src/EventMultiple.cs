/*
 * Shows an event multiplier label for experience (kind 1) or coins (kind 2), formatted from a text
 * entry on enable, and hides itself once Time.time reaches the matching end time in GameData.
 */
using UnityEngine;

public class EventMultiple : MonoBehaviour
{
    [SerializeField]
    private int m_EventKind = 0;

    [SerializeField]
    private UILabel m_MultipleLabel = null;

    void OnEnable()
    {
        // Any other kind gets an empty label and is hidden by Update on its first frame.
        if (m_EventKind == 1)
        {
            string strFormat = TextManager.Instance.Find(t => t.id == 78).text;
            m_MultipleLabel.text = string.Format(strFormat, GameData.m_EventExpMultipleValue);
        }
        else if (m_EventKind == 2)
        {
            string strFormat = TextManager.Instance.Find(t => t.id == 79).text;
            m_MultipleLabel.text = string.Format(strFormat, GameData.m_EventCoinMultipleValue);
        }
        else
        {
            m_MultipleLabel.text = string.Empty;
        }
    }

    void Update()
    {
        if(m_EventKind == 1)
        {
            // The end time is compared with Time.time, seconds since startup; an end of 120 hides
            // the label from 120 seconds on.
            if(GameData.m_EventExpLeftTime <=  Time.time)
            {
                gameObject.SetActive(false);
            }
        }
        else if (m_EventKind == 2)
        {
            if (GameData.m_EventCoinLeftTime <= Time.time)
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
