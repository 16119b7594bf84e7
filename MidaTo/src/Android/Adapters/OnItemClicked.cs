/*
 * Callback type that reports the clicked item by its integer position.
 */
namespace MidaTo.Android.Adapters
{
    public delegate void OnItemClicked(int position);
}
