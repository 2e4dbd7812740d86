// Example of Hydra.Http. No remote API is reachable here, so the example brings its own server:
// an HttpListener on 127.0.0.1 (this machine) that answers with the method, URL and body it received.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using Hydra.Http;
using Hydra.Http.Body;
using Hydra.Http.Extents;

// Picks a free loopback port and starts an HttpListener there that answers exactly one request
// with a JSON echo of its method, URL and body. It then builds a POST with path segments, query
// parameters, a header and a JSON body, sends it, and prints what the server saw. The final await
// lets the single-request server task finish after the reply has been read.
TcpListener freePort = new(IPAddress.Loopback, 0);
freePort.Start();
string url = $"http://127.0.0.1:{((IPEndPoint)freePort.LocalEndpoint).Port}/";
// Port 0 makes the system choose a free port, and the probe is stopped so the HttpListener can
// bind that same port.
freePort.Stop();

using HttpListener listener = new();
listener.Prefixes.Add(url);
listener.Start();
Task server = Task.Run(async () =>
{
    HttpListenerContext context = await listener.GetContextAsync();
    string body = await new StreamReader(context.Request.InputStream).ReadToEndAsync();
    byte[] reply = JsonSerializer.SerializeToUtf8Bytes(new Echo(context.Request.HttpMethod, context.Request.Url!.AbsoluteUri, body));
    context.Response.ContentType = "application/json";
    await context.Response.OutputStream.WriteAsync(reply);
    context.Response.Close();
});

RequestBuilder builder = RequestBuilder.Create(url, HttpMethod.Post)
    .AddPath("users", "Jean Dupont")
    .AddUrlParameters(new { Page = 2, Sort = "name" })
    .AddHeaders("X-Request-Id", "42")
    .SetBody(new JsonBody(new { Name = "Jean Dupont", Age = 30 }));

using HttpClient client = new();
HttpResponseMessage response = await client.SendAsync(builder.Build());
Echo? echo = await response.ReadJsonContent<Echo>();
Console.WriteLine($"The server received: {echo?.Method} {echo?.Url}\n{echo?.Body}");
await server;

public record Echo(string Method, string Url, string Body);
