/*
 * Base widget contract carrying an integer id and a title.
 */
namespace MidaTo.Android.Widgets.Interfaces
{
    public interface IWidget
    {
        int Id { get; set; }
		string Title { get; set; }
	}
}
