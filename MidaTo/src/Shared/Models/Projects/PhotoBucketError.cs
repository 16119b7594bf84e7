/*
 * Pairs numeric codes with localized messages for photo bucket validation. Each static ErrorN
 * getter builds a new instance whose text is read from StringService when the getter is read.
 * InitErrors collects those getters into Items by reflection. Items is empty until InitErrors
 * runs, and each call appends again.
 */
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaTo.Shared.Models.Projects
{
    public class PhotoBucketError
    {
        public string Error { get; set; }

        public int Code { get; set; }

        public static PhotoBucketError Error0
        {
            get
            {
                return new PhotoBucketError()
                {
                    Error = ViewModelBase.StringService.GoodsError0,
                    Code = 0
                };
            }
        }

        public static PhotoBucketError Error1
        {
            get
            {
                return new PhotoBucketError()
                {
                    Error = ViewModelBase.StringService.PhotoBucketError1,
                    Code = 1
                };
            }
        }

        public static PhotoBucketError Error2
        {
            get
            {
                return new PhotoBucketError() { Error = ViewModelBase.StringService.PhotoBucketError2, Code = 2 };
            }
        }

        public static PhotoBucketError Error3
        {
            get
            {
                return new PhotoBucketError() { Error = ViewModelBase.StringService.PhotoBucketError3, Code = 3 };
            }
        }

        public static PhotoBucketError Error4
        {
            get
            {
                // No Code is set, so Error4 keeps the default of 0 and shares code 0 with Error0.
                // Its text comes from GoodsError50.
                return new PhotoBucketError()
                {
                    Error = ViewModelBase.StringService.GoodsError50
                };
            }
        }

        public static List<PhotoBucketError> Items { get; set; }

        static PhotoBucketError()
        {
            Items = new List<PhotoBucketError>();
        }

        public static void InitErrors()
        {
            // Only static properties are searched, so the instance Error property is skipped and
            // only Error0 to Error4 match.
            var properties = typeof(PhotoBucketError)
                .GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(x => x.Name.StartsWith("Error"))
                .ToArray();

            foreach (var prop in properties)
            {
                PhotoBucketError item = (PhotoBucketError)prop.GetValue(null, null);
                Items.Add(item);
            }
        }
    }
}
