using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameMissionPanel : MonoBehaviour 
{
	public GameObject m_OrgMissionItem;
	List<GameMissionItem> m_MissionItemList;
	ArrayList m_onGoingMissionList;

	void Awake()
	{
		m_MissionItemList = new List<GameMissionItem>();
	}

	void OnEnable()
	{
	}

	public void InitMission()
	{
		for(int i = 0; i < m_MissionItemList.Count; i ++)
		{
			DestroyImmediate(m_MissionItemList[i].gameObject);
		}
		m_MissionItemList.Clear();

		m_onGoingMissionList = GameData.Instance.GetOnGoingMission();

		CharacterData charData = GameData.GetCharacterData(GameData.characterNumber);


		for(int i = 0;i < m_onGoingMissionList.Count; i ++)
		{
			MissionData.OnGoingMission mission = (MissionData.OnGoingMission)m_onGoingMissionList[i];
			MissionData.Mission misssionData = GameData.Instance.getMissionData(mission.id);
			if(mission.type == MissionType.Level)
			{
				mission.value = charData.level;
			}
			else if(mission.type == MissionType.PBSkillLevel)
			{
				mission.value = charData.pb;
			}
			float missioinAch = mission.value/(float)misssionData.goal_value;
			if(missioinAch >= 1f)
			{
				continue;
			}

			GameObject _newMissionItem = Instantiate(m_OrgMissionItem, new Vector3(0f,0f,0f), Quaternion.identity);
			_newMissionItem.transform.parent = transform;
			_newMissionItem.transform.localScale = new Vector3(1, 1, 1);

			GameMissionItem missionItem = _newMissionItem.GetComponent<GameMissionItem>();
			missionItem.InitMission((MissionData.OnGoingMission)m_onGoingMissionList[i]);
			m_MissionItemList.Add(missionItem);
		}

		transform.GetComponent<UIGrid>().Reposition();

		GameData.Instance.SaveServerWithMonsterKill();
	}

}
