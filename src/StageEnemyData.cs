using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

// The field enemies of each stage: at which run distance each comes out, where, how it appears, its level and path.
public class StageEnemyData
{
	public class SpawnData
	{
		public int m_iStageLevel;
		public float m_fDistance;
		public string m_prefapName;
		public Vector3 m_position;
		public float m_angle;
		public Vector3 m_basePosition;
		public float m_appearZ;
		public int m_appearKind;
		public bool m_appearChar;
		public int m_level;
		public int m_pathId;
	}

	private List<SpawnData> m_datas = new List<SpawnData>();
	private int m_lastLevel = 0;

	public StageEnemyData(string csv)
	{
		// No table: no rows, and every stage maps to 0.
		if (string.IsNullOrEmpty(csv))
		{
			return;
		}

		string[][] lines = CsvParser2.Parse(GameData.Instance.AES_decrypt(csv));
		// Row 0 is the header.
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] c = lines[i];
			SpawnData data = new SpawnData();
			data.m_iStageLevel = int.Parse(c[0]);
			// InvariantCulture reads "." as the decimal point on any device locale.
			data.m_fDistance = float.Parse(c[1], CultureInfo.InvariantCulture);
			data.m_prefapName = c[2];
			data.m_position = new Vector3(float.Parse(c[3], CultureInfo.InvariantCulture), 0.0f, float.Parse(c[4], CultureInfo.InvariantCulture));
			data.m_angle = float.Parse(c[5], CultureInfo.InvariantCulture);
			data.m_basePosition = new Vector3(float.Parse(c[6], CultureInfo.InvariantCulture), 0.0f, float.Parse(c[7], CultureInfo.InvariantCulture));
			data.m_appearZ = float.Parse(c[8], CultureInfo.InvariantCulture);
			data.m_appearKind = int.Parse(c[9]);
			// Only "1" is true.
			data.m_appearChar = c[10] == "1";
			data.m_level = int.Parse(c[11]);
			data.m_pathId = int.Parse(c[12]);
			m_datas.Add(data);
			m_lastLevel = Mathf.Max(m_lastLevel, data.m_iStageLevel);
		}
	}

	// The enemies whose distance lies in (fromDistance, toDistance]; a stage past the table plays the last one.
	public List<SpawnData> getSpawnDatas(int stageLevel, float fromDistance, float toDistance)
	{
		// With a table up to stage 5, stage 7 gets stage 5's rows.
		int level = Mathf.Min(stageLevel, m_lastLevel);
		// The interval is open at the start, so back-to-back windows (a, b] and (b, c] spawn each
		// row once.
		return m_datas.FindAll(d => d.m_iStageLevel == level && d.m_fDistance > fromDistance && d.m_fDistance <= toDistance);
	}
}
