using UnityEngine;
using System.Collections.Generic;

// The map themes of each stage: a stage's rows, in order of distance, say from which distance its floor is of which theme.
public class StageLevelData
{
	public class LevelData
	{
		public readonly List<float> m_distances = new List<float>();
		public readonly List<NormalMapType> m_types = new List<NormalMapType>();

		public NormalMapType GetNoramlMapTypeAtDistance(float distance)
		{
			// The first row's theme holds below the second row's distance. With rows 0 A and 500
			// B, 499 gives A and 500 gives B.
			NormalMapType type = m_types[0];
			// The loop stops at the first distance past, so a stage's rows must be in distance
			// order.
			for (int i = 1; i < m_distances.Count && m_distances[i] <= distance; i++)
			{
				type = m_types[i];
			}
			return type;
		}
	}

	private Dictionary<int, LevelData> m_levelDatas = new Dictionary<int, LevelData>();
	private int m_lastLevel = 0;

	public StageLevelData(string csv)
	{
		if (string.IsNullOrEmpty(csv))
		{
			return;
		}
		string[][] lines = CsvParser2.Parse(GameData.Instance.AES_decrypt(csv));
		for (int i = 1; i < lines.Length; i++)
		{
			int stage = int.Parse(lines[i][0]);
			LevelData data;
			if (!m_levelDatas.TryGetValue(stage, out data))
			{
				m_levelDatas[stage] = data = new LevelData();
			}
			data.m_distances.Add(float.Parse(lines[i][1], System.Globalization.CultureInfo.InvariantCulture));
			data.m_types.Add((NormalMapType)int.Parse(lines[i][2]));
			m_lastLevel = Mathf.Max(m_lastLevel, stage);
		}
	}

	// A stage past the last one plays the last one's map.
	public LevelData getLevelData(int stage)
	{
		// Only stages at or below the last that have rows can be looked up.
		return m_levelDatas[Mathf.Min(stage, m_lastLevel)];
	}
}
