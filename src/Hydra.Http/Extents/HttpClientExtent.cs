/*
 * Adds HttpClient and response helpers. SendAsync accepts a pending request task, such as
 * RequestBuilder.Build(), awaits it and sends the result. The Read methods read response content
 * either directly or through an IHttpContentReader. The XML and JSON shortcuts pick the matching
 * reader type, and the TReader overload constructs it with its parameterless constructor. All of
 * these paths end in the overload that calls the reader's ReadAsync on the content.
 */
using Hydra.Http.HTTPContentReader;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Hydra.Http.Extents;

public static class HttpClientExtent
{
    public static async Task<HttpResponseMessage> SendAsync(this HttpClient httpClient, Task<HttpRequestMessage> requestBuilder, CancellationToken cancellationToken = default)
    {
        // A failed builder task throws here, before anything is sent.
        return await httpClient.SendAsync(await requestBuilder, cancellationToken);
    }

    public static Task<Stream> ReadContentAsStream(this HttpResponseMessage message, CancellationToken cancellationToken = default)
    {
        return message.Content.ReadAsStreamAsync(cancellationToken);
    }

    public static Task<string> ReadContentAsString(this HttpResponseMessage message, CancellationToken cancellationToken = default)
    {
        return message.Content.ReadAsStringAsync(cancellationToken);
    }

    public static Task<T?> ReadXmlContent<T>(this HttpResponseMessage message, CancellationToken cancellationToken = default) where T : class
    {
        return message.ReadContent<T, XmlContentReader<T>>(cancellationToken);
    }

    public static Task<T?> ReadJsonContent<T>(this HttpResponseMessage message, CancellationToken cancellationToken = default) where T : class
    {
        return message.ReadContent<T, JsonContentReader<T>>(cancellationToken);
    }

    /// <summary>
    /// A fresh reader per call, with its default settings.
    /// </summary>
    public static async Task<TResult?> ReadContent<TResult, TReader>(this HttpResponseMessage message, CancellationToken cancellationToken = default) where TReader : IHttpContentReader<TResult>, new()
    {
        return await message.ReadContent<TResult>(new TReader(), cancellationToken);
    }

    public static async Task<TResult?> ReadContent<TResult>(this HttpResponseMessage message, IHttpContentReader<TResult> reader, CancellationToken cancellationToken = default)
    {
        return await reader.ReadAsync(message.Content, cancellationToken);
    }
}
