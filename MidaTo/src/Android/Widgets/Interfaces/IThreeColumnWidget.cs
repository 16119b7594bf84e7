/*
 * Widget contract with three pairs of title and value text, first through third, each of which can
 * be read and set.
 */
namespace MidaTo.Android.Widgets.Interfaces
{
    public interface IThreeColumnWidget : IWidget
    {
        string FirstTitle { get; set; }
        string FirstValue { get; set; }
        string SecondTitle { get; set; }
        string SecondValue { get; set; }
        string ThirdTitle { get; set; }
        string ThirdValue { get; set; }
    }
}
