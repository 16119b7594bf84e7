/*
 * Contracts for a camera preview surface and for the callback, registered with
 * SetCameraPreviewCallback, that it notifies when its surface is created, changes size or is
 * destroyed.
 */
using System;

namespace MidaTo.Android.Controls.Capture
{
    public interface ICameraPreview
    {
        void SetAspectRatio(int width, int height);
        void SetCameraPreviewCallback(ICameraPreviewViewCallback callback);
        void SetClickDelegate(Action onClickDelegate);
        void Destroy();
    }

    public interface ICameraPreviewViewCallback
    {
        void PreviewSurfaceChanged(int width, int height);
        void PreviewSurfaceCreated();
        void PreviewSurfaceDestroyed();
    }
}
