using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Hardware;
using global::Android.Views;

#pragma warning disable CS0618 // android.hardware.Camera is the deprecated camera API this device is built on.

namespace MidaTo.Android.Controls.Capture
{
    /// <summary>
    /// A camera device on the deprecated android.hardware.Camera API. The camera opens when the
    /// preview surface exists and the capture screen starts it, and shows its preview on the
    /// preview view (a SurfaceView); a tap on the preview focuses.
    /// </summary>
    public class CameraDeviceDeprecated : Java.Lang.Object, ICameraDevice, ICameraPreviewViewCallback, Camera.IPictureCallback, Camera.IAutoFocusCallback
    {
        private readonly Context context;
        private readonly ICameraPreview preview;
        private Camera camera;
        private CameraFacing facing;
        private bool surfaceReady;
        private bool startRequested;
        private int rotation;

        /// <summary>
        /// Raised with true or false when the flash becomes usable or not.
        /// </summary>
        public event Action<bool> IsFlashEnabled;

        /// <summary>
        /// Delivers the JPEG bytes of a captured picture.
        /// </summary>
        public event Action<byte[]> OnPictureTakenEvent;

        /// <summary>
        /// Creates the device over the preview view; useBackCamera picks the camera that opens
        /// first.
        /// </summary>
        public CameraDeviceDeprecated(Context context, ICameraPreview preview, bool useBackCamera)
        {
            this.context = context;
            this.preview = preview;
            this.facing = useBackCamera ? CameraFacing.Back : CameraFacing.Front;
            preview.SetCameraPreviewCallback(this);
            preview.SetClickDelegate(AutoFocus);
        }

        /// <inheritdoc/>
        public bool IsTakingPicture { get; private set; }

        /// <inheritdoc/>
        public bool IsCameraOpen => camera != null;

        /// <inheritdoc/>
        public int Width { get; private set; }

        /// <inheritdoc/>
        public int Height { get; private set; }

        #region ICameraDevice

        /// <inheritdoc/>
        public void StartCamera()
        {
            startRequested = true;
            if (camera != null || !surfaceReady)
            {
                return;
            }

            camera = Camera.Open(FindCameraId(facing));
            var parameters = camera.GetParameters();
            Width = parameters.PreviewSize.Width;
            Height = parameters.PreviewSize.Height;
            preview.SetAspectRatio(Width, Height);
            camera.SetDisplayOrientation(rotation);
            camera.SetPreviewDisplay(((SurfaceView)preview).Holder);
            camera.StartPreview();

            var flashModes = GetFlashModes();
            IsFlashEnabled?.Invoke(flashModes != null && flashModes.Count > 1);
        }

        /// <inheritdoc/>
        public void StopCamera()
        {
            startRequested = false;
            PauseCamera();
        }

        /// <inheritdoc/>
        public void PauseCamera()
        {
            if (camera == null)
            {
                return;
            }
            camera.StopPreview();
            camera.Release();
            camera = null;
            IsTakingPicture = false;
        }

        /// <inheritdoc/>
        public void SwitchCamera()
        {
            facing = facing == CameraFacing.Back ? CameraFacing.Front : CameraFacing.Back;
            PauseCamera();
            StartCamera();
        }

        /// <inheritdoc/>
        public void TakePicture()
        {
            if (camera == null || IsTakingPicture)
            {
                return;
            }
            IsTakingPicture = true;
            camera.TakePicture(null, null, this);
        }

        /// <inheritdoc/>
        public void AutoFocus()
        {
            camera?.AutoFocus(this);
        }

        /// <inheritdoc/>
        public void SetRotation(int degrees)
        {
            rotation = degrees;
            camera?.SetDisplayOrientation(degrees);
        }

        /// <summary>
        /// flashMode is a <see cref="FlashIdentifier"/>: auto, on or off.
        /// </summary>
        public void ToggleCameraFlash(int flashMode)
        {
            if (camera == null)
            {
                return;
            }
            var parameters = camera.GetParameters();
            switch ((FlashIdentifier)flashMode)
            {
                case FlashIdentifier.AutoOff:
                    parameters.FlashMode = Camera.Parameters.FlashModeAuto;
                    break;
                case FlashIdentifier.On:
                    parameters.FlashMode = Camera.Parameters.FlashModeOn;
                    break;
                default:
                    parameters.FlashMode = Camera.Parameters.FlashModeOff;
                    break;
            }
            camera.SetParameters(parameters);
        }

        /// <inheritdoc/>
        public IList<string> GetFlashModes()
        {
            return camera?.GetParameters().SupportedFlashModes;
        }

        #endregion

        #region ICameraPreviewViewCallback

        /// <inheritdoc/>
        public void PreviewSurfaceChanged(int width, int height)
        {
        }

        /// <inheritdoc/>
        public void PreviewSurfaceCreated()
        {
            surfaceReady = true;
            if (startRequested)
            {
                StartCamera();
            }
        }

        /// <inheritdoc/>
        public void PreviewSurfaceDestroyed()
        {
            surfaceReady = false;
            PauseCamera();
        }

        #endregion

        #region Camera callbacks

        /// <summary>
        /// The preview stops while the picture is taken and starts again once it is delivered.
        /// </summary>
        public void OnPictureTaken(byte[] data, Camera camera)
        {
            IsTakingPicture = false;
            camera.StartPreview();
            OnPictureTakenEvent?.Invoke(data);
        }

        /// <inheritdoc/>
        public void OnAutoFocus(bool success, Camera camera)
        {
        }

        #endregion

        /// <summary>
        /// The id of the first camera that faces the given way; 0 when none does.
        /// </summary>
        private static int FindCameraId(CameraFacing wanted)
        {
            var info = new Camera.CameraInfo();
            for (int i = 0; i < Camera.NumberOfCameras; i++)
            {
                Camera.GetCameraInfo(i, info);
                if (info.Facing == wanted)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
