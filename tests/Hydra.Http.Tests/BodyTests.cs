/*
 * Builds a POST request with each body type through RequestBuilder and checks the content type and
 * the exact bytes each body produces. The Build helper awaits the built request and keeps only its
 * content, and FileContent is the smallest IFormFileContent needed for the form-data cases.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Hydra.Http.Body;
using Hydra.Http.Interfaces;
using Xunit;

namespace Hydra.Http.Tests;

public class BodyTests
{
    private sealed class FileContent : IFormFileContent
    {
        public Stream? Stream { get; set; }
        public string FileName { get; set; } = "";
    }

    private static async Task<HttpContent> Build(IBody body)
    {
        // Build returns a task, so it is awaited; the URL only needs to pass validation and is
        // never contacted.
        return (await RequestBuilder.Create("http://example.test/", HttpMethod.Post).SetBody(body).Build()).Content!;
    }

    [Fact]
    public async Task JsonBody_SendsJsonText()
    {
        HttpContent content = await Build(new JsonBody(new { Name = "Ann", Age = 3 }));

        Assert.Equal("application/json", content.Headers.ContentType?.MediaType);
        Assert.Equal("{\"Name\":\"Ann\",\"Age\":3}", await content.ReadAsStringAsync());
    }

    [Fact]
    public async Task XmlBody_SendsXmlThatAParserReadsFromTheBytes()
    {
        HttpContent content = await Build(new XmlBody { Data = new HttpClientExtentTests.Person { Name = "Ann", Age = 3 } });
        XDocument document = XDocument.Load(await content.ReadAsStreamAsync());

        Assert.Equal("application/xml", content.Headers.ContentType?.MediaType);
        Assert.Equal(("Person", "Ann"), (document.Root!.Name.LocalName, document.Root.Element("Name")?.Value));
    }

    [Fact]
    public async Task UrlEncodedBody_SendsLowerCasedNamesAndEscapedValues()
    {
        HttpContent content = await Build(new UrlEncodedBody { Data = new { Name = "A&B c", Age = 3 } });

        Assert.Equal("application/x-www-form-urlencoded", content.Headers.ContentType?.MediaType);
        // Property names are lower-cased and values form-encoded: "&" becomes %26 and the space
        // becomes "+".
        Assert.Equal("name=A%26B+c&age=3", await content.ReadAsStringAsync());
    }

    [Fact]
    public async Task FormDataBody_SendsPartsSeparatedByTheContentTypeBoundary()
    {
        FileContent file = new() { Stream = new MemoryStream("hello"u8.ToArray()), FileName = "a.txt" };
        HttpContent content = await Build(new FormDataBody { Data = new { Title = "Report", Count = 2, File = (IFormFileContent)file } });
        string boundary = content.Headers.ContentType!.Parameters.Single(p => p.Name == "boundary").Value!.Trim('"');
        // Splitting on "--boundary" gives the empty text before the first delimiter, one piece per
        // property (Title, Count, File), then the closing "--\r\n", five pieces in total.
        string[] parts = (await content.ReadAsStringAsync()).Split("--" + boundary);

        Assert.Equal("multipart/form-data", content.Headers.ContentType.MediaType);
        Assert.Equal(5, parts.Length);
        Assert.Contains("name=Title", parts[1]);
        // Each part is its headers, a blank line, the value, then CRLF before the next delimiter.
        Assert.EndsWith("\r\n\r\nReport\r\n", parts[1]);
        Assert.Contains("filename=a.txt", parts[3]);
        Assert.EndsWith("\r\n\r\nhello\r\n", parts[3]);
        Assert.Equal("--\r\n", parts[4]);
    }

    [Fact]
    public async Task FormDataBody_SendsNumbersInvariantlyAndANullFileAsAnEmptyPart()
    {
        // A current culture with a comma decimal separator makes the "1.5" check prove numbers are
        // written invariantly, not with the current culture.
        CultureInfo culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = culture;
        HttpContent content = await Build(new FormDataBody { Data = new { Price = 1.5, File = (IFormFileContent?)null } });
        string body = await content.ReadAsStringAsync();

        Assert.Contains("\r\n\r\n1.5\r\n", body);
        // A null file still yields a part, whose filename is the property name.
        Assert.Contains("filename=File", body);
    }

    [Fact]
    public async Task FormDataBody_RefusesOtherPropertyTypes()
    {
        // DateTime is not among the accepted property types, so building the form throws.
        await Assert.ThrowsAsync<NotSupportedException>(() => Build(new FormDataBody { Data = new { When = DateTime.Now } }));
    }

    [Fact]
    public async Task StreamBody_SendsTheStreamBytes()
    {
        HttpContent content = await Build(new StreamBody { Data = new MemoryStream([1, 2, 3]) });

        Assert.Equal("application/octet-stream", content.Headers.ContentType?.MediaType);
        Assert.Equal([1, 2, 3], await content.ReadAsByteArrayAsync());
    }
}
