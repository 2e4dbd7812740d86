/*
 * Sends built requests through an in-memory EchoHandler instead of the network and checks the
 * response-reading extension methods. A request without content is echoed as its method and URL,
 * one with content is echoed byte for byte with its content type, so JSON and XML bodies
 * round-trip back into Person.
 */
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Hydra.Http.Body;
using Hydra.Http.Extents;
using Xunit;

namespace Hydra.Http.Tests;

public class HttpClientExtentTests
{
    /// <summary>
    /// Public so BodyTests can also serialise it as XML.
    /// </summary>
    public class Person
    {
        public string? Name { get; set; }
        public int Age { get; set; }
    }

    // Answers with the request's body, or with its method and URL when it has none.
    private sealed class EchoHandler : HttpMessageHandler
    {
        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpContent content = request.Content == null
                ? new StringContent($"{request.Method} {request.RequestUri}")
                : new ByteArrayContent(await request.Content.ReadAsByteArrayAsync(cancellationToken)) { Headers = { ContentType = request.Content.Headers.ContentType } };
            return new HttpResponseMessage { Content = content };
        }
    }

    private static Task<HttpResponseMessage> Send(RequestBuilder builder)
    {
        // The handler answers in memory, so no socket or server is involved.
        return new HttpClient(new EchoHandler()).SendAsync(builder.Build());
    }

    [Fact]
    public async Task SendAsync_SendsTheBuiltRequest()
    {
        HttpResponseMessage response = await Send(RequestBuilder.Create("http://example.test/").AddPath("users").SetMethod("DELETE"));

        // AddPath leaves no trailing slash, so the echoed URL ends in "users".
        Assert.Equal("DELETE http://example.test/users", await response.ReadContentAsString());
    }

    [Fact]
    public async Task ReadContentAsStream_GivesTheReplyBytes()
    {
        HttpResponseMessage response = await Send(RequestBuilder.Create("http://example.test/"));

        Assert.Equal("GET http://example.test/", await new StreamReader(await response.ReadContentAsStream()).ReadToEndAsync());
    }

    [Fact]
    public async Task ReadJsonAndXmlContent_GiveTheObjectSent()
    {
        RequestBuilder builder = RequestBuilder.Create("http://example.test/", HttpMethod.Post);
        // The builder is reused and the second call sets an XML body, yet each send gets the body
        // set just before it; Web options write camelCase names and the round trip still gives Ann
        // and 3.
        Person? json = await (await Send(builder.SetBody(new JsonBody(new Person { Name = "Ann", Age = 3 }) { Options = JsonSerializerOptions.Web }))).ReadJsonContent<Person>();
        Person? xml = await (await Send(builder.SetBody(new XmlBody { Data = new Person { Name = "Bob", Age = 4 } }))).ReadXmlContent<Person>();

        Assert.Equal(("Ann", 3), (json?.Name, json?.Age));
        Assert.Equal(("Bob", 4), (xml?.Name, xml?.Age));
    }
}
