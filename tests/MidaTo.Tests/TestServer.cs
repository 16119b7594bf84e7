namespace MidaTo.Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// A server on a free loopback port that answers each request with what the test says and
    /// keeps what it was sent.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly Func<string, string, (int Status, string Body)> answer;

        /// <summary>
        /// Starts the server; <paramref name="answer"/> gets the method and the path.
        /// </summary>
        public TestServer(Func<string, string, (int Status, string Body)> answer)
        {
            this.answer = answer;
            Url = "http://127.0.0.1:" + FreePort();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(ServeAsync);
        }

        /// <summary>The server's address, without a trailing slash.</summary>
        public string Url { get; }

        /// <summary>The requests received: method, path and body.</summary>
        public ConcurrentQueue<(string Method, string Path, string Body)> Requests { get; } = new ConcurrentQueue<(string, string, string)>();

        /// <summary>A loopback port that nothing listens on at the moment.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task ServeAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = await reader.ReadToEndAsync();
                }
                string method = context.Request.HttpMethod;
                string path = context.Request.Url.AbsolutePath;
                Requests.Enqueue((method, path, body));
                var (status, text) = answer(method, path);
                byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>Stops the server.</summary>
        public void Dispose()
        {
            listener.Close();
        }
    }
}
