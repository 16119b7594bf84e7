// Stand-in for the Android platform (Xamarin.Android binding): Android.Provider (MediaStore, Settings,
// DocumentsContract, Telephony): the names and URIs of the platform's content providers. The device has no
// media store, so queries of these URIs find no rows.
using System;

namespace Android.Provider
{
    /// <summary>
    /// The media store's names and URIs.
    /// </summary>
    public sealed partial class MediaStore : Java.Lang.Object
    {
        /// <summary>The extra with the URI a camera writes its picture to.</summary>
        public const string ExtraOutput = "output";

        /// <summary>
        /// The columns of every media item.
        /// </summary>
        public partial class MediaColumns : Java.Lang.Object
        {
            /// <summary>The display name.</summary>
            public const string DisplayName = "_display_name";

            /// <summary>The MIME type.</summary>
            public const string MimeType = "mime_type";

            /// <summary>The file path.</summary>
            public const string Data = "_data";
        }

        /// <summary>
        /// Images.
        /// </summary>
        public sealed partial class Images : Java.Lang.Object
        {
            /// <summary>
            /// The images of the store.
            /// </summary>
            public sealed partial class Media : Java.Lang.Object
            {
                /// <summary>The URI of the images on the external storage.</summary>
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/images/media");

                /// <summary>
                /// The columns of an image.
                /// </summary>
                public static partial class InterfaceConsts
                {
                    /// <summary>The id.</summary>
                    public const string Id = "_id";

                    /// <summary>When the picture was taken.</summary>
                    public const string DateTaken = "datetaken";

                    /// <summary>The MIME type.</summary>
                    public const string MimeType = "mime_type";

                    /// <summary>The display name.</summary>
                    public const string DisplayName = "_display_name";

                    /// <summary>The file path.</summary>
                    public const string Data = "_data";
                }
            }
        }

        /// <summary>
        /// Videos.
        /// </summary>
        public sealed partial class Video : Java.Lang.Object
        {
            /// <summary>
            /// The videos of the store.
            /// </summary>
            public sealed partial class Media : Java.Lang.Object
            {
                /// <summary>The URI of the videos on the external storage.</summary>
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/video/media");
            }
        }

        /// <summary>
        /// Audio.
        /// </summary>
        public sealed partial class Audio : Java.Lang.Object
        {
            /// <summary>
            /// The audio files of the store.
            /// </summary>
            public sealed partial class Media : Java.Lang.Object
            {
                /// <summary>The URI of the audio files on the external storage.</summary>
                public static Android.Net.Uri ExternalContentUri { get; } = Android.Net.Uri.Parse("content://media/external/audio/media");
            }
        }
    }

    /// <summary>
    /// The system settings' actions.
    /// </summary>
    public sealed partial class Settings : Java.Lang.Object
    {
        /// <summary>Shows the details of an app.</summary>
        public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

        /// <summary>Shows the location settings.</summary>
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

    }

    /// <summary>
    /// Helpers for document URIs.
    /// </summary>
    public sealed partial class DocumentsContract : Java.Lang.Object
    {
        /// <summary>The document id of a document URI (the segment after "document").</summary>
        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            var segments = documentUri.PathSegments;
            if (segments.Count >= 2 && segments[0] == "document")
            {
                return segments[1];
            }
            if (segments.Count >= 4 && segments[0] == "tree" && segments[2] == "document")
            {
                return segments[3];
            }
            throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
        }
    }

    /// <summary>
    /// The telephony provider (SMS and MMS).
    /// </summary>
    public sealed partial class Telephony : Java.Lang.Object
    {
        private Telephony()
        {
        }
    }
}
