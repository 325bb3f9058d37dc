// Stand-in for the SimpleJSON library: the members the game calls, with the parsing handed to
// System.Text.Json.Nodes. A missing member reads as an empty node, so chained look-ups never throw.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal JsonNode node;

		internal JSONNode (JsonNode node)
		{
			this.node = node;
		}

		/// <summary>
		/// Empty text parses to null.
		/// </summary>
		public static JSONNode Parse (string text)
		{
			if (string.IsNullOrEmpty (text)) return null;
			try
			{
				return new JSONNode (JsonNode.Parse (text));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public JSONNode this [string key] => new JSONNode (node is JsonObject o && o.TryGetPropertyValue (key, out JsonNode v) ? v : null);

		public JSONNode this [int index] => new JSONNode (node is JsonArray a && index >= 0 && index < a.Count ? a [index] : null);

		public int Count => node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0;

		public string Value => node is JsonValue v ? (v.TryGetValue (out string s) ? s : v.ToJsonString ()) : string.Empty;

		public double AsDouble => double.TryParse (Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;

		public int AsInt => (int)AsDouble;

		public bool AsBool => Value == "true";

		public JSONArray AsArray => new JSONArray (node as JsonArray);

		/// <summary>
		/// The node's JSON text: a string keeps its quotes.
		/// </summary>
		public override string ToString ()
		{
			return node == null ? string.Empty : node.ToJsonString (new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		public static bool operator == (JSONNode a, object b)
		{
			return ReferenceEquals (a, b);
		}

		public static bool operator != (JSONNode a, object b)
		{
			return !ReferenceEquals (a, b);
		}

		public override bool Equals (object obj)
		{
			return ReferenceEquals (this, obj);
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray (JsonArray node) : base (node)
		{
		}
	}

	public static class JSON
	{
		public static JSONNode Parse (string text)
		{
			return JSONNode.Parse (text);
		}
	}
}
