/*
 * Sends a stream to a URL with a chosen HTTP method and reports progress through an event.
 * UploadAsync wraps the stream in ProgressableStreamContent, whose callback forwards sent and
 * total counts to ProgressChanged. It returns only the response status code.
 */
#region Using Directives
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
#endregion

namespace MidaTo.Android.Managers
{
    public class UploadManager
    {
        #region Delegates

        public delegate void OnProgressChanged(long sent, long total);

        #endregion

        #region Fields
        private HttpClient client;
        private static object syncRoot = new object();

        private static UploadManager instance;
        #endregion

        #region Constructors

        public UploadManager()
        {
            this.client = new HttpClient();
            // HttpClient's timeout covers the whole SendAsync call, so an upload running longer
            // than twenty minutes is cancelled.
            this.client.Timeout = TimeSpan.FromMinutes(20);
        }
        #endregion

        #region Properties

        public static UploadManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new UploadManager();
                        }
                    }
                }

                return instance;
            }
        }

        #endregion

        #region Methods

        public async Task<HttpStatusCode> UploadAsync(Stream content, string targetUrl, HttpMethod method, long length)
        {
            var request = new HttpRequestMessage(method, targetUrl);
            var dContent = new StreamContent(content);

            // The length parameter is written as Content-Length as given, rather than read from
            // the stream.
            dContent.Headers.ContentLength = length;
            request.Content = new ProgressableStreamContent(dContent, 4096, (sent, total) =>
            {
                ProgressChanged?.Invoke(sent, total);
            });

            var response = await client.SendAsync(request);
            return response.StatusCode;
        }

        #endregion

        #region EventHandlers

        /// <summary>
        /// There is one event per instance, so with the shared Instance every concurrent upload
        /// reports through the same handlers.
        /// </summary>
        public event OnProgressChanged ProgressChanged;

        #endregion
    }
}
