/*
 * Contract for a camera device that can start, pause, stop and switch the camera, focus, set
 * rotation and flash mode, and take pictures. A captured picture arrives as a byte array through
 * OnPictureTakenEvent, and changes in flash state arrive through IsFlashEnabled. IsTakingPicture
 * and IsCameraOpen expose the current state.
 */
using global::Android.Content;
using global::Android.Hardware;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Widget;
using System;
using System.Collections.Generic;

namespace MidaTo.Android.Controls.Capture
{
    public interface ICameraDevice
    {
        event Action<bool> IsFlashEnabled;
        bool IsTakingPicture { get; }
        bool IsCameraOpen { get; }
        void StartCamera();
        void StopCamera();
        void PauseCamera();
        void SwitchCamera();
        void TakePicture();
        void AutoFocus();
        void SetRotation(int degrees);
        void ToggleCameraFlash(int flashMode);
        IList<string> GetFlashModes();
        int Width { get; }
        int Height { get; }

        event Action<byte[]> OnPictureTakenEvent;
    }
}
