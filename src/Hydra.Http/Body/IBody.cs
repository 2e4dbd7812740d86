/*
 * Builds a request body's content and the media type sent with it.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Hydra.Http.Body;

public interface IBody
{
    Task<MediaTypeHeaderValue> GetContentType();
    Task<HttpContent> GetContent();
}
