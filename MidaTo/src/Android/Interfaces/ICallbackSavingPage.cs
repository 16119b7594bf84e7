namespace MidaTo.Android.Interfaces
{
    /// <summary>
    /// Marks a page whose callbacks the navigation keeps with its back-stack entry and sets again,
    /// by member name, when the page is shown again.
    /// </summary>
    public interface ICallbackSavingPage
    {
    }
}
