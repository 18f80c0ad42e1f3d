// Stand-in for Unity's MonoBehaviour, coroutines and messages: messages are found by reflection and called in Unity's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		readonly List<KeyValuePair<string, float>> invokes = new List<KeyValuePair<string, float>>();

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messages.Find(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.Where(c => c.root == routine).ToList()) c.Stop(); }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in coroutines.Where(c => c.methodName == methodName).ToList()) c.Stop(); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToList()) c.Stop(); }

		readonly Dictionary<string, float> repeats = new Dictionary<string, float>();
		public void Invoke(string methodName, float time) { invokes.Add(new KeyValuePair<string, float>(methodName, Time.time + time)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { repeats[methodName] = repeatRate; Invoke(methodName, time); }
		public void CancelInvoke() { invokes.Clear(); repeats.Clear(); }
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.Key == methodName); repeats.Remove(methodName); }
		internal void RunInvokes()
		{
			foreach (KeyValuePair<string, float> i in invokes.Where(i => i.Value <= Time.time).ToList())
			{
				invokes.Remove(i);
				Messages.Call(this, i.Key, null);
				float rate;
				// The repeat rate is kept per method name, so a plain Invoke of a name that also
				// has a repeat rate repeats here as well, while in Unity each Invoke is a one-shot
				// of its own and only the InvokeRepeating call repeats.
				if (repeats.TryGetValue(i.Key, out rate)) invokes.Add(new KeyValuePair<string, float>(i.Key, i.Value + rate));
			}
		}
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal readonly string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting;
		float waitUntil;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner; root = routine; this.methodName = methodName;
			stack.Push(routine);
		}
		internal void Stop() { done = true; owner.coroutines.Remove(this); }

		bool Waiting()
		{
			if (waiting == null) return false;
			if (waiting is WaitForSeconds) return Time.time < waitUntil;
			if (waiting is Coroutine) return !((Coroutine)waiting).done;
			if (waiting is WWW) return !((WWW)waiting).Finish();
			if (waiting is AsyncOperation) return !((AsyncOperation)waiting).isDone;
			return false;
		}

		// Runs until the next yield that has to wait.
		internal void Step()
		{
			while (!done)
			{
				if (Waiting()) return;
				object w = waiting;
				waiting = null;
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Stop(); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y == null) { waiting = Host.NextFrame; return; }
				if (y is IEnumerator && !(y is WWW)) { stack.Push((IEnumerator)y); continue; }
				waiting = y;
				if (y is WaitForSeconds) { waitUntil = Time.time + ((WaitForSeconds)y).seconds; return; }
				if (y is WWW) return;   // its answer is read at a later step, after the code that started the request has gone on
				if (!(y is Coroutine || y is AsyncOperation)) { waiting = Host.NextFrame; return; }
			}
		}
		internal bool FrameWait { get { return ReferenceEquals(waiting, Host.NextFrame); } }
		internal void NextFrame() { if (FrameWait) waiting = null; }
	}

	// Finds and calls the message methods (Awake, Update, OnZepeLogInComplete ...) by name.
	public static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

		public static MethodInfo Find(Type t, string name, object arg = null)
		{
			string key = t.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().Name);
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type b = t; b != null && found == null; b = b.BaseType)
			{
				MethodInfo[] ms = b.GetMethods(Flags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
				found = ms.FirstOrDefault(m => Fits(m, arg)) ?? ms.FirstOrDefault();
			}
			cache[key] = found;
			return found;
		}
		static bool Fits(MethodInfo m, object arg)
		{
			ParameterInfo[] ps = m.GetParameters();
			if (arg == null) return ps.Length == 0 || !ps[0].ParameterType.IsValueType;
			return ps.Length == 1 && (ps[0].ParameterType.IsInstanceOfType(arg) || arg is int && ps[0].ParameterType == typeof(float));
		}

		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = Find(c.GetType(), name, arg);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				object a = arg;
				if (a != null && !pt.IsInstanceOfType(a)) a = Convert.ChangeType(a, pt);
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				args = new[] { a };
			}
			object r;
			try { r = m.Invoke(m.IsStatic ? null : c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
			if (r is IEnumerator && c is MonoBehaviour && c.gameObject.activeInHierarchy) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg, bool onlyActive)
		{
			if (onlyActive && !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.components.ToList())
				if (!c.destroyed && !(c is Transform)) any |= Call(c, name, arg);
			return any;
		}
	}
}
