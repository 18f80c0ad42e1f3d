/*
 * Each time it is enabled, counts the ongoing missions whose progress has reached their goal,
 * shows that number on a badge, and hides the badge when the count is zero.
 */
using UnityEngine;

public class MissionButton : MonoBehaviour
{
	[SerializeField] private GameObject m_CompleteCountObjet;
	[SerializeField] private UILabel m_CompletedLabel;
	
	private void OnEnable()
	{
        System.Collections.ArrayList missionList  = GameData.Instance.GetOnGoingMission();
        
        int completeCount = 0;
        
        for(int i = 0; i < missionList.Count; i++)
        {
            MissionData.OnGoingMission ongoto = (MissionData.OnGoingMission)missionList[i];
            MissionData.Mission mission = GameData.Instance.getMissionData(ongoto.id);
            
            //Level 미션인경우
            if(mission.type == MissionType.Level)
            {
                // Level missions take their progress from the current character's level, read
                // before the goal check.
                CharacterData currentCharacter = GameData.GetCharacterData(GameData.characterNumber);
                ongoto.value = currentCharacter.level;
            }
            
            if(ongoto.value >= mission.goal_value)
            {
                ++completeCount;
            }
        }
        // The daily-mission flag adds one; for example, two finished missions plus the flag show
        // "3".
        if (LobbyGUIManager.m_bDailyMissionNew) {
            ++completeCount;
        }

        if(completeCount > 0)
        {
            m_CompleteCountObjet.SetActive(true);
            m_CompletedLabel.text = completeCount.ToString();
        }
        else
        {
            m_CompleteCountObjet.SetActive(false);
        }
	}
}
