/*
 * File for a multipart form part: the stream and its sent file name.
 */
using System.IO;

namespace Hydra.Http.Interfaces;

public interface IFormFileContent
{
    public Stream? Stream { get; set; }
    public string FileName { get; set; }
}
