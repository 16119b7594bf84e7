/*
 * Widget contract with two pairs of title and value text, added to the id and title from IWidget.
 */
namespace MidaTo.Android.Widgets.Interfaces
{
    public interface ITwoColumnWidget : IWidget
    {
        string FirstTitle { get; set; }
        string FirstValue { get; set; }
        string SecondTitle { get; set; }
        string SecondValue { get; set; }
    }
}
