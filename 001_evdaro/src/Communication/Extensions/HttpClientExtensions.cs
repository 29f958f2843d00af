/*
 * Adds JSON reading and posting to HTTP types with one shared set of serializer options: enums as
 * strings, Time values through TimeConverter, and case-insensitive property names. Bodies that are
 * posted and bodies that are parsed therefore follow the same rules.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using evdaro.Communication.Converters;

namespace evdaro.Communication.Extensions;

public static class HttpClientExtensions
{
    static JsonSerializerOptions jsonSerializerOptions;
    static HttpClientExtensions()
    {
        jsonSerializerOptions = new JsonSerializerOptions
        {
            Converters =
            {
                new JsonStringEnumConverter(),
                new TimeConverter()
            },
            PropertyNameCaseInsensitive = true
        };
    }
    
    /// <summary>
    /// Deserializes straight from the body stream, which is disposed once deserializing ends. The
    /// status code is not checked, and a body of JSON null gives null.
    /// </summary>
    public static async Task<T> ParseJsonAsync<T>(this HttpResponseMessage response) where T : class
    {
        // JSON deserialization based on download stream
        using (var stream = await response.Content.ReadAsStreamAsync())
            return await JsonSerializer.DeserializeAsync<T>(stream, jsonSerializerOptions);
    }

    /// <summary>
    /// Works like the response overload, for content that has already been taken from a response or
    /// built elsewhere.
    /// </summary>
    public static async Task<T> ParseJsonAsync<T>(this HttpContent httpContent) where T : class
    {
        // JSON deserialization based on download stream
        using (var stream = await httpContent.ReadAsStreamAsync())
            return await JsonSerializer.DeserializeAsync<T>(stream, jsonSerializerOptions);
    }

    /// <summary>
    /// The object is serialized to a string first and sent as UTF-8 with content type
    /// application/json. The response is returned whatever its status.
    /// </summary>
    public static async Task<HttpResponseMessage> PostJsonAsync<T>(this HttpClient httpClient, string requestUri, T obj)
    {
        StringContent content = new StringContent(JsonSerializer.Serialize(obj, jsonSerializerOptions),
            Encoding.UTF8, "application/json");
        return await httpClient.PostAsync(requestUri, content);
    }
}
