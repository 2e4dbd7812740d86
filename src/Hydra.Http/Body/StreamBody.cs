/*
 * Sends the stream in Data as raw application/octet-stream content; Data must be set before
 * GetContent.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Hydra.Http.Body;

public class StreamBody : IBody
{
    public Stream? Data { get; set; }

    public Task<MediaTypeHeaderValue> GetContentType()
    {
        return Task.FromResult(new MediaTypeHeaderValue("application/octet-stream"));
    }

    public Task<HttpContent> GetContent()
    {
        // Wraps the stream without copying it.
        return Task.FromResult((HttpContent)new StreamContent(Data!));
    }
}
