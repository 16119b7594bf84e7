/*
 * Widget contract with four pairs of title and value text, first through fourth, each of which can
 * be read and set.
 */
namespace MidaTo.Android.Widgets.Interfaces
{
    public interface IFourColumnWidget : IWidget
    {
        string FirstTitle { get; set; }
        string FirstValue { get; set; }
        string SecondTitle { get; set; }
        string SecondValue { get; set; }
        string ThirdTitle { get; set; }
        string ThirdValue { get; set; }
        string FourthTitle { get; set; }
        string FourthValue { get; set; }
    }
}
