/*
 * Gesture listener for the crop image view. OnDown returns true so the detector keeps tracking the
 * touch and can recognise a double tap. A double tap zooms fully in at the tap point, then calls
 * Cutting.
 */
using global::Android.Views;
namespace MidaTo.Android
{
    public class ScaleImageViewGestureDetector : GestureDetector.SimpleOnGestureListener
    {
        private readonly MidaToScaleImageFullView m_ScaleImageView;

        public ScaleImageViewGestureDetector(MidaToScaleImageFullView imageView)
        {
            m_ScaleImageView = imageView;
        }

        public override bool OnDown(MotionEvent e)
        {
            return true;
        }
        public override bool OnDoubleTap(MotionEvent e)
        {
            m_ScaleImageView.MaxZoomTo((int)e.GetX(), (int)e.GetY());
            m_ScaleImageView.Cutting();
            return true;
        }
    }
}
