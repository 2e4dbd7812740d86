/*
 * Sends the public properties of Data as an application/x-www-form-urlencoded string, for example
 * new { Name = "a b", Age = 3 } becomes name=a+b&age=3.
 */
using Hydra.Http.Extents;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Hydra.Http.Body;

public class UrlEncodedBody : IBody
{
    public object? Data { get; set; }

    public  Task<MediaTypeHeaderValue> GetContentType()
    {
        return Task.FromResult(new MediaTypeHeaderValue("application/x-www-form-urlencoded"));
    }

    public Task<HttpContent> GetContent()
    {
        return Task.FromResult((HttpContent)new StringContent(Data!.UrlEncodeObject()));
    }
}
