// Stand-in for what a Unity scene's inspector holds: when the start program adds one of the game's components, each of
// its null serialized fields of a Component type gets a blank child GameObject holding that component (the blank
// placeholder for scene layout and art), a GameObject field gets a blank GameObject, and arrays, lists and strings
// start empty, as Unity's serializer leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Inspector
	{
		public static T AddComponent<T>(GameObject go) where T : Component { return (T)AddComponent(go, typeof(T)); }
		public static Component AddComponent(GameObject go, Type type) { return AddComponent(go, type, new List<Type>()); }

		static Component AddComponent(GameObject go, Type type, List<Type> path)
		{
			Component c = null;
			Host.Build(() =>
			{
				c = go.GetComponent(type) ?? go.AddComponent(type);
				Fill(c, path);
			});
			return c;
		}

		static void Fill(Component c, List<Type> path)
		{
			Type type = c.GetType();
			if (type.Assembly == typeof(Object).Assembly || path.Count > 5) return;
			path = new List<Type>(path) { type };
			foreach (FieldInfo f in Serialized(type))
			{
				if (f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				// Unity leaves an unassigned GameObject or Component field null; here it gets a
				// fresh child object instead.
				if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && !path.Contains(ft) && ft != typeof(Transform))
					f.SetValue(c, AddComponent(Child(c, f.Name), ft, path));
				else if (ft == typeof(Transform)) f.SetValue(c, Child(c, f.Name).transform);
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft == typeof(string)) f.SetValue(c, "");
				else if (typeof(IList).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(ft));
			}
		}

		static GameObject Child(Component owner, string name)
		{
			GameObject g = new GameObject(name);
			g.layer = owner.gameObject.layer;
			g.transform.SetParent(owner.transform, false);
			return g;
		}

		static IEnumerable<FieldInfo> Serialized(Type type)
		{
			for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly) yield return f;
		}
	}
}
