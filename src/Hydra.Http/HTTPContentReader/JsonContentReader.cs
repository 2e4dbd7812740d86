/*
 * Reads JSON content into T; the default options match property names case-insensitively, so
 * "userName" fills UserName.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Hydra.Http.HTTPContentReader;

public class JsonContentReader<T> : IHttpContentReader<T>
{
    public Task<T?> ReadAsync(HttpContent content, CancellationToken cancellationToken = default)
    {
        return content.ReadFromJsonAsync<T>(Options, cancellationToken);
    }

    /// <summary>
    /// Replace before ReadAsync to change parsing.
    /// </summary>
    public JsonSerializerOptions Options { get; set; } = new() { PropertyNameCaseInsensitive = true };
}
