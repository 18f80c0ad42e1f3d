// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI). There is no Java here: a Java
// class name leads to the plain stand-in registered for it (stubs/Android), whose methods are called by name, and what
// the plugin sends back to the game (UnitySendMessage) arrives at the next frame, as on a phone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public class AndroidJavaObject : IDisposable
	{
		static readonly Dictionary<string, Func<object>> classes = new Dictionary<string, Func<object>>();
		static AndroidJavaObject()
		{
			foreach (Type t in typeof(AndroidJavaObject).Assembly.GetTypes())
				foreach (JavaClassAttribute a in t.GetCustomAttributes(typeof(JavaClassAttribute), false))
				{
					FieldInfo f = t.GetField("instance", BindingFlags.Static | BindingFlags.Public);
					classes[a.Name] = () => f != null ? f.GetValue(null) : Activator.CreateInstance(t);
				}
		}
		static readonly List<string[]> messages = new List<string[]>();
		internal object target;
		internal readonly string className;

		/// <summary>The plugin's UnityPlayer.UnitySendMessage: delivered to the named object at the next frame.</summary>
		public static void UnitySendMessage(string objectName, string method, string message) { messages.Add(new[] { objectName, method, message }); }
		internal static void Deliver()
		{
			foreach (string[] m in messages.ToList())
			{
				messages.Remove(m);
				GameObject go = GameObject.Find(m[0]);
				if (go != null) go.SendMessage(m[1], m[2], SendMessageOptions.DontRequireReceiver);
			}
		}

		protected AndroidJavaObject(string className, bool isClass) { this.className = className; }
		internal AndroidJavaObject(object target) { this.target = target; className = target.GetType().Name; }

		public void Call(string method, params object[] args) { Invoke(target, method, args); }
		public T Call<T>(string method, params object[] args) { return (T)Wrap(Invoke(target, method, args), typeof(T)); }
		public void Dispose() { }

		internal static object Invoke(object target, string method, object[] args)
		{
			MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: " + method);
			return m.Invoke(target, args);
		}
		internal static object Wrap(object v, Type t)
		{
			if (v != null && t == typeof(AndroidJavaObject) && !(v is AndroidJavaObject)) return new AndroidJavaObject(v);
			return v;
		}
		internal static Func<object> Lookup(string className)
		{
			Func<object> f;
			return classes.TryGetValue(className, out f) ? f : null;
		}
	}

	/// <summary>Marks a stand-in for a Java class of an Android plugin.</summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class JavaClassAttribute : Attribute
	{
		public readonly string Name;
		public JavaClassAttribute(string name) { Name = name; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true)
		{
			if (Lookup(className) == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
		public T GetStatic<T>(string field)
		{
			object v = field == "instance" || field == "currentActivity" ? Lookup(className)() : null;
			return (T)Wrap(v, typeof(T));
		}
	}
}
