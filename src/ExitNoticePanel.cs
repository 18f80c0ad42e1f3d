/*
 * Shows a notice panel in one of three modes: server-supplied maintenance text, a blocked-user
 * notice or a blocked-version notice. Each mode sets the title and body, sets the logout flag and
 * resets the scroll view. Only the blocked-user mode sets m_bLogOut to true, and callers read it
 * through IsLogOut.
 */
using UnityEngine;

public class ExitNoticePanel : MonoBehaviour
{
    [SerializeField]
    private UILabel m_TitleLable = null;
    [SerializeField]
    private UILabel m_NoticeLabel = null;

    [SerializeField]
    private UIScrollView m_ScrollView = null;

    private bool m_bLogOut = false;

    public void ShowMaintenance(string strTitle, string strContents)
    {
        gameObject.SetActive(true);
        m_TitleLable.text = strTitle;
        m_NoticeLabel.text = strContents;

        m_bLogOut = false;

        // Resetting after the text changes makes a long notice start from the scroll view's reset
        // position, not where the last one was left.
        m_ScrollView.ResetPosition();
    }

    public void ShowBlockUserNotice()
    {
        gameObject.SetActive(true);

        m_TitleLable.text = TitleTextManager.Instance.Find(t=>t.id == 13).text;
        m_NoticeLabel.text = TitleTextManager.Instance.Find(t=>t.id == 12).text;

        m_bLogOut = true;
        m_ScrollView.ResetPosition();
    }

    public void ShowBlockVersion()
    {
        gameObject.SetActive(true);

        m_TitleLable.text = TitleTextManager.Instance.Find(t=>t.id == 14).text;
        m_NoticeLabel.text = TitleTextManager.Instance.Find(t=>t.id == 15).text;

        m_bLogOut = false;
        m_ScrollView.ResetPosition();
    }


    public bool IsLogOut()
    {
        return m_bLogOut;
    }


}
