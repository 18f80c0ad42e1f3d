/*
 * Holds a fixed row of day mission slots: Init hides them all, then each setData call fills and
 * shows one slot by index.
 */
using UnityEngine;

public class DailyMissionLinePanel : MonoBehaviour
{
    [SerializeField]
    private UIDayMission[] m_DayMissions;

    public void Init()
    {
        for(int i=0; i<m_DayMissions.Length; ++i)
        {
            m_DayMissions[i].gameObject.SetActive(false);
        }
    }

    public void setData(int iIndex, DaliyMissionData.DayMissionData dayMissionData)
    {
        // iIndex must lie within m_DayMissions; an index outside it throws.
        UIDayMission dayMission = m_DayMissions[iIndex];

        dayMission.SetData(dayMissionData);
        dayMission.gameObject.SetActive(true);
    }
}
