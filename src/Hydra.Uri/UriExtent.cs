/*
 * Two Uri helpers: one appends path segments while keeping the query and fragment, the other
 * appends escaped key=value pairs after any existing query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Hydra.Uri.Extents;

public static class UriExtent
{
    public static System.Uri Combine(this System.Uri uri, bool escape, params string[] paths)
    {
        // GetLeftPart(Path) drops the query and fragment, which are put back on the result after
        // the segments.
        string path = uri.GetLeftPart(UriPartial.Path).TrimEnd('/');
        foreach (string element in paths)
        {
            // Slashes are trimmed first, so "/users/" becomes "users" and, when escaping, "a/b"
            // becomes "a%2Fb".
            string trimmed = element.Trim('/');
            path += "/" + (escape ? System.Uri.EscapeDataString(trimmed) : trimmed);
        }

        return new System.Uri(path + uri.Query + uri.Fragment);
    }

    public static System.Uri Combine(this System.Uri uri, Dictionary<string, string?> parameters)
    {
        if (parameters.Count == 0)
        {
            return uri;
        }

        string query = string.Join("&", parameters.Select(x => System.Uri.EscapeDataString(x.Key) + "=" + System.Uri.EscapeDataString(x.Value ?? "")));
        UriBuilder builder = new(uri);
        // UriBuilder.Query starts with '?', so [1..] strips it before joining: "?a=1" plus "b=2"
        // gives "a=1&b=2".
        builder.Query = builder.Query.Length > 1 ? builder.Query[1..] + "&" + query : query;
        return builder.Uri;
    }
}
