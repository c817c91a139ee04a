// Replacement for SimpleJSON (the small JSON library the scripts use to read the cloud save): JSONNode,
// JSONClass (object), JSONArray, JSONData (string, number, bool or null). Own code written from the callers;
// the parsing is System.Text.Json's. A node used as a string gives its value; ToString() gives JSON text.
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>The member named key, or null where there is none.</summary>
		public virtual JSONNode this[string key] { get { return null; } set { } }
		/// <summary>The element at index, or null where there is none.</summary>
		public virtual JSONNode this[int index] { get { return null; } set { } }
		public virtual int Count { get { return 0; } }
		/// <summary>The text of a value; "" for an object or array.</summary>
		public virtual string Value { get { return ""; } set { } }
		public JSONClass AsObject { get { return this as JSONClass; } }
		public JSONArray AsArray { get { return this as JSONArray; } }

		/// <summary>Parses JSON text; throws JsonException on malformed text.</summary>
		public static JSONNode Parse(string text)
		{
			using (var doc = JsonDocument.Parse(text)) return From(doc.RootElement);
		}

		static JSONNode From(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONClass();
					foreach (var p in e.EnumerateObject()) obj[p.Name] = From(p.Value);
					return obj;
				case JsonValueKind.Array:
					var array = new JSONArray();
					foreach (var item in e.EnumerateArray()) array.Add(From(item));
					return array;
				case JsonValueKind.String: return new JSONData(e.GetString());
				case JsonValueKind.Null: return new JSONData(null);
				default: return new JSONData(e.GetRawText(), true);
			}
		}

		internal static string Quote(string s) { return JsonSerializer.Serialize(s, Relaxed); }

		public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) ? null : node.Value; }
		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static bool operator ==(JSONNode a, object b) { return ReferenceEquals(a, b); }
		public static bool operator !=(JSONNode a, object b) { return !ReferenceEquals(a, b); }
		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class JSONClass : JSONNode
	{
		readonly Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();

		public override JSONNode this[string key]
		{
			get { JSONNode n; return members.TryGetValue(key, out n) ? n : null; }
			set { members[key] = value; }
		}
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < members.Count ? members.Values.ElementAt(index) : null; }
			set { if (index >= 0 && index < members.Count) members[members.Keys.ElementAt(index)] = value; }
		}
		public override int Count { get { return members.Count; } }
		public override string ToString()
		{
			return "{" + string.Join(",", members.Select(m => Quote(m.Key) + ":" + (ReferenceEquals(m.Value, null) ? "null" : m.Value.ToString()))) + "}";
		}
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();

		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : null; }
			set { if (index >= 0 && index < items.Count) items[index] = value; else items.Add(value); }
		}
		public override int Count { get { return items.Count; } }
		public void Add(JSONNode item) { items.Add(item); }
		public override string ToString()
		{
			return "[" + string.Join(",", items.Select(n => ReferenceEquals(n, null) ? "null" : n.ToString())) + "]";
		}
	}

	public class JSONData : JSONNode
	{
		string value;
		readonly bool raw; // a number or bool, written without quotes

		public JSONData(string value) { this.value = value; }
		internal JSONData(string value, bool raw) { this.value = value; this.raw = raw; }
		public override string Value { get { return value; } set { this.value = value; } }
		public override string ToString() { return value == null ? "null" : raw ? value : Quote(value); }
	}
}
