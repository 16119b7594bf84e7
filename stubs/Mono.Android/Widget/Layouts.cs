// Stand-in for the Android platform (Xamarin.Android binding): the layouts of android.widget
// (LinearLayout, FrameLayout, RelativeLayout, TableLayout, TableRow) with their LayoutParams,
// which read their layout_* attributes from the layout XML. Nothing is measured for drawing.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Orientations of a linear layout.
    /// </summary>
    public enum Orientation
    {
        /// <summary>Children side by side.</summary>
        Horizontal = 0,
        /// <summary>Children one under the other.</summary>
        Vertical = 1,
    }

    /// <summary>
    /// A layout that places its children in a row or a column.
    /// </summary>
    public partial class LinearLayout : ViewGroup
    {
        /// <summary>Creates a linear layout in the given context.</summary>
        public LinearLayout(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a linear layout from the attributes of a layout XML element.</summary>
        public LinearLayout(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>Creates a linear layout from the attributes of a layout XML element with a default style.</summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>Creates a linear layout from the attributes of a layout XML element with default styles.</summary>
        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var set = attrs as LayoutAttributeSet;
            if (set != null)
            {
                Orientation = (Orientation)set.GetInt("android:orientation", 0);
                gravity = (GravityFlags)set.GetInt("android:gravity", (int)gravity);
                WeightSum = set.GetInt("android:weightSum", -1);
            }
        }

        /// <summary>Creates a linear layout for a Java reference.</summary>
        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        GravityFlags gravity = GravityFlags.Start | GravityFlags.Top;

        /// <summary>
        /// Whether the children are placed in a row or a column.
        /// </summary>
        public virtual Orientation Orientation { get; set; }

        /// <summary>
        /// The sum of the children's weights, or -1 to add them up.
        /// </summary>
        public virtual float WeightSum { get; set; } = -1;

        /// <summary>
        /// Placement of the children.
        /// </summary>
        public virtual GravityFlags Gravity
        {
            get => gravity;
            set => gravity = value;
        }

        /// <summary>
        /// Sets the placement of the children.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
            this.gravity = gravity;
        }

        /// <summary>
        /// The default layout parameters: wrap content (match parent across a column).
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return Orientation == Orientation.Vertical ? new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent) : new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        /// <summary>
        /// Linear layout parameters read from a layout XML element.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// Linear layout parameters made from others.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is MarginLayoutParams margins ? new LayoutParams(margins) : new LayoutParams(p);
        }

        /// <summary>
        /// Whether the layout parameters are linear layout parameters.
        /// </summary>
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        /// <summary>
        /// Layout parameters of a child of a linear layout: margins, weight and gravity.
        /// </summary>
        public new partial class LayoutParams : MarginLayoutParams
        {
            /// <summary>Creates parameters of the given width and height.</summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
                Gravity = (GravityFlags)(-1);
            }

            /// <summary>Creates parameters of the given width, height and weight.</summary>
            public LayoutParams(int width, int height, float weight)
                : this(width, height)
            {
                Weight = weight;
            }

            /// <summary>Copies layout parameters.</summary>
            public LayoutParams(ViewGroup.LayoutParams p)
                : base(p)
            {
                Gravity = (GravityFlags)(-1);
            }

            /// <summary>Copies margin layout parameters.</summary>
            public LayoutParams(MarginLayoutParams source)
                : base(source)
            {
                Gravity = (GravityFlags)(-1);
            }

            /// <summary>Copies linear layout parameters.</summary>
            public LayoutParams(LayoutParams source)
                : base(source)
            {
                Weight = source.Weight;
                Gravity = source.Gravity;
            }

            /// <summary>Reads the parameters from a layout XML element.</summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                var set = attrs as LayoutAttributeSet;
                Gravity = (GravityFlags)(set?.GetInt("android:layout_gravity", -1) ?? -1);
                float weight;
                if (set != null && float.TryParse(set.GetText("android:layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out weight))
                {
                    Weight = weight;
                }
            }

            /// <summary>The share of the extra space the child takes.</summary>
            public float Weight { get; set; }

            /// <summary>The placement of the child in its cell.</summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    /// <summary>
    /// A layout that stacks its children.
    /// </summary>
    public partial class FrameLayout : ViewGroup
    {
        /// <summary>Creates a frame layout in the given context.</summary>
        public FrameLayout(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a frame layout from the attributes of a layout XML element.</summary>
        public FrameLayout(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>Creates a frame layout from the attributes of a layout XML element with a default style.</summary>
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>Creates a frame layout from the attributes of a layout XML element with default styles.</summary>
        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates a frame layout for a Java reference.</summary>
        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The default layout parameters: match parent.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        /// <summary>
        /// Frame layout parameters read from a layout XML element.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// Frame layout parameters made from others.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is MarginLayoutParams margins ? new LayoutParams(margins) : new LayoutParams(p);
        }

        /// <summary>
        /// Whether the layout parameters are frame layout parameters.
        /// </summary>
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        /// <summary>
        /// Layout parameters of a child of a frame layout: margins and gravity.
        /// </summary>
        public new partial class LayoutParams : MarginLayoutParams
        {
            /// <summary>Creates parameters of the given width and height.</summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
                Gravity = (GravityFlags)(-1);
            }

            /// <summary>Copies layout parameters.</summary>
            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
                Gravity = (GravityFlags)(-1);
            }

            /// <summary>Copies margin layout parameters.</summary>
            public LayoutParams(MarginLayoutParams source)
                : base(source)
            {
                Gravity = (GravityFlags)(-1);
            }

            /// <summary>Reads the parameters from a layout XML element.</summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                Gravity = (GravityFlags)((attrs as LayoutAttributeSet)?.GetInt("android:layout_gravity", -1) ?? -1);
            }

            /// <summary>The placement of the child.</summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    /// <summary>
    /// Rules of a relative layout.
    /// </summary>
    public enum LayoutRules
    {
        /// <summary>Top edge aligned with the parent.</summary>
        AlignParentTop = 10,
        /// <summary>Centered horizontally in the parent.</summary>
        CenterHorizontal = 14,
        /// <summary>Centered vertically in the parent.</summary>
        CenterVertical = 15,
    }

    /// <summary>
    /// A layout that places its children relative to each other and to itself.
    /// </summary>
    public partial class RelativeLayout : ViewGroup
    {
        /// <summary>The value of a rule that takes no sibling.</summary>
        public const int True = -1;

        /// <summary>Creates a relative layout in the given context.</summary>
        public RelativeLayout(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a relative layout from the attributes of a layout XML element.</summary>
        public RelativeLayout(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        /// <summary>Creates a relative layout from the attributes of a layout XML element with a default style.</summary>
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr)
            : this(context, attrs, defStyleAttr, 0)
        {
        }

        /// <summary>Creates a relative layout from the attributes of a layout XML element with default styles.</summary>
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        /// <summary>Creates a relative layout for a Java reference.</summary>
        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Placement of the children.
        /// </summary>
        public virtual GravityFlags Gravity { get; set; }

        /// <summary>
        /// Sets the placement of the children.
        /// </summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
            Gravity = gravity;
        }

        /// <summary>
        /// The default layout parameters: wrap content.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        /// <summary>
        /// Relative layout parameters read from a layout XML element.
        /// </summary>
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        /// <summary>
        /// Relative layout parameters made from others.
        /// </summary>
        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is MarginLayoutParams margins ? new LayoutParams(margins) : new LayoutParams(p);
        }

        /// <summary>
        /// Whether the layout parameters are relative layout parameters.
        /// </summary>
        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        /// <summary>
        /// Layout parameters of a child of a relative layout: margins and rules.
        /// </summary>
        public new partial class LayoutParams : MarginLayoutParams
        {
            readonly int[] rules = new int[22];

            /// <summary>Creates parameters of the given width and height.</summary>
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }

            /// <summary>Copies layout parameters.</summary>
            public LayoutParams(ViewGroup.LayoutParams source)
                : base(source)
            {
            }

            /// <summary>Copies margin layout parameters.</summary>
            public LayoutParams(MarginLayoutParams source)
                : base(source)
            {
            }

            /// <summary>Reads the parameters from a layout XML element.</summary>
            public LayoutParams(Context c, IAttributeSet attrs)
                : base(c, attrs)
            {
                var set = attrs as LayoutAttributeSet;
                if (set == null)
                {
                    return;
                }
                foreach (LayoutRules rule in Enum.GetValues(typeof(LayoutRules)))
                {
                    string name = rule.ToString();
                    string value = set.GetText("android:layout_" + char.ToLowerInvariant(name[0]) + name.Substring(1));
                    if (value == null)
                    {
                        continue;
                    }
                    if (value == "true")
                    {
                        rules[(int)rule] = True;
                    }
                    else if (value != "false")
                    {
                        rules[(int)rule] = ResourceTable.GetReferenceId(value);
                    }
                }
            }

            /// <summary>Adds a rule that takes no sibling.</summary>
            public void AddRule(LayoutRules verb)
            {
                rules[(int)verb] = True;
            }

            /// <summary>Adds a rule about a sibling (or True).</summary>
            public void AddRule(LayoutRules verb, int subject)
            {
                rules[(int)verb] = subject;
            }
        }
    }

    /// <summary>
    /// A layout of rows.
    /// </summary>
    public partial class TableLayout : LinearLayout
    {
        /// <summary>Creates a table layout in the given context.</summary>
        public TableLayout(Context context)
            : base(context)
        {
            Orientation = Orientation.Vertical;
        }

        /// <summary>Creates a table layout from the attributes of a layout XML element.</summary>
        public TableLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }

        /// <summary>Creates a table layout for a Java reference.</summary>
        protected TableLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    /// <summary>
    /// A row of a table layout.
    /// </summary>
    public partial class TableRow : LinearLayout
    {
        /// <summary>Creates a table row in the given context.</summary>
        public TableRow(Context context)
            : base(context)
        {
        }

        /// <summary>Creates a table row from the attributes of a layout XML element.</summary>
        public TableRow(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        /// <summary>Creates a table row for a Java reference.</summary>
        protected TableRow(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
