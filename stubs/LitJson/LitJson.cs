// Stand-in for LitJson (JsonMapper.ToObject, JsonData, JsonException), written from the game's callers. Parsing is handed
// on to System.Text.Json and turned into a JsonData tree as LitJson builds it: objects, arrays, strings, ints (longs beyond
// the int range, doubles for reals), booleans, and a JSON null as a null JsonData. As in LitJson, a missing key throws
// KeyNotFoundException and a cast to the wrong kind throws InvalidCastException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace LitJson
{
	/// <summary>
	/// Parses JSON text through System.Text.Json into a read-only JsonData tree that the game reads
	/// by key, by index and by explicit casts. This JsonType has no None member, unlike LitJson's,
	/// where None is the type of a JsonData made with no value.
	/// </summary>
	public enum JsonType { Object, Array, String, Int, Long, Double, Boolean }

	public class JsonException : ApplicationException
	{
		public JsonException(string message, Exception inner) : base(message, inner) { }
	}

	public static class JsonMapper
	{
		// LitJson's reader lets comments and trailing commas through.
		static readonly JsonDocumentOptions Options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
		public static JsonData ToObject(string json)
		{
			if (json == null) throw new ArgumentNullException("json");
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, Options)) return JsonData.From(doc.RootElement);
			}
			catch (System.Text.Json.JsonException e) { throw new JsonException("Invalid JSON text: " + e.Message, e); }
		}
	}

	public class JsonData : IDictionary
	{
		readonly JsonType type;
		readonly object value;
		readonly Dictionary<string, JsonData> obj;
		readonly List<JsonData> arr;

		JsonData(JsonType type, object value) { this.type = type; this.value = value; }
		JsonData(Dictionary<string, JsonData> obj) { type = JsonType.Object; this.obj = obj; }
		JsonData(List<JsonData> arr) { type = JsonType.Array; this.arr = arr; }

		internal static JsonData From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, JsonData> o = new Dictionary<string, JsonData>();
					foreach (JsonProperty p in e.EnumerateObject()) o[p.Name] = From(p.Value);
					return new JsonData(o);
				case JsonValueKind.Array: return new JsonData(e.EnumerateArray().Select(From).ToList());
				case JsonValueKind.String: return new JsonData(JsonType.String, e.GetString());
				case JsonValueKind.True: return new JsonData(JsonType.Boolean, true);
				case JsonValueKind.False: return new JsonData(JsonType.Boolean, false);
				case JsonValueKind.Number:
					int i; long l;
					if (e.TryGetInt32(out i)) return new JsonData(JsonType.Int, i);
					if (e.TryGetInt64(out l)) return new JsonData(JsonType.Long, l);
					return new JsonData(JsonType.Double, e.GetDouble());
				default: return null;
			}
		}

		public bool IsObject { get { return type == JsonType.Object; } }

		public int Count
		{
			get
			{
				if (obj != null) return obj.Count;
				if (arr != null) return arr.Count;
				throw new InvalidOperationException("Instance of JsonData is not a list or a dictionary");
			}
		}

		public JsonData this[string key]
		{
			get
			{
				if (obj == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				return obj[key];
			}
		}
		public JsonData this[int index]
		{
			get
			{
				if (arr != null) return arr[index];
				if (obj != null) return obj.Values.ElementAt(index);
				throw new InvalidOperationException("Instance of JsonData is not a list");
			}
		}

		static T As<T>(JsonData d, JsonType t, string what)
		{
			if (d.type != t) throw new InvalidCastException("Instance of JsonData doesn't hold " + what);
			return (T)d.value;
		}
		public static explicit operator int(JsonData d) { return As<int>(d, JsonType.Int, "an int"); }
		public static explicit operator string(JsonData d) { return As<string>(d, JsonType.String, "a string"); }

		public override string ToString()
		{
			switch (type)
			{
				case JsonType.Object: return "JsonData object";
				case JsonType.Array: return "JsonData array";
				case JsonType.Double: return ((double)value).ToString(CultureInfo.InvariantCulture);
				default: return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		// As LitJson's JsonData, an object is an IDictionary (keys in their order); it is read-only here.
		IDictionary Dict
		{
			get
			{
				if (obj == null) throw new InvalidOperationException("Instance of JsonData is not a dictionary");
				return obj;
			}
		}
		bool IDictionary.Contains(object key) { return Dict.Contains(key); }
		/// <summary>
		/// Setting a key through IDictionary throws NotSupportedException here, unlike LitJson,
		/// whose JsonData takes new or replaced keys.
		/// </summary>
		object IDictionary.this[object key] { get { return obj[(string)key]; } set { throw new NotSupportedException(); } }
		ICollection IDictionary.Keys { get { return Dict.Keys; } }
		ICollection IDictionary.Values { get { return Dict.Values; } }
		bool IDictionary.IsFixedSize { get { return true; } }
		bool IDictionary.IsReadOnly { get { return true; } }
		void IDictionary.Add(object key, object v) { throw new NotSupportedException(); }
		void IDictionary.Clear() { throw new NotSupportedException(); }
		void IDictionary.Remove(object key) { throw new NotSupportedException(); }
		IDictionaryEnumerator IDictionary.GetEnumerator() { return Dict.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return arr != null ? arr.GetEnumerator() : Dict.GetEnumerator(); }
		void ICollection.CopyTo(Array a, int i) { ((ICollection)(object)arr ?? Dict).CopyTo(a, i); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
	}
}
