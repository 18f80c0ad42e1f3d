using UnityEngine;

// A row of the run's on-going missions (GameMissionPanel): the mission's name and its progress.
public class GameMissionItem : MonoBehaviour
{
	public UILabel m_name;
	public UISprite m_bar;
	public UILabel m_progress;

	public void InitMission(MissionData.OnGoingMission onGoingMission)
	{
		MissionData.Mission mission = GameData.Instance.getMissionData(onGoingMission.id);
		object goal = mission.goal_value;
		if (mission.type == MissionType.Level)
		{
			goal = GameData.rankData.Find(item => item.level == mission.goal_value).name;
		}
		// a mission's name is text 9 + its type
		m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 9 + (int)mission.type).text, goal);
		m_bar.fillAmount = (float)onGoingMission.value / mission.goal_value;
		m_progress.text = string.Format("{0} / {1}", onGoingMission.value, mission.goal_value);
	}
}
