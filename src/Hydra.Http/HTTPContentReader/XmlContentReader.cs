/*
 * Deserializes XML content into T, reading the whole body into a string first.
 */
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Hydra.Http.HTTPContentReader;

public class XmlContentReader<T> : IHttpContentReader<T> where T : class
{
    public async Task<T?> ReadAsync(HttpContent content, CancellationToken cancellationToken = default)
    {
        using (var reader = new StringReader(await content.ReadAsStringAsync(cancellationToken)))
        {
            return _serializer.Deserialize(reader) as T;
        }
    }

    /// <summary>
    /// Built once per reader instance and reused by every ReadAsync call.
    /// </summary>
    private XmlSerializer _serializer = new XmlSerializer(typeof(T));

}
