/*
 * Contract for handling an almost-end event in a given bounce direction.
 */
namespace MidaTo.Android.Widgets
{
    public interface IPerformAlmostEnd
    {
        void PerformAlmostEnd(BounceDirections d);
    }
}
