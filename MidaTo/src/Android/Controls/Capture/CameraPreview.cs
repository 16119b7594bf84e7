using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;

namespace MidaTo.Android.Controls.Capture
{
    /// <summary>
    /// The surface the capture screen shows the camera preview on (camera_preview of activity_capture): it reports
    /// its surface to the camera device while it is on the window, and a tap on it to the click delegate.
    /// </summary>
    public class CameraPreview : SurfaceView, ICameraPreview
    {
        private ICameraPreviewViewCallback callback;
        private Action onClick;
        private bool attached;

        /// <summary>
        /// Creates the preview from layout attributes.
        /// </summary>
        public CameraPreview(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Click += (sender, e) => onClick?.Invoke();
        }

        /// <summary>
        /// The size of the camera's preview frames.
        /// </summary>
        public void SetAspectRatio(int width, int height)
        {
        }

        /// <summary>
        /// The camera device told of the surface.
        /// </summary>
        public void SetCameraPreviewCallback(ICameraPreviewViewCallback callback)
        {
            this.callback = callback;
            if (attached)
            {
                callback.PreviewSurfaceCreated();
            }
        }

        /// <summary>
        /// What a tap on the preview does (focus).
        /// </summary>
        public void SetClickDelegate(Action onClickDelegate)
        {
            onClick = onClickDelegate;
        }

        /// <summary>
        /// Lets go of the camera device.
        /// </summary>
        public void Destroy()
        {
            callback = null;
            onClick = null;
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            attached = true;
            callback?.PreviewSurfaceCreated();
        }

        protected override void OnDetachedFromWindow()
        {
            attached = false;
            callback?.PreviewSurfaceDestroyed();
            base.OnDetachedFromWindow();
        }
    }
}
