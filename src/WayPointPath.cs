using UnityEngine;

// The way points an enemy walks after it appears, relative to its base position (WayPointData).
public class WayPointPath
{
	public Vector3[] m_points;
}
