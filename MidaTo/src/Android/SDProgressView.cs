/*
 * A progress bar whose indeterminate spinner can be tinted with ApplyColorFilter. The Initialize
 * and ParseAttributes hooks run from the constructors and have empty bodies.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class SDProgressView : ProgressBar
    {
        public SDProgressView(Context context) : base(context)
        {
            Initialize();
        }

        public SDProgressView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SDProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public SDProgressView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        protected void Initialize()
        {
        }

        protected void ParseAttributes(IAttributeSet attrs)
        {
        }

        public void ApplyColorFilter(Color color = new Color())
        {
            // The default Color acts as "no tint": passing it, or passing no argument, leaves the
            // drawable unchanged.
            if (color != new Color())
            {
                // Mutate gives this bar its own drawable state, so the filter does not tint other
                // bars that share the same drawable. Multiply scales the drawable's colors by the
                // given color.
                IndeterminateDrawable = IndeterminateDrawable.Mutate();
                IndeterminateDrawable.SetColorFilter(color, PorterDuff.Mode.Multiply);
            }
        }
    }
}
