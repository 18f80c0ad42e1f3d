/*
 * Builds the daily mission grid as rows of three slots made from a prefab, filled from GameData's
 * daily mission list, and sets the notice text. InitMission destroys all earlier rows before it
 * creates new ones, then asks the UITable to lay them out a moment later. Update returns to the
 * main lobby on Escape unless the touch-block panel or a message popup is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyMissionPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_DailyLineObject;

    [SerializeField]
    UILabel m_NoticeLabel;

    private List<DailyMissionLinePanel> m_DailyMissionLineList;

    void Awake()
    {
        if(m_DailyMissionLineList == null)
            m_DailyMissionLineList = new List<DailyMissionLinePanel>();        
    }	

    public void InitMission()
    {
        // This repeats Awake's check, so a call that comes before Awake still finds a list.
        if (m_DailyMissionLineList == null)
            m_DailyMissionLineList = new List<DailyMissionLinePanel>();

        for (int i = 0; i < m_DailyMissionLineList.Count; ++i)
        {
            // DestroyImmediate removes old rows at once, so they are gone before new rows are
            // added under the same parent.
            DestroyImmediate(m_DailyMissionLineList[i].gameObject);
        }

        m_DailyMissionLineList.Clear();



        DaliyMissionData dailyMission = GameData.Instance.getDailyMiddionData();

        ArrayList dayMissionArray = dailyMission.getDayMissionDataArray();

        for(int i=0; i<dayMissionArray.Count; ++i)
        {
            DaliyMissionData.DayMissionData dayMissionData = (DaliyMissionData.DayMissionData)dayMissionArray[i];

            // Slot i goes to row i / 3, position i % 3; for example, 7 missions fill rows 0 and 1
            // and put only slot 0 in row 2.
            int iLineIndex = i / 3;

            // i rises by one each pass, so a row is created exactly when its first slot is
            // reached.
            if(m_DailyMissionLineList.Count < iLineIndex+1)
            {  //줄관리
                GameObject dayMissionLineObject = GameObject.Instantiate(m_DailyLineObject, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
                dayMissionLineObject.transform.parent = this.transform;
                // Scale is reset after parenting, because changing the parent keeps the world
                // scale rather than the prefab's local scale.
                dayMissionLineObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                DailyMissionLinePanel newMissionLine = dayMissionLineObject.GetComponent<DailyMissionLinePanel>();
                newMissionLine.Init();

                m_DailyMissionLineList.Add(newMissionLine);
            }

            var dailyMissionLine = m_DailyMissionLineList[iLineIndex];

            int iMisstionLineIndex = i % 3;

            dailyMissionLine.setData(iMisstionLineIndex, dayMissionData);
        }

        m_NoticeLabel.text = dailyMission.GetNotice();

        // Layout runs 0.1 seconds later through Invoke by method name, so Reposition must keep
        // that name.
        Invoke("Reposition", 0.1f);
    }

    private void Reposition()
    {
        GetComponent<UITable>().Reposition();
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!LobbyGUIManager.Instance.isEnableTouchBlockPanel() && !LobbyGUIManager.isShowMessagePopuup())
            {
                LobbyGUIManager.Instance.OnMainLobby();
            }
        }
    }    
}
