/*
 * Reflection helpers that flatten an object's public properties into strings or a name-to-value
 * dictionary, used for form bodies, URL parameters and headers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Web;

namespace Hydra.Http.Extents;

static class ObjectExtent
{
    public static string GetStringValue(this object? obj, IFormatProvider? formatProvider = null)
    {
        if (obj == null)
        {
            return "";
        }

        formatProvider ??= CultureInfo.InvariantCulture;

        // Types with a public ToString(IFormatProvider), such as int, double and DateTime, are
        // formatted with the provider, which is invariant by default, so 1.5 stays 1.5 under a
        // French culture; other types use plain ToString.
        MethodInfo? method = obj.GetType().GetMethod("ToString", [typeof(IFormatProvider)]);

        if (method != null)
        {
            return (string?)method.Invoke(obj, [formatProvider]) ?? "";
        }

        return obj.ToString() ?? "";
    }
    
    public static string UrlEncodeObject(this object obj, IFormatProvider? formatProvider = null)
    {
        StringBuilder builder = new();

        foreach (PropertyInfo p in obj.GetType().GetProperties())
        {
            if (builder.Length != 0)
                builder.Append('&');

            // Names are lower-cased and values URL-encoded, so City = "New York" gives
            // city=New+York.
            builder.Append(p.Name.ToLower() + "=" + HttpUtility.UrlEncode(p.GetValue(obj).GetStringValue(formatProvider)));
        }
        return builder.ToString();
    }

    public static Dictionary<string, object?> SerializeObjectToDictionary(object obj)
    {
        Dictionary<string, object?> dictionary = new();

        foreach (var property in obj.GetType().GetProperties())
        {
            dictionary[property.Name] = property.GetValue(obj);
        }

        return dictionary;
    }
}
