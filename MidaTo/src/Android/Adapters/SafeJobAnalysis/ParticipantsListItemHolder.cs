/*
 * Holds a participant row's name label, checkbox and bound position, kept in the row view's Tag.
 */
using System;
using global::Android.Widget;
using Java.Lang;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    public class ParticipantsListItemHolder : Java.Lang.Object
    {
        public MidaToTextView NameTextView;
        public CheckBox CheckBox;
        public int Position;
    }
}
