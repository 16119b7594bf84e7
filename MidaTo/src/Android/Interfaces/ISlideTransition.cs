namespace MidaTo.Android.Interfaces
{
    /// <summary>
    /// Marks a page that leaves with the slide animation instead of the default one when the
    /// user goes back.
    /// </summary>
    public interface ISlideTransition
    {
    }
}
