/*
 * Keeps the list of daily missions and tracks progress on the one whose day equals the stored
 * current day. SetToday must be called before AddMissionData, because a mission becomes current
 * only if its day matches m_Today when it is added. AddMissionValue accumulates progress for the
 * current mission and sends it through GameWebManager at the moment the goal is reached.
 * UpdateServer sends the progress only while it is still below the goal. DayMissionData pairs
 * fixed table values with process state from the server: mission id, completion flag and value.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// デイリーミッションデータ
/// </summary>
public class DaliyMissionData
{
	private string m_Notice;
	private ArrayList m_DayMissionList;

	public class DayMissionData
	{
		public readonly int orgMissionId;
		public readonly int day;
		public readonly DaliyMissionType type;
		public readonly int goal;
		public readonly DaliyMissionRewardType rewardType;
		public readonly int rewardValue;

		private int missionId;
		private bool isComplete;
		private int value;

		public DayMissionData(int orgId, int d, DaliyMissionType t, int g, DaliyMissionRewardType rT, int rV)
		{
			orgMissionId = orgId;
			day = d;
			type = t;
			goal = g;
			rewardType = rT;
			rewardValue = rV;
			missionId = 0;
			isComplete = false;
			value = 0;
		}

		public void setProcessData(int id, bool com, int v)
		{
			missionId = id;
			isComplete = com;
			value = v;
		}

		/// <summary>
		/// Raises LobbyGUIManager.m_bDailyMissionNew only when completion goes from false to true,
		/// so repeated completed updates do not raise it again.
		/// </summary>
		public void setProcessData(bool com, int v)
		{
			if (!isComplete && com)
			{
				LobbyGUIManager.m_bDailyMissionNew = true;
			}
			isComplete = com;
			value = v;
		}

		public void AddMission(int v)
		{
			value += v;
		}

		public bool IsComplete()
		{
			return isComplete;
		}
		
		public int getValue()
		{
			return value;
		}

		public int getMissionID()
		{
			return missionId;
		}
	}

	private DayMissionData m_CurrentMissionData;
	private int m_Today;

	public DaliyMissionData()
	{
		m_DayMissionList = new ArrayList();
		m_CurrentMissionData = null;
		m_Notice = string.Empty;
	}

	/// <summary>
	/// Leaves m_Today and the notice unchanged.
	/// </summary>
	public void ClearMissiondata()
	{
		m_DayMissionList.Clear();
		m_CurrentMissionData = null;
	}

	public void SetToday(int day)
	{
		m_Today = day;
	}

	public int GetToday()
	{
		return m_Today;
	}

	public void AddMissionData(DayMissionData data)
	{
		m_DayMissionList.Add(data);

		// If several missions share today's day, the last one added becomes current.
		if (m_Today == data.day)
		{
			m_CurrentMissionData = data;
		}
	}

	public void AddMissionValue(DaliyMissionType type, int value)
	{
		if(m_CurrentMissionData == null)
			return;

		if(m_CurrentMissionData.IsComplete())
			return;

		if(type != m_CurrentMissionData.type)
			return;

		// Example: with goal 10 and value 8, adding 3 gives 11, which passes the goal, so one
		// request is sent. The value is not clamped, and later calls stop here.
		if(m_CurrentMissionData.getValue() >= m_CurrentMissionData.goal)
			return;

		m_CurrentMissionData.AddMission(value);

		if(m_CurrentMissionData.getValue() >= m_CurrentMissionData.goal)
		{
			GameWebManager.Instance.RequestDaliyMissioinUpdate(m_CurrentMissionData);
		}
	}

	public void UpdateServer()
	{
		if ( m_CurrentMissionData == null )
			return;

		if ( m_CurrentMissionData.IsComplete () )
			return;

		// Reaching the goal is handled by AddMissionValue, which sends its own request at that
		// point.
		if ( m_CurrentMissionData.getValue() >= m_CurrentMissionData.goal )
			return;

		GameWebManager.Instance.RequestDaliyMissioinUpdate(m_CurrentMissionData);
	}


	/// <summary>
	/// Linear search that returns the first mission with a matching orgMissionId, or null.
	/// </summary>
	public DayMissionData getDayMissionDataWithOrgId(int id)
	{
		for(int i=0; i<m_DayMissionList.Count; i++)
		{
			DayMissionData dayMissionData = (DayMissionData)m_DayMissionList[i];
			if(dayMissionData.orgMissionId == id)
			{
				return dayMissionData;
			}
		}
		return null;
	}

	public void SetNotice( string no )
	{
		m_Notice = no;
	}

	public string GetNotice()
	{
		return m_Notice;
	}

	/// <summary>
	/// Returns the live list rather than a copy.
	/// </summary>
	public ArrayList getDayMissionDataArray()
	{
		return m_DayMissionList;
	}

}
