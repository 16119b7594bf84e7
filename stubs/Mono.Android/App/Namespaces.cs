// Stand-in for the Android platform (Xamarin.Android binding): one type of each platform namespace that the code
// names in a using directive without using its types (android.icu.text, android.renderscript,
// android.graphics.drawable.shapes, android.appwidget, android.hardware.camera2, android.graphics.pdf,
// android.preference, android.app.job, android.gesture, android.annotation).
using System;

namespace Android.Icu.Text
{
    /// <summary>
    /// Unicode normalization (not used by the app; present so that its namespace exists).
    /// </summary>
    public abstract partial class Normalizer2 : Java.Lang.Object
    {
        /// <summary>Creates a normalizer.</summary>
        protected Normalizer2()
        {
        }
    }
}

namespace Android.Renderscripts
{
    /// <summary>
    /// The RenderScript context (not used by the app; present so that its namespace exists).
    /// </summary>
    public partial class RenderScript : Java.Lang.Object
    {
        private RenderScript()
        {
        }
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    /// <summary>
    /// A rectangle with rounded corners (not used by the app; present so that its namespace exists).
    /// </summary>
    public partial class RoundRectShape : Java.Lang.Object
    {
        /// <summary>Creates the shape.</summary>
        public RoundRectShape(float[] outerRadii, Android.Graphics.RectF inset, float[] innerRadii)
        {
        }
    }
}

namespace Android.Appwidget
{
    /// <summary>
    /// The app widgets' manager (not used by the app; present so that its namespace exists).
    /// </summary>
    public partial class AppWidgetManager : Java.Lang.Object
    {
        private AppWidgetManager()
        {
        }
    }
}

namespace Android.Hardware.Camera2
{
    /// <summary>
    /// The cameras' manager (not used by the app; present so that its namespace exists).
    /// </summary>
    public sealed partial class CameraManager : Java.Lang.Object
    {
        private CameraManager()
        {
        }
    }
}

namespace Android.Graphics.Pdf
{
    /// <summary>
    /// Renders PDF pages (not used by the app; present so that its namespace exists).
    /// </summary>
    public sealed partial class PdfRenderer : Java.Lang.Object
    {
        private PdfRenderer()
        {
        }
    }
}

namespace Android.Preferences
{
    /// <summary>
    /// The preference screens' manager (not used by the app; present so that its namespace exists).
    /// </summary>
    public partial class PreferenceManager : Java.Lang.Object
    {
        private PreferenceManager()
        {
        }
    }
}

namespace Android.App.Job
{
    /// <summary>
    /// The job scheduler (not used by the app; present so that its namespace exists).
    /// </summary>
    public abstract partial class JobScheduler : Java.Lang.Object
    {
        /// <summary>Creates the scheduler.</summary>
        protected JobScheduler()
        {
        }
    }
}

namespace Android.Gestures
{
    /// <summary>
    /// A library of gestures (not used by the app; present so that its namespace exists).
    /// </summary>
    public abstract partial class GestureLibrary : Java.Lang.Object
    {
        /// <summary>Creates the library.</summary>
        protected GestureLibrary()
        {
        }
    }
}

namespace Android.Annotation
{
    /// <summary>
    /// Marks code for an API level (not used by the app; present so that its namespace exists).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed partial class TargetApiAttribute : Attribute
    {
        /// <summary>The API level.</summary>
        public int Value { get; set; }
    }
}
