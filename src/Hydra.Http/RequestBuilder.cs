/*
 * Collects a request's URL, method, query parameters, headers and body through chainable calls,
 * then Build turns them into an HttpRequestMessage. Set methods replace a whole collection, while
 * Add methods merge into it or overwrite a single key; the dictionary overloads of both skip empty
 * input. Object and object-valued overloads first flatten properties with the ObjectExtent helpers
 * and convert each value to a string. Build checks the URL, combines it with the parameters,
 * copies the headers and attaches the body's content and content type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Hydra.Http.Body;
using Hydra.Http.Extents;
using Hydra.IEnumerable;
using Hydra.Uri.Extents;

namespace Hydra.Http;

public class RequestBuilder
{
    public System.Uri? Url { get; private set; }
    public IBody? Body { get; private set; }
    /// <summary>
    /// GET unless SetMethod is called.
    /// </summary>
    public HttpMethod Method { get; private set; } = HttpMethod.Get;
    public Dictionary<string, string?> UrlParameters { get; private set; } = new();
    public Dictionary<string, string?> Headers { get; private set; } = new();

    public RequestBuilder()
    {
    }

    /// <summary>
    /// The two dictionaries are copied so Add calls on a clone leave the original alone, but Body
    /// is the same IBody instance in both.
    /// </summary>
    private RequestBuilder(RequestBuilder requestBuilder)
    {
        Url = requestBuilder.Url;
        Method = requestBuilder.Method;
        UrlParameters = requestBuilder.UrlParameters.ToDictionary(x => x.Key, x => x.Value);
        Headers = requestBuilder.Headers.ToDictionary(x => x.Key, x => x.Value);
        Body = requestBuilder.Body;
    }

    public static RequestBuilder Create()
    {
        return new RequestBuilder();
    }

    public static RequestBuilder Create(System.Uri? url, HttpMethod? method = null)
    {
        RequestBuilder builder = new();
        if (url != null)
        {
            builder.SetUrl(url);
        }

        if (method != null)
        {
            builder.SetMethod(method);
        }

        return builder;
    }

    public static RequestBuilder Create(string? url, HttpMethod? method = null)
    {
        // A relative or malformed URL string throws UriFormatException from the Uri constructor.
        return Create(new System.Uri(url!), method);
    }

    public RequestBuilder Clone()
    {
        return new RequestBuilder(this);
    }

    public RequestBuilder SetUrl(string url)
    {
        return SetUrl(new System.Uri(url));
    }

    public RequestBuilder SetUrl(System.Uri url)
    {
        Url = url;
        return this;
    }

    public RequestBuilder AddPath(params string[] pathElements)
    {
        // With no URL set this leaves Url null, so path elements are dropped.
        Url = Url?.Combine(true, pathElements);
        return this;
    }

    public RequestBuilder SetMethod(HttpMethod method)
    {
        Method = method;
        return this;
    }

    public RequestBuilder SetMethod(string method)
    {
        Method = new HttpMethod(method);
        return this;
    }

    public RequestBuilder SetUrlParameters(object urlParameters, IFormatProvider? formatProvider = null)
    {
        return SetUrlParameters(ObjectExtent.SerializeObjectToDictionary(urlParameters), formatProvider);
    }

    public RequestBuilder SetUrlParameters(Dictionary<string, object?> urlParameters, IFormatProvider? formatProvider = null)
    {
        // Values become strings via GetStringValue: null gives an empty string, and 2.5 gives 2.5
        // under the invariant default.
        Dictionary<string, string?> builtUrlParameters = urlParameters.ToDictionary(k => k.Key, v => (string?)v.Value.GetStringValue(formatProvider));
        return SetUrlParameters(builtUrlParameters);
    }

    public RequestBuilder SetUrlParameters(Dictionary<string, string?> urlParameters)
    {
        if (urlParameters.Count == 0)
        {
            return this;
        }

        // Keeps the caller's dictionary itself, not a copy, so later changes to it show in the
        // builder and AddUrlParameters(key, value) writes into it.
        UrlParameters = urlParameters;

        return this;
    }

    public RequestBuilder SetUrlParameters(string key, string value)
    {
        // Replaces every existing parameter with this single pair.
        UrlParameters = new Dictionary<string, string?> { [key] = value };
        return this;
    }

    public RequestBuilder AddUrlParameters(object urlParameters, IFormatProvider? formatProvider = null)
    {
        return AddUrlParameters(ObjectExtent.SerializeObjectToDictionary(urlParameters), formatProvider);
    }

    public RequestBuilder AddUrlParameters(Dictionary<string, object?> urlParameters, IFormatProvider? formatProvider = null)
    {
        Dictionary<string, string?> builtUrlParameters = urlParameters.ToDictionary(k => k.Key, v => (string?)v.Value.GetStringValue(formatProvider));
        return AddUrlParameters(builtUrlParameters);
    }


    public RequestBuilder AddUrlParameters(Dictionary<string, string?> urlParameters)
    {
        if (urlParameters.Count == 0)
        {
            return this;
        }
        
        UrlParameters.MergeRight(urlParameters);

        return this;
    }

    public RequestBuilder AddUrlParameters(string key, string value)
    {
        // Adds or overwrites just this key.
        UrlParameters[key] = value;
        return this;
    }

    public RequestBuilder SetHeaders(object headers, IFormatProvider? formatProvider = null)
    {
        return SetHeaders(ObjectExtent.SerializeObjectToDictionary(headers), formatProvider);
    }

    public RequestBuilder SetHeaders(Dictionary<string, object?> headers, IFormatProvider? formatProvider = null)
    {
        Dictionary<string, string?> builtHeaders = headers.ToDictionary(k => k.Key, v => (string?)v.Value.GetStringValue(formatProvider));
        return SetHeaders(builtHeaders);
    }

    public RequestBuilder SetHeaders(Dictionary<string, string?> headers)
    {
        // An empty dictionary leaves the current headers in place instead of clearing them.
        if (headers.Count == 0)
        {
            return this;
        }
        
        // As with parameters, the caller's dictionary is stored directly.
        Headers = headers;
        return this;
    }

    public RequestBuilder SetHeaders(string key, string value)
    {
        // Drops all earlier headers.
        Headers = new Dictionary<string, string?> { [key] = value };
        return this;
    }

    public RequestBuilder AddHeaders(object headers, IFormatProvider? formatProvider = null)
    {
        return AddHeaders(ObjectExtent.SerializeObjectToDictionary(headers), formatProvider);
    }


    public RequestBuilder AddHeaders(Dictionary<string, object?> headers, IFormatProvider? formatProvider = null)
    {
        Dictionary<string, string?> builtHeaders = headers.ToDictionary(k => k.Key, v => (string?)v.Value.GetStringValue(formatProvider));
        return AddHeaders(builtHeaders);
    }

    public RequestBuilder AddHeaders(Dictionary<string, string?> headers)
    {
        if (headers.Count == 0)
        {
            return this;
        }
        
        Headers.MergeRight(headers);
        return this;
    }

    public RequestBuilder AddHeaders(string key, string value)
    {
        // Adds or overwrites this header name.
        Headers[key] = value;
        return this;
    }

    public RequestBuilder SetBody(IBody body)
    {
        Body = body;
        return this;
    }

    /// <summary>
    /// Validates first, then creates a new message on each call from the current state, leaving the
    /// builder unchanged.
    /// </summary>
    public async Task<HttpRequestMessage> Build()
    {
        // A missing Url gives a null string here, so an unset URL fails with Url is empty.
        if (string.IsNullOrWhiteSpace(Url?.ToString()))
        {
            throw new RequestBuilderException("Url is empty");
        }

        if (Url?.Scheme != System.Uri.UriSchemeHttp && Url?.Scheme != System.Uri.UriSchemeHttps)
        {
            throw new RequestBuilderException("Url format is invalid");
        }

        HttpRequestMessage request = new(Method, Url!.Combine(UrlParameters).ToString());
        foreach (KeyValuePair<string, string?> keyValue in Headers)
        {
            // Content headers such as Content-Type are rejected by request headers and come from
            // the Body instead.
            request.Headers.Add(keyValue.Key, keyValue.Value);
        }

        if (Body != null)
        {
            // Content is created before its headers can be set; the content type then replaces any
            // default the content carried, such as text/plain from StringContent.
            request.Content = await Body.GetContent();
            request.Content.Headers.ContentType = await Body.GetContentType();
        }

        return request;
    }

    /// <summary>
    /// Thrown by Build when the URL is missing or not http or https.
    /// </summary>
    public class RequestBuilderException(string message) : Exception(message);
}
