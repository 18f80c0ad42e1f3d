/*
 * Shows a countdown on the UILabel attached to the same object. SetLeftTime loads a whole-second
 * count and stamps the current time. Each frame, Update subtracts the time since the last stamp,
 * stops at zero and reformats the label through UpdateTime, which picks one of four text templates
 * depending on the size of the count.
 */
using UnityEngine;

public class RankLeftTime : MonoBehaviour {
	UILabel m_label;
	float m_leftTime;
	float m_BeforeTime;

	// Use this for initialization
	void Awake () { 
		m_label = GetComponent<UILabel>();
		m_leftTime = 0f;
	}

	public void SetLeftTime(int leftTime)
	{
		m_leftTime = leftTime;
		m_BeforeTime = Time.time;
		
		UpdateTime();
	}

	// Update is called once per frame
	void Update () {
	
		// Subtracting the time elapsed since the previous stamp and then restamping, rather than
		// counting frames, keeps the countdown tied to game time at any frame rate.
		m_leftTime -= (Time.time - m_BeforeTime);
		m_BeforeTime = Time.time;
		if(m_leftTime < 0f)
		{
			m_leftTime = 0f;
		}
		UpdateTime();
	}

	void UpdateTime()
	{
		if(m_leftTime >= 60 * 60 * 24)
		{
			float lastTime = m_leftTime;
			// Splits off whole days, then hours, then minutes; for example 90061 seconds gives 1
			// day, 1 hour, 1 minute and 1 second.
			int day = (int)(lastTime/(60 * 60 * 24));
			lastTime -= day * 24 * 60 * 60;
			int hour = (int)(lastTime/(60 * 60));
			lastTime -= hour * 60 * 60;
			int min = (int)(lastTime/60);
			lastTime -= min * 60;

			m_label.text = string.Format(TextManager.Instance.Find(t => t.id == 100).text, day, hour, min, (int)lastTime);

		}
		else if(m_leftTime >= 60 * 60)
		{
			float lastTime = m_leftTime;
			int hour = (int)(lastTime/(60 * 60));
			lastTime -= hour * 60 * 60;
			int min = (int)(lastTime/60);
			lastTime -= min * 60;
			
			m_label.text = string.Format(TextManager.Instance.Find(t => t.id == 101).text, hour, min, (int)lastTime);
		}
		else if(m_leftTime >= 60)
		{
			float lastTime = m_leftTime;
			int min = (int)(lastTime/60);
			lastTime -= min * 60;
			
			m_label.text = string.Format(TextManager.Instance.Find(t => t.id == 102).text, min, (int)lastTime);
		}
		else
		{
			float lastTime = m_leftTime;
			m_label.text = string.Format(TextManager.Instance.Find(t => t.id == 103).text, (int)lastTime);
		}
	}
}
