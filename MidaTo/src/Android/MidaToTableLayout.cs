/*
 * Subclasses the platform TableLayout. Each constructor only forwards to the base class and calls
 * the empty Initialize, so measuring, layout and drawing all work exactly as in TableLayout.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;

namespace MidaTo.Android
{
    /// <summary>
    /// TableLayout subclass with the app's constructor set. Initialize currently does nothing.
    /// </summary>
    public class MidaToTableLayout : global::Android.Widget.TableLayout
    {
        public MidaToTableLayout(Context context) : base(context)
        {
            Initialize();
        }

        public MidaToTableLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Called when the layout is inflated from XML; attrs carries the element's attributes to
        /// the base class.
        /// </summary>
        public MidaToTableLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Runs after base construction in all three constructors, so any setup added here also
        /// applies to instances created in code, inflated from XML or wrapped from a JNI handle.
        /// </summary>
        protected void Initialize()
        {

        }
    }
}
