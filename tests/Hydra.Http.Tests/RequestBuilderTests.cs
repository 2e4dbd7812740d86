/*
 * Checks RequestBuilder end to end by building requests and reading back the URL, method and
 * headers. It covers URL validation, path escaping, how Set and Add differ for URL parameters and
 * headers, number formatting, and that Clone gives an independent copy.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Hydra.Http.Tests;

public class RequestBuilderTests
{
    [Fact]
    public async Task Build_GivesRequestWithUrlAndMethod()
    {
        HttpRequestMessage created = await RequestBuilder.Create("https://example.test/api", HttpMethod.Put).Build();
        HttpRequestMessage set = await RequestBuilder.Create().SetUrl("http://example.test/").SetMethod("PATCH").Build();

        Assert.Equal((HttpMethod.Put, "https://example.test/api"), (created.Method, created.RequestUri!.AbsoluteUri));
        Assert.Equal((HttpMethod.Patch, "http://example.test/"), (set.Method, set.RequestUri!.AbsoluteUri));
    }

    [Fact]
    public async Task Build_RefusesEmptyOrNonHttpUrl()
    {
        var empty = await Assert.ThrowsAsync<RequestBuilder.RequestBuilderException>(() => RequestBuilder.Create().Build());
        // A well-formed URL with a non-HTTP scheme is refused with a different message from a
        // missing one.
        var ftp = await Assert.ThrowsAsync<RequestBuilder.RequestBuilderException>(() => RequestBuilder.Create("ftp://example.test/").Build());

        Assert.Equal("Url is empty", empty.Message);
        Assert.Equal("Url format is invalid", ftp.Message);
    }

    [Fact]
    public async Task AddPath_EscapesEachSegmentAndKeepsQuery()
    {
        HttpRequestMessage request = await RequestBuilder.Create("http://example.test/api/?a=1").AddPath("/users/", "Jean Dupont", "a/b").Build();

        // The trailing slash of "/api/" is dropped, "/users/" trimmed to "users", the space and
        // the inner slash escaped, and the existing "?a=1" kept after the path.
        Assert.Equal("http://example.test/api/users/Jean%20Dupont/a%2Fb?a=1", request.RequestUri!.AbsoluteUri);
    }

    [Fact]
    public async Task UrlParameters_SetReplacesAddMergesAndBuildEscapesAfterQuery()
    {
        RequestBuilder builder = RequestBuilder.Create("http://example.test/?a=1")
            .SetUrlParameters(new { Name = "x", Page = 1 })
            .SetUrlParameters(new Dictionary<string, string?>())
            .AddUrlParameters(new Dictionary<string, object?> { ["Page"] = 2, ["Q"] = "a&b c", ["Empty"] = null });
        HttpRequestMessage merged = await builder.Build();
        HttpRequestMessage replaced = await builder.SetUrlParameters("Page", "3").Build();

        // Setting an empty dictionary leaves Name and Page in place, Add overwrites Page with 2, a
        // null value is sent as "Empty=", and all of them follow the URL's own a=1.
        Assert.Equal("http://example.test/?a=1&Name=x&Page=2&Q=a%26b%20c&Empty=", merged.RequestUri!.AbsoluteUri);
        // The same builder is reused; setting a single pair replaces every earlier parameter,
        // leaving only Page=3 after a=1.
        Assert.Equal("http://example.test/?a=1&Page=3", replaced.RequestUri!.AbsoluteUri);
    }

    [Fact]
    public void UrlParameters_FormatNumbersWithGivenProvider()
    {
        RequestBuilder builder = RequestBuilder.Create().AddUrlParameters(new { Price = 1.5 }, new NumberFormatInfo { NumberDecimalSeparator = "," });

        // UrlParameters holds already formatted strings, readable without Build; the given
        // provider turns 1.5 into "1,5".
        Assert.Equal("1,5", builder.UrlParameters["Price"]);
    }

    [Fact]
    public async Task Headers_SetReplacesAddMergesAndBuildSendsThem()
    {
        HttpRequestMessage request = await RequestBuilder.Create("http://example.test/")
            .SetHeaders("X-Old", "1")
            .SetHeaders(new { Accept = "text/plain" })
            .AddHeaders(new Dictionary<string, string?> { ["Accept"] = "application/json", ["X-Id"] = "7" })
            .Build();

        // Setting headers from an object drops X-Old, Add then overrides Accept and adds X-Id;
        // Order() makes the check independent of header order.
        Assert.Equal(["Accept: application/json", "X-Id: 7"], request.Headers.Select(h => h.Key + ": " + string.Join(",", h.Value)).Order());
    }

    [Fact]
    public async Task Clone_ChangesWithoutTouchingOriginal()
    {
        RequestBuilder original = RequestBuilder.Create("http://example.test/a").AddUrlParameters("p", "1").AddHeaders("X-Id", "1");
        RequestBuilder clone = original.Clone().SetUrl("http://example.test/b").SetMethod(HttpMethod.Post).AddUrlParameters("p", "2").AddHeaders("X-Id", "2");
        HttpRequestMessage first = await original.Build();
        HttpRequestMessage second = await clone.Build();

        // Changing the clone's URL, method, parameter and header leaves every one of the
        // original's values as they were.
        Assert.Equal((HttpMethod.Get, "http://example.test/a?p=1", "1"), (first.Method, first.RequestUri!.AbsoluteUri, first.Headers.GetValues("X-Id").Single()));
        Assert.Equal((HttpMethod.Post, "http://example.test/b?p=2", "2"), (second.Method, second.RequestUri!.AbsoluteUri, second.Headers.GetValues("X-Id").Single()));
    }
}
