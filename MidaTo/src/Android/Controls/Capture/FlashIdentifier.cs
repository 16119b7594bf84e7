namespace MidaTo.Android.Controls.Capture
{
    /// <summary>
    /// The flash modes the capture screen cycles through, in order.
    /// </summary>
    public enum FlashIdentifier
    {
        AutoOff = 0,
        On = 1,
        Off = 2
    }
}
