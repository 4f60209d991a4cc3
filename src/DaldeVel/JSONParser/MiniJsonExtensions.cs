/*
 * Converts between JSON text and the Hashtable/ArrayList trees that GetElement paths read, using
 * System.Text.Json. Parse loads a JsonDocument and copies it recursively through ToObject. Write
 * walks a tree with WriteValue into a Utf8JsonWriter over a memory stream. Because every JSON
 * number is read back as a double, an int that is written out returns as a double.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace DaldeVel.JSONParser
{
    /// <summary>
    /// JSON text to and from Hashtable (objects), ArrayList (arrays), double (numbers), bool, string and null.
    /// </summary>
    public static class MiniJsonExtensions
    {
        public static Hashtable hashtableFromJson(this string json)
        {
            // Malformed JSON throws JsonException. Valid JSON whose root is not an object, such as
            // "[1]", gives null through the as cast.
            return Parse(json) as Hashtable;
        }

        public static ArrayList arrayListFromJson(this string json)
        {
            return Parse(json) as ArrayList;
        }

        public static string toJson(this Hashtable obj)
        {
            return Write(obj);
        }

        public static string toJson(this ArrayList array)
        {
            return Write(array);
        }

        private static object Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                // ToObject copies everything into new objects before the document is disposed,
                // because JsonElements become unusable after disposal.
                return ToObject(document.RootElement);
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Hashtable table = new Hashtable();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // When a property name is repeated, the later value overwrites the earlier
                        // one in the table.
                        table[property.Name] = ToObject(property.Value);
                    }
                    return table;
                case JsonValueKind.Array:
                    ArrayList list = new ArrayList();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    // Integers become doubles too, so 3 reads as 3.0, and integers beyond 2^53
                    // lose precision.
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static string Write(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream))
                {
                    WriteValue(writer, value);
                }
                return System.Text.Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
            }
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    // Keys become invariant-culture strings, so an int key 1 is written as "1".
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IList)
            {
                writer.WriteStartArray();
                foreach (object item in (IList)value)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
            }
            else if (value is bool)
            {
                writer.WriteBooleanValue((bool)value);
            }
            else if (value is int || value is long)
            {
                // Only int and long are written as JSON integers. Other numeric types, such as
                // short or decimal, fall through to the string branch.
                writer.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (value is float)
            {
                // Utf8JsonWriter throws ArgumentException for NaN or infinite floats and doubles.
                writer.WriteNumberValue((float)value);
            }
            else if (value is double)
            {
                writer.WriteNumberValue((double)value);
            }
            else
            {
                // Any other value, an enum for example, is written as its invariant string form.
                writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
