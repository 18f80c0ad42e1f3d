// Stand-in for NGUI's controls (UIToggle, UIButton, UIInput) and EventDelegate, written from the game's callers. A tap that
// NGUI's UICamera would turn into the OnClick / OnSelect message acts as in NGUI; the host types by setting UIInput.value.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback mCallback;
	readonly MonoBehaviour mTarget;
	readonly string mMethod;

	public EventDelegate(Callback call) { mCallback = call; }
	// A scene's wiring: the method of that name on the target, as NGUI's inspector stores onClick.
	public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethod = methodName; }

	public void Execute()
	{
		if (mCallback != null) { mCallback(); return; }
		if (mTarget == null) return;
		MethodInfo m = mTarget.GetType().GetMethod(mMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
		if (m != null) m.Invoke(mTarget, null);
	}
	bool Is(Callback call) { return mCallback != null && mCallback.Equals(call); }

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

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}

public class UIInput : MonoBehaviour
{
	/// <summary>The input that has the focus (the one the player types into).</summary>
	public static UIInput selection;
	string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
	public bool isSelected { get { return selection == this; } set { if (value) selection = this; else if (selection == this) selection = null; } }

	void OnSelect(bool selected) { isSelected = selected; }
	void OnClick() { isSelected = true; }
	void OnDisable() { isSelected = false; }
}
