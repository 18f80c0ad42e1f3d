/*
 * In-game multiplier label: on enable it writes the experience (kind 1) or coin (kind 2)
 * multiplier as, for example, "x 2", and it has no timer to hide itself.
 */
using UnityEngine;

public class EventMultipleGame : MonoBehaviour
{
    [SerializeField]
    private int m_EventKind = 0;

    [SerializeField]
    private UILabel m_MultipleLabel = null;

    void OnEnable()
    {
        if (m_EventKind == 1)
        {
            m_MultipleLabel.text = string.Format("x {0}", GameData.m_EventExpMultipleValue);
        }
        else if (m_EventKind == 2)
        {
            m_MultipleLabel.text = string.Format("x {0}", GameData.m_EventCoinMultipleValue);
        }
        else
        {
            m_MultipleLabel.text = string.Empty;
        }
    }
}
