// Stand-in for the Android platform (Xamarin.Android binding): the framework ids (android.R.id) that the
// platform's own dialogs use.
using System;

namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Id
        {
            /// <summary>The positive button of an alert dialog.</summary>
            public const int Button1 = 16908313;

            /// <summary>The negative button of an alert dialog.</summary>
            public const int Button2 = 16908314;

            /// <summary>The neutral button of an alert dialog.</summary>
            public const int Button3 = 16908315;

            /// <summary>The message of an alert dialog.</summary>
            public const int Message = 16908299;

            /// <summary>The title of a dialog.</summary>
            public const int Title = 16908310;

            /// <summary>A list.</summary>
            public const int List = 16908298;
        }
    }
}
