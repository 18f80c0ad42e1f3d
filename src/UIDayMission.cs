/*
 * Fills one day's row in a daily mission list from a DayMissionData: the day label, a target icon
 * chosen by mission type, the reward icon and amount, and a completion mark. Only today's
 * unfinished mission shows a progress gauge; every other day shows just its goal number.
 */
using UnityEngine;

public class UIDayMission : MonoBehaviour {

	[SerializeField] UILabel m_DayLabel;
	[SerializeField] UISprite m_TargetSprite;
	[SerializeField] UILabel m_ValueLabel;
	[SerializeField] DaliyMissionGage m_Gage;
	[SerializeField] UISprite m_RewardIconSprite;
	[SerializeField] UILabel m_RewardLabel;
	[SerializeField] UISprite m_CompleteSprite;

	public void SetData(DaliyMissionData.DayMissionData dayMissionData)
	{
		m_DayLabel.text = string.Format("D-{0}", dayMissionData.day);

		// A type other than the three listed leaves the target sprite unchanged.
		if(dayMissionData.type == DaliyMissionType.BossKill)
		{
			m_TargetSprite.spriteName = "target_boss";
		}
		else if(dayMissionData.type == DaliyMissionType.MidBossKill)
		{
			m_TargetSprite.spriteName = "target_midboss";
		}
		else if(dayMissionData.type == DaliyMissionType.MonsterKill)
		{
			m_TargetSprite.spriteName = "target_monsters";
		}

		// A completed mission shows the plain goal even when it is today's mission.
		if(!dayMissionData.IsComplete() && dayMissionData.day == GameData.Instance.getDailyMiddionData().GetToday())
		{
			m_ValueLabel.gameObject.SetActive(false);
			m_Gage.gameObject.SetActive(true);
			// The gauge fill is progress divided by goal, capped at 1. For example, a value of 15
			// toward a goal of 10 gives 1.5, which is drawn as 1.0, while the text still reads "15
			// / 10".
			float value = (float)dayMissionData.getValue()/(float)dayMissionData.goal;
			if(value > 1.0f)
			{
				value = 1.0f;
			}
			m_Gage.SetData(value, string.Format("{0} / {1}", dayMissionData.getValue(), dayMissionData.goal));
		}
		else
		{
			m_ValueLabel.gameObject.SetActive(true);
			m_Gage.gameObject.SetActive(false);
			m_ValueLabel.text = dayMissionData.goal.ToString();
		}

		if(dayMissionData.rewardType == DaliyMissionRewardType.Coin)
		{
			m_RewardIconSprite.spriteName = "gold_icon_m";
		}
		else if(dayMissionData.rewardType == DaliyMissionRewardType.Gem)
		{
			m_RewardIconSprite.spriteName = "gem_icon_m";
		}
		m_RewardLabel.text = dayMissionData.rewardValue.ToString("#,##0");

		if(dayMissionData.IsComplete() == true)
		{
			m_CompleteSprite.gameObject.SetActive(true);
		}
		else
		{
			m_CompleteSprite.gameObject.SetActive(false);
		}
	}
}
