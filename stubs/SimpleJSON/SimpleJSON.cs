// Replaces SimpleJSON (namespace SimpleJSON): JSON.Parse, JSONNode (string indexer, a missing key
// gives a node equal to null that can be indexed again, AsInt, AsFloat, AsBool, AsArray, Value,
// conversion to string), JSONArray (int indexer, Count) and JSONClass. Parsing is handed to
// System.Text.Json; numbers are read in the invariant culture. Bad JSON throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (var document = JsonDocument.Parse(aJSON))
            {
                return JSONNode.From(document.RootElement);
            }
        }
    }

    public class JSONNode
    {
        // The JSON text of this node; a missing node has none.
        private readonly string _json;
        private readonly string _value;
        private readonly JsonValueKind _kind;

        internal JSONNode(string json, string value, JsonValueKind kind)
        {
            _json = json;
            _value = value;
            _kind = kind;
        }

        internal static JSONNode From(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass(element.GetRawText());
                    foreach (var property in element.EnumerateObject())
                    {
                        obj.Children[property.Name] = From(property.Value);
                    }
                    return obj;
                case JsonValueKind.Array:
                    var array = new JSONArray(element.GetRawText());
                    foreach (var item in element.EnumerateArray())
                    {
                        array.Items.Add(From(item));
                    }
                    return array;
                case JsonValueKind.String:
                    return new JSONNode(element.GetRawText(), element.GetString(), element.ValueKind);
                case JsonValueKind.True:
                    return new JSONNode("true", "true", element.ValueKind);
                case JsonValueKind.False:
                    return new JSONNode("false", "false", element.ValueKind);
                case JsonValueKind.Null:
                    return new JSONNode("null", "", element.ValueKind);
                default:
                    return new JSONNode(element.GetRawText(), element.GetRawText(), element.ValueKind);
            }
        }

        /// <summary>A node for a key or index that is not there.</summary>
        internal static JSONNode Missing()
        {
            return new JSONNode(null, "", JsonValueKind.Undefined);
        }

        /// <summary>True for a missing key and for JSON null: such a node == null.</summary>
        private bool IsNothing
        {
            get { return _kind == JsonValueKind.Undefined || _kind == JsonValueKind.Null; }
        }

        public virtual JSONNode this[string aKey]
        {
            get { return Missing(); }
        }

        /// <summary>The text of a string, number or bool node; "" otherwise.</summary>
        public virtual string Value
        {
            get { return _value; }
        }

        public int AsInt
        {
            get
            {
                double number;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : 0;
            }
        }

        public float AsFloat
        {
            get
            {
                float number;
                return float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0f;
            }
        }

        /// <summary>true/false as written; another text counts as true when it is not empty.</summary>
        public bool AsBool
        {
            get
            {
                bool flag;
                return bool.TryParse(Value, out flag) ? flag : !string.IsNullOrEmpty(Value);
            }
        }

        /// <summary>This array; a missing node gives an empty array, another node null.</summary>
        public JSONArray AsArray
        {
            get
            {
                if (IsNothing)
                {
                    return new JSONArray("[]");
                }
                return this as JSONArray;
            }
        }

        public override string ToString()
        {
            return _json ?? "";
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (b == null && a is JSONNode node && node.IsNothing)
            {
                return true;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONArray : JSONNode, IEnumerable
    {
        internal readonly List<JSONNode> Items = new List<JSONNode>();

        internal JSONArray(string json) : base(json, "", JsonValueKind.Array)
        {
        }

        public JSONNode this[int aIndex]
        {
            get { return aIndex >= 0 && aIndex < Items.Count ? Items[aIndex] : Missing(); }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    public class JSONClass : JSONNode
    {
        internal readonly Dictionary<string, JSONNode> Children = new Dictionary<string, JSONNode>();

        internal JSONClass(string json) : base(json, "", JsonValueKind.Object)
        {
        }

        public override JSONNode this[string aKey]
        {
            get { return Children.TryGetValue(aKey, out var node) ? node : Missing(); }
        }
    }
}
