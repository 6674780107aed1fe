/*
 * Sends a JSON string to a URL with HttpWebRequest and returns the response body as text. Both
 * methods follow the same sequence: copy the caller's headers, set the JSON content type and verb,
 * write the body, then read the whole response. They differ only in the HTTP verb.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace Talneren.Tools.Service.JsonRequest
{
    public class JsonRequest : IJsonRequest
    {
        public async Task<string> PostAsync(string json, HttpRequestInfo httpRequestInfo)
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(httpRequestInfo.Url);

            // Headers are added before the body is written, because a request's headers can no
            // longer change once its request stream is opened.
            foreach (var keyValue in httpRequestInfo.Headers)
            {
                httpWebRequest.Headers.Add(keyValue.Key, keyValue.Value);
            }


            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "POST";

            // Disposing the writer flushes and closes the request stream, which must happen before
            // GetResponse sends the request.
            using (var streamWriter = new System.IO.StreamWriter(httpWebRequest.GetRequestStream()))
            {
                await streamWriter.WriteAsync(json);
            }

            // GetResponse blocks the thread, and a non-success status throws WebException instead
            // of returning text.
            var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            string strResult = "";
            using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
            {
                strResult = await streamReader.ReadToEndAsync();
            }

            return strResult;
        }

        public async Task<string> PatchAsync(string json, HttpRequestInfo httpRequestInfo)
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(httpRequestInfo.Url);

            foreach (var keyValue in httpRequestInfo.Headers)
            {
                httpWebRequest.Headers.Add(keyValue.Key, keyValue.Value);
            }

            httpWebRequest.ContentType = "application/json";
            httpWebRequest.Method = "PATCH";

            using (var streamWriter = new System.IO.StreamWriter(httpWebRequest.GetRequestStream()))
            {
                await streamWriter.WriteAsync(json);
            }

            var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();

            string strResult = "";
            using (var streamReader = new System.IO.StreamReader(httpResponse.GetResponseStream()))
            {
                strResult = await streamReader.ReadToEndAsync();
            }

            return strResult;
        }
    }
}
