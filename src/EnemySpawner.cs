/*
 * Each frame of a run, this asks StageEnemyData for the spawn entries between the distance seen
 * last frame and the current one. It takes each of those enemies from the EnemyPool and starts its
 * appearance, so an entry is spawned as the distance passes it.
 */
using UnityEngine;

// Brings the stage's field enemies (StageEnemyData) out of the EnemyPool as the run's distance reaches them.
public class EnemySpawner : MonoBehaviour
{
	float m_lastDistance = -1.0f;

	void Update()
	{
		GameManager gameManager = GameManager.Instance;
		if (gameManager == null || MapManager.Instance == null || gameManager.gameStage != GameState.Game)
		{
			return;
		}

		float distance = MapManager.Instance.Distance;
		if (distance < m_lastDistance)
		{
			// Resetting below zero makes the next query start before the new run's first distance.
			m_lastDistance = -1.0f;		// a new run
		}
		if (gameManager.Boss || gameManager.BossWarnning)
		{
			// The distance is still tracked during the boss, so entries passed then are skipped,
			// not spawned afterwards.
			m_lastDistance = distance;
			return;
		}

		foreach (StageEnemyData.SpawnData data in GameData.stageEnemyData.getSpawnDatas(GameData.stageLevel, m_lastDistance, distance))
		{
			Transform enemy = gameManager.EnemyPool.Spawn(data.m_prefapName, data.m_position, Quaternion.identity);
			enemy.GetComponent<EnemyBase>().initAppearValue(data.m_position, data.m_basePosition, data.m_angle, data.m_appearZ,
				data.m_appearKind, data.m_appearChar, data.m_level, data.m_pathId);
		}
		m_lastDistance = distance;
	}
}
