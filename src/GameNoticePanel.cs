/*
 * Shows a message and hides itself after 3 seconds of scaled time; calling ShowNotice again
 * restarts the timer.
 */
using UnityEngine;

public class GameNoticePanel : MonoBehaviour 
{
    [SerializeField]
    private UILabel m_noticeLabel = null;

    private float m_notiTime = 0.0f;    

    public void ShowNotice(string message)
    {
        m_noticeLabel.text = message;
        gameObject.SetActive(true);
        m_notiTime = 0.0f;
    }

    void Start()
    {

    }

	void Update () 
    {
        m_notiTime += Time.deltaTime;

        if(m_notiTime >= 3.0f)
        {
            gameObject.SetActive(false);
        }
	}
}
