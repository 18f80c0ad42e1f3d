// Stand-in for the Unity player loop: the host's side that Unity would play. It keeps the objects, runs frames on
// simulated time, loads scenes through the builders the start program registers, clones objects and keeps the prefab list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static List<Component> deferred;
		internal static readonly object NextFrame = new object();

		/// <summary>Seconds of simulated time one frame takes.</summary>
		public static float FrameTime = 1f / 30f;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		public static string LoadedScene = "";
		static AsyncOperation pendingLoad;

		public static IEnumerable<GameObject> AllObjects() { return objects.Where(g => !g.destroyed).ToList(); }
		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>Registers the builder that makes a scene (in Unity the scene file holds this).</summary>
		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }
		/// <summary>Registers a prefab by name (the start program's prefab list), for Resources.Load and pools.</summary>
		public static void RegisterPrefab(string name, GameObject prefab)
		{
			prefab.keepOnLoad = true;
			prefab.activeSelfValue = false;
			prefab.isPrefab = true;
			prefabs[name] = prefab;
		}
		public static GameObject Prefab(string name) { GameObject p; return prefabs.TryGetValue(name, out p) ? p : null; }

		static Dictionary<FieldInfo, object> statics;

		/// <summary>Starts the program anew in this process: every object is gone, and the static fields of the given
		/// program's types are back to their first values (as a new process would have them).</summary>
		public static void Reset(Assembly program = null)
		{
			if (program != null && statics == null)
			{
				statics = new Dictionary<FieldInfo, object>();
				foreach (Type t in program.GetTypes().Where(t => !t.IsGenericTypeDefinition))
				{
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) statics[f] = Copy(f.GetValue(null));
				}
			}
			else if (statics != null)
				foreach (KeyValuePair<FieldInfo, object> p in statics) p.Key.SetValue(null, Copy(p.Value));
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear(); toDestroy.Clear(); scenes.Clear(); prefabs.Clear();
			deferred = null; pendingLoad = null; QuitRequested = false; LoadedScene = "";
			Time.Reset(); Input.Reset(); PlayerPrefs.Reload();
		}

		// A new list or dictionary with the same items (an item found in map becomes its copy); other values as they are.
		static object Copy(object v, Dictionary<object, object> map = null)
		{
			object m;
			if (v is IDictionary) { IDictionary d = (IDictionary)Activator.CreateInstance(v.GetType()); foreach (DictionaryEntry e in (IDictionary)v) d[e.Key] = e.Value; return d; }
			if (v is IList && !(v is Array))
			{
				IList l = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) l.Add(e != null && map != null && map.TryGetValue(e, out m) ? m : e);
				return l;
			}
			return v;
		}

		/// <summary>Runs a scene builder: objects it makes wake up (Awake, OnEnable) after it returns, as in a loaded scene.</summary>
		public static void Build(Action builder)
		{
			bool outer = deferred == null;
			if (outer) deferred = new List<Component>();
			try { builder(); }
			finally
			{
				if (outer)
				{
					List<Component> list = deferred;
					deferred = null;
					foreach (Component c in list) Wake(c);
				}
			}
		}

		public static void LoadScene(string name)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			// The old scene's root objects are destroyed and the new scene is built right away,
			// inside this call. Unity's SceneManager.LoadScene finishes the load only in the next
			// frame.
			foreach (GameObject go in AllObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) DestroyNow(go);
			LoadedScene = name;
			Build(builder);
		}
		internal static AsyncOperation LoadSceneAsync(string name)
		{
			pendingLoad = new AsyncOperation(name);
			return pendingLoad;
		}

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, then the destroys of this frame.</summary>
		public static void Frame()
		{
			Time.Advance(FrameTime);
			if (pendingLoad != null)
			{
				// Progress climbs a fixed 0.3 each frame and stops at 0.9 until activation is
				// allowed, so a load takes three frames. Unity's progress follows the real loading
				// work.
				pendingLoad.progress = Mathf.Min(0.9f, pendingLoad.progress + 0.3f);
				if (pendingLoad.progress >= 0.9f && pendingLoad.allowSceneActivation)
				{
					AsyncOperation op = pendingLoad;
					pendingLoad = null;
					LoadScene(op.scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
			AndroidJavaObject.Deliver();
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live) if (Runs(b) && !b.started) { b.started = true; Messages.Call(b, "Start", null); }
			foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Messages.Call(b, "Update", null);
			foreach (MonoBehaviour b in live) if (!b.destroyed) b.RunInvokes();
			foreach (MonoBehaviour b in live)
				foreach (Coroutine c in b.coroutines.ToList()) { c.NextFrame(); if (!c.done && b.gameObject.activeInHierarchy) c.Step(); }
			// Physics steps once per frame here, after Update and the coroutines. Unity runs its
			// physics on a fixed timestep, with FixedUpdate, before Update.
			Physics.Step();
			foreach (MonoBehaviour b in live) if (Runs(b) && b.started) Messages.Call(b, "LateUpdate", null);
			Input.EndFrame();
			while (toDestroy.Count > 0)
			{
				Object o = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}
		/// <summary>Runs frames for the given simulated seconds.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FrameTime) Frame();
		}
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy; }
		static List<MonoBehaviour> Behaviours()
		{
			return AllObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
		}

		internal static void Added(Component c)
		{
			if (deferred != null) { deferred.Add(c); return; }
			Wake(c);
		}
		static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.activeInHierarchy) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Messages.Call(b, "Awake", null);
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Call(b, "OnEnable", null);
		}
		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (Transform t in go.transform.SelfAndDescendants().ToList())
			{
				if (t != go.transform && !t.gameObject.activeSelf) continue;
				if (!nowActive) foreach (Animator a in t.gameObject.components.OfType<Animator>()) a.Reset();
				foreach (MonoBehaviour b in t.gameObject.components.OfType<MonoBehaviour>().ToList())
				{
					if (nowActive)
					{
						if (deferred != null) { if (!deferred.Contains(b)) deferred.Add(b); }
						else if (!b.awoken) Wake(b);
						else if (b.enabled) Messages.Call(b, "OnEnable", null);
					}
					else if (b.awoken)
					{
						b.StopAllCoroutines();
						if (b.enabled) Messages.Call(b, "OnDisable", null);
					}
				}
			}
		}
		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || !m.awoken) return;
			Messages.Call(m, enabled ? "OnEnable" : "OnDisable", null);
		}

		internal static void MarkDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); }
		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = o as Component;
				if (c == null) { o.destroyed = true; return; }
				Retire(c);
				c.gameObject.components.Remove(c);
				return;
			}
			foreach (Transform t in go.transform.SelfAndDescendants().Reverse().ToList())
			{
				foreach (Component c in t.gameObject.components.ToList()) Retire(c);
				t.gameObject.destroyed = true;
				objects.Remove(t.gameObject);
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
		}
		static void Retire(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.destroyed)
			{
				b.StopAllCoroutines();
				if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Messages.Call(b, "OnDisable", null);
				if (b.awoken) Messages.Call(b, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		// Instantiate: clones the object and its children with their components' fields; references inside the copied
		// hierarchy point at the copies, as in Unity.
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = null;
			Build(() =>
			{
				copy = CopyTree(src, map);
				// A registered prefab is kept inactive, yet a clone of it always comes out active.
				// In Unity a prefab's clone takes the prefab's own saved active state.
				copy.activeSelfValue = src.isPrefab || src.activeSelfValue;
				copy.name = src.name + "(Clone)";
				foreach (KeyValuePair<object, object> p in map.ToList())
					if (p.Key is Component && !(p.Key is Transform)) CopyFields((Component)p.Key, (Component)p.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
				if (position.HasValue) copy.transform.position = position.Value;
				if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			});
			return original is GameObject ? (Object)copy : (Object)map[original];
		}
		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag; dst.layer = src.layer; dst.activeSelfValue = src.activeSelfValue;
			map[src] = dst;
			map[src.transform] = dst.transform;
			Transform st = src.transform, dt = dst.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			foreach (Component c in src.components.Skip(1))
			{
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObjectRef = dst;
				dst.components.Add(n);
				map[c] = n;
				deferred.Add(n);
			}
			foreach (Transform child in st.children.ToList()) CopyTree(child.gameObject, map).transform.SetParent(dt, false);
			return dst;
		}
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			// Every instance field is copied here, private and non-serialized ones too, and lists
			// and dictionaries become new shallow copies. Unity's Instantiate copies only
			// serialized fields and leaves the others at their initial values, and it does not
			// serialize dictionaries at all.
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					object m;
					if (v != null && map.TryGetValue(v, out m)) v = m;
					else if (v is Array)
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length && a.Rank == 1; i++) { object e = a.GetValue(i); if (e != null && map.TryGetValue(e, out m)) a.SetValue(m, i); }
						v = a;
					}
					else v = Copy(v, map);
					f.SetValue(to, v);
				}
			if (from is Behaviour) ((Behaviour)to).enabledRaw = ((Behaviour)from).enabled;
		}
	}
}
