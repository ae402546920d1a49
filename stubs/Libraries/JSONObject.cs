// Stand-in for the JSONObject library: a JSON DOM with the members the game calls; parsing and printing go through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// One JSON value: null, string, number, bool, object or array. Objects keep their keys in the
/// order they were added or read, so printing and <see cref="ToDictionary"/> follow that order.
/// </summary>
public class JSONObject
{
    private enum Kind { Null, String, Number, Bool, Object, Array }

    private Kind _kind;
    // Object keys, parallel to list; null unless this is an object.
    private List<string> _keys;
    // How a number is printed: an int/long stays integral, a float or double keeps its precision.
    private object _number;

    /// <summary>Array elements, or an object's values in key order; null for other values.</summary>
    public List<JSONObject> list { get; private set; }

    /// <summary>The value of a string; null for other values.</summary>
    public string str { get; private set; }

    /// <summary>The value of a number as float; 0 for other values.</summary>
    public float n { get; private set; }

    /// <summary>The value of a number as int (a fraction is cut off); 0 for other values.</summary>
    public int intgr { get; private set; }

    /// <summary>The value of a bool; false for other values.</summary>
    public bool b { get; private set; }

    public bool IsNumber
    {
        get { return _kind == Kind.Number; }
    }

    /// <summary>An empty object.</summary>
    public JSONObject()
    {
        MakeObject();
    }

    /// <summary>
    /// Parses JSON text. Empty or unreadable text gives a null value (GetField then finds nothing).
    /// </summary>
    public JSONObject(string json)
    {
        _kind = Kind.Null;
        if (string.IsNullOrWhiteSpace(json))
        {
            return;
        }

        JToken token = TryParse(json);
        if (token != null)
        {
            CopyFrom(FromToken(token));
        }
    }

    private JSONObject(Kind kind)
    {
        _kind = kind;
        if (kind == Kind.Object)
        {
            MakeObject();
        }
        else if (kind == Kind.Array)
        {
            list = new List<JSONObject>();
        }
    }

    /// <summary>An empty object.</summary>
    public static JSONObject Create()
    {
        return new JSONObject();
    }

    /// <summary>Parses JSON text, as <see cref="JSONObject(string)"/>.</summary>
    public static JSONObject Create(string json)
    {
        return new JSONObject(json);
    }

    /// <summary>A new empty array each time.</summary>
    public static JSONObject arr
    {
        get { return new JSONObject(Kind.Array); }
    }

    public void AddField(string key, string value)
    {
        AddField(key, value == null ? new JSONObject(Kind.Null) : StringValue(value));
    }

    public void AddField(string key, int value)
    {
        AddField(key, NumberValue(value, value, value));
    }

    public void AddField(string key, float value)
    {
        AddField(key, NumberValue(value, value, ToInt(value)));
    }

    public void AddField(string key, bool value)
    {
        var node = new JSONObject(Kind.Bool);
        node.b = value;
        AddField(key, node);
    }

    /// <summary>
    /// Appends a key and value to this object (a null value turns into an object first). A null
    /// value is stored as JSON null.
    /// </summary>
    public void AddField(string key, JSONObject value)
    {
        if (key == null)
        {
            throw new ArgumentNullException(nameof(key));
        }

        if (_kind == Kind.Null)
        {
            MakeObject();
        }

        if (_kind != Kind.Object)
        {
            throw new InvalidOperationException("AddField needs a JSON object, not " + _kind + ".");
        }

        _keys.Add(key);
        list.Add(value ?? new JSONObject(Kind.Null));
    }

    /// <summary>Appends a string to this array (a null value turns into an array first).</summary>
    public void Add(string value)
    {
        if (_kind == Kind.Null)
        {
            _kind = Kind.Array;
            list = new List<JSONObject>();
        }

        if (_kind != Kind.Array)
        {
            throw new InvalidOperationException("Add needs a JSON array, not " + _kind + ".");
        }

        list.Add(value == null ? new JSONObject(Kind.Null) : StringValue(value));
    }

    /// <summary>The value under key, or null when this is not an object or has no such key.</summary>
    public JSONObject GetField(string key)
    {
        if (_kind != Kind.Object || key == null)
        {
            return null;
        }

        int index = _keys.IndexOf(key);
        return index < 0 ? null : list[index];
    }

    /// <summary>
    /// Sets value to the string under key and returns true; returns false and leaves value alone
    /// when the key is missing or does not hold a string.
    /// </summary>
    public bool GetField(ref string value, string key)
    {
        JSONObject field = GetField(key);
        if (field == null || field._kind != Kind.String)
        {
            return false;
        }

        value = field.str;
        return true;
    }

