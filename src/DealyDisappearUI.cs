/*
 * Hides its GameObject once m_daleyMaxTime seconds of scaled time have passed since ShowUI, 3
 * seconds by default.
 */
using UnityEngine;

public class DealyDisappearUI : MonoBehaviour
{
    public float m_daleyMaxTime = 3.0f;

    private float m_daleyTime;

	void Start () 
	{
	
	}
	
	void Update () 
	{
        m_daleyTime += Time.deltaTime;

        if(m_daleyTime >= m_daleyMaxTime)
        {
            gameObject.SetActive(false);
        }
	}

    public void ShowUI()
    {
        // Resetting before activation restarts the countdown even if the object is already
        // visible.
        m_daleyTime = 0.0f;
        gameObject.SetActive(true);
    }

}
