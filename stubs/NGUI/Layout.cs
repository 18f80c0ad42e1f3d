// Stand-in for NGUI's layouts (UIGrid, UITable, UIScrollView) and NGUITools, written from the game's callers. The
// layouts really place their children (local positions from the top left, going right and down), as NGUI's do.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic }
	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public float cellWidth = 200f, cellHeight = 200f;
	public int maxPerLine;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	public void Reposition()
	{
		int x = 0, y = 0;
		foreach (Transform t in NGUITools.Children(transform, hideInactive, sorting == Sorting.Alphabetic))
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

public class UITable : MonoBehaviour
{
	public enum Sorting { None, Alphabetic }
	public int columns;
	public Vector2 padding = Vector2.zero;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public bool repositionNow;

	void Start() { Reposition(); }
	void Update() { if (repositionNow) { repositionNow = false; Reposition(); } }

	// Cells in rows of `columns` (0: one row); a column is as wide as its widest child, a row as tall as its tallest.
	public void Reposition()
	{
		List<Transform> list = NGUITools.Children(transform, hideInactive, sorting == Sorting.Alphabetic);
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		float[] w = new float[cols], h = new float[(list.Count + cols - 1) / cols];
		for (int i = 0; i < list.Count; i++)
		{
			Vector2 s = Size(list[i]);
			w[i % cols] = Mathf.Max(w[i % cols], s.x);
			h[i / cols] = Mathf.Max(h[i / cols], s.y);
		}
		for (int i = 0; i < list.Count; i++)
		{
			float x = padding.x, y = padding.y;
			for (int c = 0; c < i % cols; c++) x += w[c] + padding.x * 2;
			for (int r = 0; r < i / cols; r++) y += h[r] + padding.y * 2;
			list[i].localPosition = new Vector3(x, -y, list[i].localPosition.z);
		}
	}
	static Vector2 Size(Transform t)
	{
		UIWidget[] ws = t.GetComponentsInChildren<UIWidget>();
		return new Vector2(ws.Select(x => (float)x.width).DefaultIfEmpty(0).Max(), ws.Select(x => (float)x.height).DefaultIfEmpty(0).Max());
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;
	bool mHasStart;

	void Awake() { mStart = transform.localPosition; mHasStart = true; }
	// Back to the start of the content (the position the view had when it woke).
	public void ResetPosition() { if (mHasStart && gameObject.activeInHierarchy) transform.localPosition = mStart; }
}

public static class NGUITools
{
	/// <summary>The active camera that draws the layer (Camera.main first, as NGUI looks), else Camera.main.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera main = Camera.main;
		if (main != null && main.enabled && (main.cullingMask & mask) != 0) return main;
		return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && (c.cullingMask & mask) != 0) ?? main;
	}

	internal static List<Transform> Children(Transform parent, bool activeOnly, bool byName)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
			if (!activeOnly || parent.GetChild(i).gameObject.activeSelf) list.Add(parent.GetChild(i));
		if (byName) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}
}
