using UnityEngine;

// The HUD's continue prompt after a death: going on costs rubies, more with each continue of the run (users/gamecontinue.json);
// the server's answer revives the character (GameContinue), too few rubies (GameContinueError) or giving up ends the run.
public class GameContinuePopup : MonoBehaviour
{
	const int RUBY_PER_CONTINUE = 10;

	[SerializeField]
	UILabel m_costLabel;
	[SerializeField]
	UILabel m_rubyLabel;

	int m_count;
	bool m_waiting;

	public void ShowContinue(int count)
	{
		m_count = count;
		m_waiting = false;
		m_costLabel.text = (count * RUBY_PER_CONTINUE).ToString();
		m_rubyLabel.text = GameData.ruby.ToString();
		gameObject.SetActive(true);
	}

	public void OnContinue()
	{
		if (m_waiting) {
			return;
		}
		m_waiting = true;
		GameWebManager.Instance.RequestGameContinue(m_count, gameObject);
	}

	public void OnGiveUp()
	{
		if (m_waiting) {
			return;
		}
		gameObject.SetActive(false);
		GameManager.Instance.GameOver();
	}

	void GameContinue()
	{
		gameObject.SetActive(false);
		GameManager.Instance.ContinueGame();
	}

	void GameContinueError()
	{
		m_waiting = false;
		OnGiveUp();
	}
}
