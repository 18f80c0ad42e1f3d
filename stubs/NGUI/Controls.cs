// Stand-in for NGUI's controls (UIToggle, UIInput) and EventDelegate, written from the game's callers. A toggle's OnClick
// (the message NGUI's UICamera sends for a tap) flips it as in NGUI; the host types by setting UIInput.value.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }
	public void Execute() { mCallback(); }
	bool Is(Callback call) { return mCallback.Equals(call); }

	public static EventDelegate Add(List<EventDelegate> list, Callback call)
	{
		EventDelegate found = list.FirstOrDefault(d => d.Is(call));
		if (found != null) return found;
		EventDelegate del = new EventDelegate(call);
		list.Add(del);
		return del;
	}
	public static bool Remove(List<EventDelegate> list, Callback call) { return list.RemoveAll(d => d.Is(call)) > 0; }
	public static void Execute(List<EventDelegate> list) { foreach (EventDelegate d in list.ToList()) d.Execute(); }
}

public class UIToggle : MonoBehaviour
{
	// Toggles of the same non-zero group are radio buttons: one on at a time.
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive;

	public bool value { get { return mIsActive; } set { Set(value); } }

	public void Set(bool state)
	{
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle other in FindObjectsOfType<UIToggle>())
				if (other != this && other.group == group && other.mIsActive) other.Set(false);
		mIsActive = state;
		EventDelegate.Execute(onChange);
	}

	void OnClick() { if (enabled && (group == 0 || !mIsActive)) value = !mIsActive; }
}

public class UIInput : MonoBehaviour
{
	string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}
