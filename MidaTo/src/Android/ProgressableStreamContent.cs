using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.IO;

namespace MidaTo.Android
{
    /// <summary>
    /// Progressable stream content.
    /// </summary>
    public class ProgressableStreamContent : HttpContent
    {
        /// <summary>
        /// The default size of the buffer.
        /// </summary>
        const int defaultBufferSize = 80 * 256; // 20Kb
        /// <summary>
        /// The wrapped content; this instance owns it and disposes it in Dispose.
        /// </summary>
        private HttpContent content;
        private int bufferSize;
        private Action<long, long> progress;

        /// <summary>
        /// Uses the default 20 KB buffer (80 * 256 = 20480 bytes).
        /// </summary>
        public ProgressableStreamContent(HttpContent content, Action<long, long> progress)
            : this(content, defaultBufferSize, progress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MidaTo.Android.ProgressableStreamContent"/> class.
        /// </summary>
        /// <param name="content">Content.</param>
        /// <param name="bufferSize">Buffer size.</param>
        /// <param name="progress">Progress.</param>
        public ProgressableStreamContent(HttpContent content, int bufferSize, Action<long, long> progress)
        {
            if (content == null)
                throw new ArgumentNullException("content");
            // A zero or negative size would produce a buffer that cannot hold any data.
            if (bufferSize <= 0)
                throw new ArgumentOutOfRangeException("bufferSize");

            this.content = content;
            this.bufferSize = bufferSize;
            this.progress = progress;

            // Copies headers such as Content-Type and Content-Length so the request describes the
            // same body as the wrapped content.
            foreach (var h in content.Headers)
                this.Headers.Add(h.Key, h.Value);
        }

        /// <summary>
        /// Serialize the HTTP content to a stream as an asynchronous operation.
        /// </summary>
        /// <returns>The to stream async.</returns>
        /// <param name="stream">The stream to which to write.</param>
        /// <param name="context">The associated transport context.</param>
        protected override Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // The copy runs on a thread-pool thread, and each read and write is synchronous inside
            // it.
            return Task.Run(async () => {
                var buffer = new Byte[bufferSize];
                long size;
                // Reports 0 when the wrapped content has no Content-Length, so callers must allow
                // a total of zero.
                TryComputeLength(out size);
                // An int counter, so bodies larger than int.MaxValue bytes overflow the count
                // reported to progress.
                var uploaded = 0;

                using (var sinput = await content.ReadAsStreamAsync())
                {
                    while (true)
                    {
                        var length = sinput.Read(buffer, 0, buffer.Length);
                        if (length <= 0) break;

                        // Progress is reported after each chunk is read and before it is written,
                        // so the last call carries the full byte count.
                        uploaded += length;
                        if(progress!=null)
                            progress((long)uploaded, size);

                        stream.Write(buffer, 0, length);
                        stream.Flush();
                    }
                }
                stream.Flush();
            });
        }

        /// <summary>
        /// When implemented in a derived class, computes the length of the stream if possible.
        /// </summary>
        /// <returns><c>true</c>, if length was computed, <c>false</c> otherwise.</returns>
        /// <param name="length">The computed length of the stream.</param>
        protected override bool TryComputeLength(out long length)
        {
            // A missing Content-Length turns into 0 while still returning true.
            length = content.Headers.ContentLength.GetValueOrDefault();
            return true;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="System.Net.Http.HttpContent"/> and optionally
        /// disposes of the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c>
        /// to releases only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                content.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
