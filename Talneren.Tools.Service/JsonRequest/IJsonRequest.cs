/*
 * Contract for sending a JSON body with POST or PATCH and returning the response body as a string.
 */
using Talneren.Tools.Service.JsonRequest;
using System.Threading.Tasks;

namespace Talneren.Tools.Service.JsonRequest
{
    public interface IJsonRequest
    {
        Task<string> PostAsync(string json, HttpRequestInfo httpRequestInfo);
        Task<string> PatchAsync(string json, HttpRequestInfo httpRequestInfo);

    }
}
