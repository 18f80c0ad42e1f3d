using System.Collections.Generic;

// The mid-bosses of each stage: the distance each comes at, its prefab and level.
public class StageMidBossData
{
	public class MidBossData
	{
		public readonly int m_iStageLevel;
		public readonly float m_fDistance;
		public readonly string m_prefapName;
		public readonly int m_Level;
		public bool m_appeared;

		public MidBossData(int stageLevel, float distance, string prefapName, int level)
		{
			m_iStageLevel = stageLevel;
			m_fDistance = distance;
			m_prefapName = prefapName;
			m_Level = level;
		}
	}

	private List<MidBossData> m_datas = new List<MidBossData>();
	private float m_lastDistance = 0.0f;

	public StageMidBossData(string csv)
	{
		if (string.IsNullOrEmpty(csv))
		{
			return;
		}

		string[][] lines = CsvParser2.Parse(GameData.Instance.AES_decrypt(csv));
		for (int i = 1; i < lines.Length; ++i)
		{
			m_datas.Add(new MidBossData(int.Parse(lines[i][0]), float.Parse(lines[i][1], System.Globalization.CultureInfo.InvariantCulture), lines[i][2], int.Parse(lines[i][3])));
		}
	}

	// The stage's latest mid-boss whose distance the run has reached (null before the first); a run that starts
	// again (the distance goes back) has all of them to come again.
	public MidBossData getMidBossDataAtDistance(int stageLevel, float distance)
	{
		// A smaller distance than last time means a new run.
		if (distance < m_lastDistance)
		{
			foreach (MidBossData data in m_datas)
			{
				data.m_appeared = false;
			}
		}
		m_lastDistance = distance;

		MidBossData found = null;
		foreach (MidBossData data in m_datas)
		{
			// The largest distance reached wins; of equal distances the first row stays.
			if (data.m_iStageLevel == stageLevel && data.m_fDistance <= distance && (found == null || found.m_fDistance < data.m_fDistance))
			{
				found = data;
			}
		}
		return found;
	}
}
