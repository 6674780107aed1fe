/*
 * Checks JsonRequest against a local HttpListener that echoes each request back. POST and PATCH
 * must send the body as application/json with the given headers, and return the answer body as a
 * string.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Talneren.Tools.Service.JsonRequest;
using Xunit;

namespace Talneren.Tests
{
	public class JsonRequestTests
	{
		/// <summary>
		/// Answers each request with the method, content type, X-Token header and body it received.
		/// </summary>
		private static async Task Echo(HttpListener listener, int requests)
		{
			// It serves exactly the given number of requests and then returns, so awaiting it
			// confirms that both arrived.
			for (var i = 0; i < requests; i++)
			{
				var context = await listener.GetContextAsync();
				var request = context.Request;
				string body;
				using (var reader = new StreamReader(request.InputStream))
					body = await reader.ReadToEndAsync();
				var answer = Encoding.UTF8.GetBytes($"{request.HttpMethod} {request.ContentType} {request.Headers["X-Token"]} {body}");
				await context.Response.OutputStream.WriteAsync(answer);
				context.Response.Close();
			}
		}

		[Fact]
		public async Task PostAndPatchSendJsonWithHeadersAndReturnTheAnswer()
		{
			// Port 0 makes the system choose a free loopback port. The port is released again so
			// HttpListener can take it.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
			port.Stop();
			using var listener = new HttpListener();
			listener.Prefixes.Add(url);
			listener.Start();
			// The server is started before the requests and awaited last, so a failure in its loop
			// fails the test.
			var server = Echo(listener, 2);
			var info = new HttpRequestInfo { Url = url, Headers = new Dictionary<string, string> { ["X-Token"] = "abc" } };
			var request = new JsonRequest();

			Assert.Equal("POST application/json abc {\"a\":1}", await request.PostAsync("{\"a\":1}", info));
			Assert.Equal("PATCH application/json abc {\"b\":2}", await request.PatchAsync("{\"b\":2}", info));
			await server;
		}
	}
}
