/*
 * Check field that uses a layout containing an SVG icon. The icon resource comes from the
 * include_icon styleable attribute when the view is created from XML, and IsHideIcon switches the
 * icon between gone and visible.
 */
using System;
using global::Android.Content;
using global::Android.Content.Res;
using global::Android.Util;
using global::Android.Views;
using MidaTo.Shared.ViewModels;
using XamSvg;

namespace MidaTo.Android
{
    public class MidaToFieldCheckWithIconView : MidaToFieldCheckView
    {
        private SvgImageView iconImageView;

        /// <summary>
        /// This starts as true without changing the icon view. So setting IsHideIcon to true first
        /// does nothing, and the visibility from the layout stays in effect until false is
        /// assigned.
        /// </summary>
        private bool isHideIcon;

        public bool IsHideIcon
        {
            get
            {
                return isHideIcon;
            }
            set
            {
                if (isHideIcon != value)
                {
                    isHideIcon = value;
                    // Gone also removes the icon's space from the layout, not just its image.
                    iconImageView.Visibility = (isHideIcon ? ViewStates.Gone : ViewStates.Visible);
                }
            }
        }

        public MidaToFieldCheckWithIconView(Context context)
            : base(context)
        {
            Initialize();
        }

        public MidaToFieldCheckWithIconView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public MidaToFieldCheckWithIconView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        public MidaToFieldCheckWithIconView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
            ParseAttributes(attrs);
        }

        private void Initialize()
        {
            isHideIcon = true;
            // The icon is looked up in the layout that InflateLayout adds to this view.
            iconImageView = FindViewById<SvgImageView>(Resource.Id.include_check_icon_svg);
        }

        /// <summary>
        /// Inflates the icon variant of the check layout, with this view as the parent.
        /// </summary>
        protected override void InflateLayout()
        {
            LayoutInflater.FromContext(base.Context).Inflate(Resource.Layout.include_check_icon, this);
        }

        private void ParseAttributes(IAttributeSet attrs)
        {
            using TypedArray typedArray = base.Context.ObtainStyledAttributes(attrs, Resource.Styleable.include_icon);
            // Index 0 is the icon attribute. A result of 0 means none was given, and the icon is
            // left as it is.
            int resourceId = typedArray.GetResourceId(0, 0);
            if (resourceId > 0)
            {
                iconImageView.SetSvg(base.Context, resourceId, null, null, true);
            }
            typedArray.Recycle();
        }
    }
}
