/*
 * A gesture listener for MidaToScaleImageFullView. It turns double taps into a zoom toggle
 * followed by Cutting, and turns confirmed single taps into the view's SingleTap event.
 */
using global::Android.Views;
using global::Android.Widget;


namespace MidaTo.Android
{
	public class ScaleImageFullViewGestureDetector : GestureDetector.SimpleOnGestureListener
	{
		private readonly MidaToScaleImageFullView m_ScaleImageView;

        public ScaleImageFullViewGestureDetector(MidaToScaleImageFullView imageView)
		{
            m_ScaleImageView = imageView;
		}

		/// <summary>
		/// Returning true on Down keeps the detector tracking the gesture, so taps and double taps
		/// are reported.
		/// </summary>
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
        
        public override bool OnSingleTapConfirmed(MotionEvent e)
        {
            m_ScaleImageView.OnSingleTap();
            return true;
        }
    }
}
