// Stand-in for the Android platform (Xamarin.Android binding): the old android.hardware.Camera API that
// the capture screen uses on older phones. The device has no camera: opening gives a camera whose
// preview does nothing; a picture taken is the JPEG the device was given (CameraInput, the `picture` command).
using System.Collections.Generic;
using Android.Runtime;
using Android.Views;

namespace Android.Hardware
{
    /// <summary>
    /// Which way a camera faces.
    /// </summary>
    public enum CameraFacing
    {
        /// <summary>Away from the screen.</summary>
        Back = 0,
        /// <summary>The same way as the screen.</summary>
        Front = 1,
    }

    /// <summary>
    /// What the device puts before the camera: each picture taken gives the next JPEG given here.
    /// </summary>
    public static class CameraInput
    {
        private static readonly Queue<byte[]> Pictures = new Queue<byte[]>();

        /// <summary>Gives the camera the JPEG its next picture takes.</summary>
        public static void Give(byte[] jpeg)
        {
            lock (Pictures)
            {
                Pictures.Enqueue(jpeg);
            }
        }

        internal static byte[] Take()
        {
            lock (Pictures)
            {
                return Pictures.Count > 0 ? Pictures.Dequeue() : null;
            }
        }
    }

    public partial class Camera
    {
        /// <summary>
        /// Opens the camera with the given id.
        /// </summary>
        public static Camera Open(int cameraId)
        {
            return new Camera();
        }

        /// <summary>
        /// Fills <paramref name="cameraInfo"/> with what the camera <paramref name="cameraId"/> is; the one camera faces back.
        /// </summary>
        public static void GetCameraInfo(int cameraId, CameraInfo cameraInfo)
        {
            cameraInfo.Facing = CameraFacing.Back;
        }

        private Parameters parameters = new Parameters();

        /// <summary>The camera's settings.</summary>
        public Parameters GetParameters()
        {
            return parameters;
        }

        /// <summary>Sets the camera's settings.</summary>
        public void SetParameters(Parameters value)
        {
            parameters = value;
        }

        /// <summary>Turns the preview by the given degrees; nothing is shown here.</summary>
        public void SetDisplayOrientation(int degrees)
        {
        }

        /// <summary>Shows the preview on a surface; nothing is shown here.</summary>
        public void SetPreviewDisplay(ISurfaceHolder holder)
        {
        }

        /// <summary>Starts the preview.</summary>
        public void StartPreview()
        {
        }

        /// <summary>Stops the preview.</summary>
        public void StopPreview()
        {
        }

        /// <summary>Releases the camera.</summary>
        public void Release()
        {
        }

        /// <summary>Takes a picture: the JPEG the device was given for it (CameraInput) comes to the jpeg callback
        /// on the UI thread; without one no picture comes.</summary>
        public void TakePicture(IShutterCallback shutter, IPictureCallback raw, IPictureCallback jpeg)
        {
            var data = CameraInput.Take();
            if (data != null && jpeg != null)
            {
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => jpeg.OnPictureTaken(data, this));
            }
        }

        /// <summary>Focuses; this device has no camera, so no focus is reported.</summary>
        public void AutoFocus(IAutoFocusCallback callback)
        {
        }

        /// <summary>
        /// Told when the shutter has been pressed.
        /// </summary>
        public partial interface IShutterCallback : IJavaObject
        {
            /// <summary>The shutter was pressed.</summary>
            void OnShutter();
        }

        /// <summary>
        /// Told when a picture's data is ready.
        /// </summary>
        public partial interface IPictureCallback : IJavaObject
        {
            /// <summary>The picture's data.</summary>
            void OnPictureTaken(byte[] data, Camera camera);
        }

        /// <summary>
        /// Told when focusing ends.
        /// </summary>
        public partial interface IAutoFocusCallback : IJavaObject
        {
            /// <summary>Focusing ended.</summary>
            void OnAutoFocus(bool success, Camera camera);
        }

        /// <summary>
        /// What a camera is.
        /// </summary>
        public partial class CameraInfo : Java.Lang.Object
        {
            /// <summary>Which way it faces.</summary>
            public CameraFacing Facing { get; set; }
        }

        /// <summary>
        /// A picture size.
        /// </summary>
        public partial class Size : Java.Lang.Object
        {
            /// <summary>A size.</summary>
            public Size(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>The width in pixels.</summary>
            public int Width { get; set; }

            /// <summary>The height in pixels.</summary>
            public int Height { get; set; }
        }

        /// <summary>
        /// The camera's settings.
        /// </summary>
        public partial class Parameters : Java.Lang.Object
        {
            /// <summary>The flash fires when needed.</summary>
            public const string FlashModeAuto = "auto";

            /// <summary>The flash always fires.</summary>
            public const string FlashModeOn = "on";

            /// <summary>The flash never fires.</summary>
            public const string FlashModeOff = "off";

            /// <summary>The flash mode.</summary>
            public string FlashMode { get; set; } = FlashModeOff;

            /// <summary>The flash modes the camera has (none).</summary>
            public IList<string> SupportedFlashModes => null;

            /// <summary>The preview size.</summary>
            public Size PreviewSize { get; set; } = new Size(1280, 720);
        }
    }
}
