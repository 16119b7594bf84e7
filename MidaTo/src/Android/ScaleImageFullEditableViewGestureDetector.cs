using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	// Gesture Detection System
	// Using for one main reasons now:
	//		1) When double tapping after double tap the image will stay in the double tap area and it won't go back to center
	public class ScaleImageFullEditableViewGestureDetector : GestureDetector.SimpleOnGestureListener
	{

		private readonly MidaToScaleImageFullEditableView m_ScaleImageView;

		public ScaleImageFullEditableViewGestureDetector(MidaToScaleImageFullEditableView imageView)
		{
			m_ScaleImageView = imageView;
		}

		public override bool OnDown(MotionEvent e)
		{
			return true;
		}

		public override bool OnDoubleTap(MotionEvent e)
		{
			return true;
		}
	}
}
