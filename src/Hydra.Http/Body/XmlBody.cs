/*
 * Serializes Data with an XmlSerializer built for its runtime type and sends the bytes as
 * application/xml.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Hydra.Http.Body;

public class XmlBody : IBody
{
    public object? Data { get; set; }

    public Task<MediaTypeHeaderValue> GetContentType()
    {
        return Task.FromResult(new MediaTypeHeaderValue("application/xml"));
    }

    public async Task<HttpContent> GetContent()
    {
        XmlSerializer serializer = new(Data!.GetType());
        await using MemoryStream stream = new();
        serializer.Serialize(stream, Data);
        // The bytes are copied out, so disposing the stream afterwards does not affect the
        // content.
        return new ByteArrayContent(stream.ToArray());
    }
}
