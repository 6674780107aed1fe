/*
 * Holds a target URL and extra headers to send with a JSON request.
 */
using System.Collections.Generic;

namespace Talneren.Tools.Service.JsonRequest
{
    public class HttpRequestInfo
    {
        public string Url { get; set; }
        public Dictionary<string, string> Headers = new Dictionary<string, string>();
    }
}
