/*
 * Serializes Data to JSON with Options, which default to the shared default options, and labels it
 * application/json.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Threading.Tasks;

namespace Hydra.Http.Body;

public class JsonBody : IBody
{
    public object? Data { get; set; }
    public JsonSerializerOptions Options { get; set; } = JsonSerializerOptions.Default;

    public JsonBody()
    {
    }

    public JsonBody(object data)
    {
        Data = data;
    }

    public Task<MediaTypeHeaderValue> GetContentType()
    {
        return Task.FromResult(new MediaTypeHeaderValue("application/json"));
    }

    public Task<HttpContent> GetContent()
    {
        // A null Data serializes to the JSON text null.
        return Task.FromResult((HttpContent)new StringContent(JsonSerializer.Serialize(Data, Options)));
    }
}
