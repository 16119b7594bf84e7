/*
 * Holds a child row's name and value labels for reuse through the row's Tag.
 */
using System;
using global::Android.Widget;
using Java.Lang;

namespace MidaTo.Android.Adapters.WorkhoursSummary
{
    public class ChildViewHolder : Java.Lang.Object
    {
        public MidaToTextView NameTextView { get; set; }
        public MidaToTextView ValueTextView { get; set; }
    }
}
