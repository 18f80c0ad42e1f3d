/*
 * Counts a score label up toward GameManager's score. AddScore only moves the goal, and Update
 * advances the shown value by one step each time more than 0.01 seconds have built up.
 */
using UnityEngine;

public class GameScoreLabel : MonoBehaviour {

    private UILabel m_Label;

    private int m_GoalScore;
    private int m_CurrentScore;

    private float m_scoreTime;

	void Awake() 
    {
        m_Label = gameObject.GetComponent<UILabel>();

        m_GoalScore = 0;
        m_CurrentScore = 0;
	}	

	void Start () 
    {
	
	}
	
	void Update () 
    {
        if(m_GoalScore > m_CurrentScore)
        {

            m_scoreTime += Time.deltaTime;

            if (m_scoreTime > 0.01f)
            {

                // The step shrinks as the gap closes. Counting from 0 to 350, it adds 100 twice to
                // reach 200, then 10 up to 330, where the gap of 20 is no longer above 20, then 1
                // at a time to 350.
                if (m_GoalScore - m_CurrentScore > 200)
                {
                    m_CurrentScore += 100;
                }
                else if (m_GoalScore - m_CurrentScore > 20)
                {
                    m_CurrentScore += 10;
                }
                else
                {
                    ++m_CurrentScore;
                }



                m_Label.text = m_CurrentScore.ToString();
                m_scoreTime = 0.0f;
            }

        }
        else if(m_GoalScore < m_CurrentScore)
        {
            // If the goal falls below the shown value, the label snaps to the current score
            // instead of counting down.
            RefleshScore();
            m_scoreTime = 0.0f;
        }
        else
        {
            m_scoreTime = 0.0f;
        }
	}


    /// <summary>
    /// Sets the label, goal and shown value to the current score at once, without counting.
    /// </summary>
    public void RefleshScore() 
    {
        m_Label.text = GameManager.Instance.Score.ToString();

        m_GoalScore = GameManager.Instance.Score;
        m_CurrentScore = GameManager.Instance.Score;
    }


    public void AddScore()
    {
        m_GoalScore = GameManager.Instance.Score;
    }
}
