using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

// The way-point paths of the field enemies: one row per point (path id, x, z), in walking order.
public class WayPointData
{
	private Dictionary<int, WayPointPath> m_paths = new Dictionary<int, WayPointPath>();

	public WayPointData(string csv)
	{
		if (string.IsNullOrEmpty(csv))
		{
			return;
		}

		string[][] lines = CsvParser2.Parse(GameData.Instance.AES_decrypt(csv));
		// Rows are grouped by id and keep their file order, which is the walking order.
		Dictionary<int, List<Vector3>> points = new Dictionary<int, List<Vector3>>();
		for (int i = 1; i < lines.Length; ++i)
		{
			int id = int.Parse(lines[i][0]);
			if (!points.ContainsKey(id))
			{
				points[id] = new List<Vector3>();
			}
			points[id].Add(new Vector3(float.Parse(lines[i][1], CultureInfo.InvariantCulture), 0.0f, float.Parse(lines[i][2], CultureInfo.InvariantCulture)));
		}

		foreach (KeyValuePair<int, List<Vector3>> path in points)
		{
			WayPointPath wayPointPath = new WayPointPath();
			wayPointPath.m_points = path.Value.ToArray();
			m_paths[path.Key] = wayPointPath;
		}
	}

	// A path without points (id 0 or unknown): the enemy stays where it appears.
	public WayPointPath getPath(int id)
	{
		WayPointPath path;
		// An unknown id gets a new path with null m_points.
		return m_paths.TryGetValue(id, out path) ? path : new WayPointPath();
	}
}
