/*
 * Holds a group row's label and SVG image view, kept in the row's Tag.
 */
using System;
using global::Android.Widget;
using Java.Lang;
using XamSvg;

namespace MidaTo.Android.Adapters.WorkhoursSummary
{
    public class GroupViewHolder : Java.Lang.Object
    {
        public MidaToTextView GroupTextView { get; set; }
        public SvgImageView SvgImageView { get; set; }
    }
}
