// Stand-in for ZXing.Net.Mobile (ZXing.Mobile.MobileBarcodeScanner) and the parts of ZXing.Net it
// uses (ZXing.Result, ZXing.BarcodeFormat). There is no camera: a scan returns the code the device
// was given through ScannerInput, or nothing (null), as a cancelled scan does.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Views;

namespace ZXing
{
    /// <summary>
    /// The kinds of barcode.
    /// </summary>
    public enum BarcodeFormat
    {
        /// <summary>A QR code.</summary>
        QR_CODE = 2048,
    }

    /// <summary>
    /// A decoded barcode.
    /// </summary>
    public partial class Result
    {
        /// <summary>
        /// Creates the result.
        /// </summary>
        public Result(string text, byte[] rawBytes, ResultPoint[] resultPoints, BarcodeFormat format)
        {
            Text = text;
            BarcodeFormat = format;
        }

        /// <summary>
        /// The text the barcode holds.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// The kind of barcode.
        /// </summary>
        public BarcodeFormat BarcodeFormat { get; private set; }
    }

    /// <summary>
    /// A point of a barcode in the image.
    /// </summary>
    public partial class ResultPoint
    {
    }
}

namespace ZXing.QrCode
{
    /// <summary>
    /// Reads QR codes. The app names its namespace only.
    /// </summary>
    public partial class QRCodeReader
    {
    }
}

namespace ZXing.Mobile
{
    /// <summary>
    /// Scans a barcode with the camera.
    /// </summary>
    public partial class MobileBarcodeScanner
    {
        /// <summary>
        /// Prepares the scanner for <paramref name="app"/>.
        /// </summary>
        public static void Initialize(Application app)
        {
        }

        /// <summary>
        /// Whether CustomOverlay is shown over the camera picture.
        /// </summary>
        public bool UseCustomOverlay { get; set; }

        /// <summary>
        /// The view shown over the camera picture.
        /// </summary>
        public View CustomOverlay { get; set; }

        /// <summary>
        /// Scans: the code the device was given, or null when none was.
        /// </summary>
        public Task<Result> Scan()
        {
            var text = ScannerInput.Take();
            return Task.FromResult(text == null ? null : new Result(text, null, null, BarcodeFormat.QR_CODE));
        }
    }

    /// <summary>
    /// The device's camera as a barcode source: a device command or a test gives it the codes that
    /// the next scans read, in order. This type is the device's part, not ZXing's.
    /// </summary>
    public static partial class ScannerInput
    {
        private static readonly Queue<string> Codes = new Queue<string>();

        /// <summary>
        /// Gives the camera <paramref name="text"/> for the next scan.
        /// </summary>
        public static void Give(string text)
        {
            lock (Codes)
            {
                Codes.Enqueue(text);
            }
        }

        /// <summary>
        /// The next code given, or null.
        /// </summary>
        internal static string Take()
        {
            lock (Codes)
            {
                return Codes.Count > 0 ? Codes.Dequeue() : null;
            }
        }
    }
}
