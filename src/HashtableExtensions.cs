/*
 * Path lookups into parsed JSON trees. TryFind walks the segments. GetElement throws
 * KeyNotFoundException for a missing path and otherwise converts the value found, while
 * ContainsElement and IsType only report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Dot-separated paths into nested Hashtable / ArrayList data: a segment is a key or an index
/// ("worlds.0.levels"); "" is the table itself.
/// </summary>
public static class HashtableExtensions
{
    public static T GetElement<T>(this Hashtable table, string path)
    {
        return Get<T>(table, path);
    }

    public static T GetElement<T>(this ArrayList list, string path)
    {
        return Get<T>(list, path);
    }

    public static bool ContainsElement(this Hashtable table, string path)
    {
        object value;
        return TryFind(table, path, out value);
    }

    public static bool IsType<T>(this Hashtable table, string path)
    {
        object value;
        return TryFind(table, path, out value) && value is T;
    }

    private static T Get<T>(object root, string path)
    {
        object value;
        if (!TryFind(root, path, out value))
        {
            throw new KeyNotFoundException(path);
        }

        if (value is T)
        {
            return (T)value;
        }

        // Convert.ChangeType turns a parsed 3.0 into int 3 or "12" into 12. A found null value
        // throws InvalidCastException when T is a value type.
        return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }

    private static bool TryFind(object root, string path, out object value)
    {
        value = root;
        if (path.Length == 0)
        {
            return true;
        }

        foreach (string segment in path.Split('.'))
        {
            int index;
            // Inside a table a segment is always a key, so "0" looks up the key "0", not an index.
            if (value is Hashtable && ((Hashtable)value).ContainsKey(segment))
            {
                value = ((Hashtable)value)[segment];
            }
            else if (value is ArrayList && int.TryParse(segment, NumberStyles.None, CultureInfo.InvariantCulture, out index) && index < ((ArrayList)value).Count)
            {
                value = ((ArrayList)value)[index];
            }
            else
            {
                value = null;
                return false;
            }
        }

        return true;
    }
}
