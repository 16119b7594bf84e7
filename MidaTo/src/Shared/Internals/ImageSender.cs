/*
 * Lets many callers queue ImageMetaData items while only one caller at a time empties the queue.
 * The first Enqueue call that finds no drain running becomes the drainer. It dequeues items until
 * the queue is empty and hands each one to Upload on a thread-pool task without waiting for it.
 */
using MidaTo.Shared.Models;
using MidaTo.Shared.ViewModels;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MidaTo.Shared.Internals
{
    public static partial class ImageSender
    {
        static readonly object syncRoot = new object();
        static Queue<ImageMetaData> que = new Queue<ImageMetaData>();

        private static bool processing;
        public static void Enqueue(ImageMetaData imd)
        {
            bool start = false;
            lock (syncRoot)
            {
                que.Enqueue(imd);
                // The processing flag is read and set only under syncRoot, so a second drain loop
                // never starts while one is already running.
                if (!processing)
                {
                    processing = true;
                    start = true;
                }
            }
            if (start)
            {
                Process();
            }

        }

        private static void Process()
        {

            while (true)
            {
                ImageMetaData img = null;
                lock (syncRoot)
                {
                    if (que.Count == 0)
                    {
                        // The flag is cleared in the same lock as the empty check, so an item
                        // enqueued just afterwards starts a new drain instead of being left in the
                        // queue.
                        processing = false;
                        break;
                    }
                    img = que.Dequeue();
                }

                if (img != null)
                {
                    ViewModelBase.SynchronizationContext.Post(async o =>
                    {
                    }, null);
                    Task.Run(() => Upload(img));
                }
            }

        }
    }

}
