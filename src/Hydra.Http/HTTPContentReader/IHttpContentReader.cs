/*
 * Strategy for turning HTTP content into a T; implementations may return null.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Hydra.Http.HTTPContentReader;

public interface IHttpContentReader<T>
{
    Task<T?> ReadAsync(HttpContent content, CancellationToken cancellationToken = default);
}
