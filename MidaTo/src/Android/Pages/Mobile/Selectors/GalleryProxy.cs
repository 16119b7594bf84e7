/*
 * Holds one process-wide list of ImageMetaData for the gallery pages. Add wraps a URL in an entry
 * marked Local, and Clear empties the list. The lock guards only the creation of the instance;
 * reads and writes of the list itself take no lock.
 */
using System.Collections.Generic;
using MidaTo.Shared.Models;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
    public class GalleryProxy
    {
        private static object syncRoot = new object();

        private static GalleryProxy instance;

        private List<ImageMetaData> images;

        public static GalleryProxy Instance
        {
            get
            {
                // Double-checked creation: the outer check skips the lock once an instance exists,
                // and the inner check stops a second thread that waited on the lock from creating
                // another instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new GalleryProxy();
                        }
                    }
                }
                return instance;
            }
        }

        private GalleryProxy()
        {
            this.images = new List<ImageMetaData>();
        }

        /// <summary>
        /// Returns the live list rather than a copy, so every holder sees changes made through Add
        /// and Clear.
        /// </summary>
        public List<ImageMetaData> Images
        {
            get { return this.images; }
        }

        public void Add(string url)
        {
            var source = new ImageMetaData
            {
                Url = url,
                Status = ImageStatus.Local,
            };
            this.images.Add(source);
        }

        public void Remove(string url)
        {
        }

        public void Clear()
        {
            this.images.Clear();
        }
    }
}
