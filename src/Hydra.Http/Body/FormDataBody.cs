/*
 * Turns the public properties of Data into a multipart/form-data body. File-typed properties
 * become stream parts that carry a file name, and primitive and string properties become text
 * parts. Any other property type stops the build with an exception.
 */
using Hydra.Http.Extents;
using Hydra.Http.Interfaces;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Hydra.Http.Body;

public class FormDataBody : IBody
{
    public object? Data { get; set; }
    /// <summary>
    /// One random boundary per instance, shared by the content-type header and the multipart
    /// content so both name the same separator.
    /// </summary>
    private readonly string _boundary = Guid.NewGuid().ToString();

    public Task<MediaTypeHeaderValue> GetContentType()
    {
        return Task.FromResult(new MediaTypeHeaderValue("multipart/form-data") { Parameters = { new NameValueHeaderValue("boundary", _boundary) } });
    }

    public Task<HttpContent> GetContent()
    {
        MultipartFormDataContent multipartFormDataContent = new(_boundary);

        foreach (var property in Data!.GetType().GetProperties())
        {

            // Checked on the declared type: int passes, while DateTime or int? throws.
            if (!property.PropertyType.IsPrimitive && property.PropertyType != typeof(string) && property.PropertyType != typeof(IFormFileContent))
            {
                throw new NotSupportedException("Type " + property.PropertyType.Name  + " non supporté.");
            }

            if (property.PropertyType == typeof(IFormFileContent))
            {
                var formFile = property.GetValue(Data) as IFormFileContent;
                multipartFormDataContent.Add(new StreamContent(formFile?.Stream ?? new MemoryStream()), property.Name, formFile?.FileName ?? property.Name);
                continue;
            }

            multipartFormDataContent.Add(new StringContent(property.GetValue(Data).GetStringValue()), property.Name);

        }

        return Task.FromResult((HttpContent)multipartFormDataContent);
    }
}
