// Stand-in for MiniJSON (MiniJSON.Json and the Facebook SDK's copy Facebook.MiniJSON.Json): parsing and writing handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        // Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; null on bad input.
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    return Read(doc.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject())
                        dict[p.Name] = Read(p.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray())
                        list.Add(Read(item));
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l))
                        return l;
                    // A whole number too big for a long, or one written with an exponent and no
                    // point, comes back as a double here, where MiniJSON returns 0 as a long.
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer, obj);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object value)
        {
            if (value == null)
                w.WriteNullValue();
            else if (value is string)
                w.WriteStringValue((string)value);
            else if (value is bool)
                w.WriteBooleanValue((bool)value);
            else if (value is IDictionary)
            {
                w.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    w.WritePropertyName(entry.Key.ToString());
                    Write(w, entry.Value);
                }
                w.WriteEndObject();
            }
            else if (value is IList)
            {
                w.WriteStartArray();
                foreach (object item in (IList)value)
                    Write(w, item);
                w.WriteEndArray();
            }
            else if (value is char)
                w.WriteStringValue(value.ToString());
            else if (value is float)
                w.WriteNumberValue((float)value);
            else if (value is double || value is decimal)
                w.WriteNumberValue(Convert.ToDouble(value));
            else if (value is ulong)
                w.WriteNumberValue((ulong)value);
            else if (value is int || value is uint || value is long || value is short || value is ushort || value is byte || value is sbyte)
                w.WriteNumberValue(Convert.ToInt64(value));
            else
                w.WriteStringValue(value.ToString());
        }
    }
}

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return global::MiniJSON.Json.Serialize(obj);
        }
    }
}