    /// <summary>
    /// Sets value to the number under key (a fraction is cut off; a string holding a whole number
    /// is read too) and returns true; returns false and leaves value alone otherwise.
    /// </summary>
    public bool GetField(ref int value, string key)
    {
        JSONObject field = GetField(key);
        if (field == null)
        {
            return false;
        }

        if (field._kind == Kind.Number)
        {
            value = field.intgr;
            return true;
        }

        int parsed;
        if (field._kind == Kind.String &&
            int.TryParse(field.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
        {
            value = parsed;
            return true;
        }

        return false;
    }

    /// <summary>
    /// An object's keys and values in key order: strings as their text, other values as their
    /// compact JSON. Anything but an object gives an empty dictionary. A repeated key keeps its
    /// first place and its last value.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        var result = new Dictionary<string, string>();
        if (_kind != Kind.Object)
        {
            return result;
        }

        for (int i = 0; i < _keys.Count; i++)
        {
            JSONObject value = list[i];
            result[_keys[i]] = value._kind == Kind.String ? value.str : value.ToString();
        }

        return result;
    }

    /// <summary>Compact JSON text.</summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        using (var writer = new JsonTextWriter(new StringWriter(builder, CultureInfo.InvariantCulture)))
        {
            writer.Formatting = Formatting.None;
            Write(writer);
        }

        return builder.ToString();
    }

    private void Write(JsonWriter writer)
    {
        switch (_kind)
        {
            case Kind.String:
                writer.WriteValue(str);
                break;
            case Kind.Number:
                WriteNumber(writer);
                break;
            case Kind.Bool:
                writer.WriteValue(b);
                break;
            case Kind.Object:
                writer.WriteStartObject();
                for (int i = 0; i < _keys.Count; i++)
                {
                    writer.WritePropertyName(_keys[i]);
                    list[i].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Kind.Array:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                {
                    item.Write(writer);
                }
                writer.WriteEndArray();
                break;
            default:
                writer.WriteNull();
                break;
        }
    }

    private void WriteNumber(JsonWriter writer)
    {
        // JSON has no NaN or infinity; they are printed as null rather than as invalid text.
        if (_number is float f)
        {
            if (float.IsNaN(f) || float.IsInfinity(f)) writer.WriteNull(); else writer.WriteValue(f);
        }
        else if (_number is double d)
        {
            if (double.IsNaN(d) || double.IsInfinity(d)) writer.WriteNull(); else writer.WriteValue(d);
        }
        else if (_number is long l)
        {
            writer.WriteValue(l);
        }
        else
        {
            writer.WriteValue(Convert.ToInt32(_number, CultureInfo.InvariantCulture));
        }
    }

    private void MakeObject()
    {
        _kind = Kind.Object;
        _keys = new List<string>();
        list = new List<JSONObject>();
    }

    private void CopyFrom(JSONObject other)
    {
        _kind = other._kind;
        _keys = other._keys;
        _number = other._number;
        list = other.list;
        str = other.str;
        n = other.n;
        intgr = other.intgr;
        b = other.b;
    }

    private static JSONObject StringValue(string value)
    {
        var node = new JSONObject(Kind.String);
        node.str = value;
        return node;
    }

    private static JSONObject NumberValue(object number, float asFloat, int asInt)
    {
        var node = new JSONObject(Kind.Number);
        node._number = number;
        node.n = asFloat;
        node.intgr = asInt;
        return node;
    }

    private static int ToInt(double value)
    {
        if (double.IsNaN(value)) return 0;
        if (value >= int.MaxValue) return int.MaxValue;
        if (value <= int.MinValue) return int.MinValue;
        return (int)value;
    }

    private static JToken TryParse(string json)
    {
        try
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
            {
                // Strings that look like dates stay strings; fractions are read as double.
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                JToken token = JToken.ReadFrom(reader);
                while (reader.Read())
                {
                    if (reader.TokenType != JsonToken.Comment)
                    {
                        return null; // trailing content after the value
                    }
                }
                return token;
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    private static JSONObject FromToken(JToken token)
    {
        switch (token.Type)
        {
            case JTokenType.Object:
                var obj = new JSONObject(Kind.Object);
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    obj._keys.Add(property.Name);
                    obj.list.Add(FromToken(property.Value));
                }
                return obj;
            case JTokenType.Array:
                var array = new JSONObject(Kind.Array);
                foreach (JToken item in (JArray)token)
                {
                    array.list.Add(FromToken(item));
                }
                return array;
            case JTokenType.Integer:
                object integer = ((JValue)token).Value;
                if (integer is long l)
                {
                    return NumberValue(l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l, l, ToInt(l));
                }
                // Past the range of long the reader gives a BigInteger; it is kept as a double.
                double big = (double)token;
                return NumberValue(big, (float)big, ToInt(big));
            case JTokenType.Float:
                double d = (double)token;
                return NumberValue(d, (float)d, ToInt(d));
            case JTokenType.Boolean:
                var boolean = new JSONObject(Kind.Bool);
                boolean.b = (bool)token;
                return boolean;
            case JTokenType.String:
                return StringValue((string)token);
            case JTokenType.Null:
            case JTokenType.Undefined:
                return new JSONObject(Kind.Null);
            default:
                // Dates, GUIDs and the like do not occur with the reader settings above; keep
                // their text.
                return StringValue(token.ToString(Formatting.None).Trim('"'));
        }
    }
}
