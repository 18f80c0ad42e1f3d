/*
 * Fills a grid with one cloned item for each ongoing mission in the game data. Finished missions
 * are added before unfinished ones. Awake must run before InitMission because it creates the item
 * list. After layout, the bottom button recounts finished missions from the same data. Escape
 * returns to the main lobby as long as no touch block or popup is showing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LobbyMissionPanel : MonoBehaviour
{
	public GameObject m_OrgMissionItem;
	public MissionDetailButton m_BottomButton;
	
	private List<LobbyMissionItem> m_MissionItemList;
	private ArrayList m_onGoingMissionList;
	
	private void Awake()
	{
		m_MissionItemList = new List<LobbyMissionItem>();
	}

	private void OnEnable()
	{
	}
	
	public void InitMission()
	{
		// Old items are destroyed at once, so every call rebuilds the grid from scratch.
		for(int i=0;i<m_MissionItemList.Count;i++)
		{
			DestroyImmediate(m_MissionItemList[i].gameObject);
		}
		m_MissionItemList.Clear();
		
		var parentTr = transform;

		//달성 미션
        m_onGoingMissionList  = GameData.Instance.GetOnGoingMission();
		for(int i = 0; i < m_onGoingMissionList.Count; i++)
		{
			MissionData.OnGoingMission ongoto = (MissionData.OnGoingMission)m_onGoingMissionList[i];
			MissionData.Mission mission = GameData.Instance.getMissionData(ongoto.id);
			// Level missions use the current character's level as their progress, e.g. level 12
			// against a goal of 10 counts as finished.
			if(mission.type == MissionType.Level)
			{
				CharacterData currentCharacter = GameData.GetCharacterData(GameData.characterNumber);
				ongoto.value = currentCharacter.level;
			}

			if(ongoto.value >= mission.goal_value)
			{
				GameObject go = Instantiate(m_OrgMissionItem, new Vector3(0, 0, 0), Quaternion.identity);
				go.transform.parent = transform;
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				var li = go.GetComponent<LobbyMissionItem>();
				li.InitMission((MissionData.OnGoingMission)m_onGoingMissionList[i]);
				m_MissionItemList.Add(li);
			}
		}

		//달성하지 않은 미션
		for(int i = 0; i < m_onGoingMissionList.Count; i++)
		{
			MissionData.OnGoingMission ongoto = (MissionData.OnGoingMission)m_onGoingMissionList[i];
			MissionData.Mission mission = GameData.Instance.getMissionData(ongoto.id);
			
			// This second pass adds only missions below their goal, so they come after every
			// finished one in the list and in the child order.
			if(ongoto.value < mission.goal_value)
			{
				GameObject go = Instantiate(m_OrgMissionItem, new Vector3(0, 0, 0), Quaternion.identity);
				go.transform.parent = transform;
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				var li = go.GetComponent<LobbyMissionItem>();
				li.InitMission((MissionData.OnGoingMission)m_onGoingMissionList[i]);
				m_MissionItemList.Add(li);
			}
		}
		
		GetComponent<UIGrid>().Reposition();

		// Refreshing here keeps the badge in step with the list that was just built.
		m_BottomButton.refleshCount();
	}

	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && LobbyGUIManager.Instance.isEnableTouchBlockPanel() == false && LobbyGUIManager.isShowMessagePopuup() == false)
		{
			LobbyGUIManager.Instance.OnMainLobby();
		}
	}
}
