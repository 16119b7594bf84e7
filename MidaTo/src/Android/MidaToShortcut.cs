/*
 * A swipeable shortcut row built on the slide scroll view: it inflates its layout into itself,
 * exposes the icon and title, and turns taps on the title and delete areas into TitleClick and
 * DeleteClick. Sliding to Left reveals the delete area and dims the title. Through the shared
 * Dashboard it also returns any other shortcut in that state to Right, so at most one per
 * dashboard stays open. Delete taps are also reported to the Dashboard together with Position.
 */
using System;
using global::Android.Content;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    public class MidaToShortcut : MidaToHorizontalScrollView
    {
        XamSvg.SvgImageView iconImageView;
        MidaToTextView titleTextView;
        FrameLayout deleteFrameLayout;
        LinearLayout titleLinearLayout;
        MidaToLinearLayoutForScroll scrollLayout;
        public int Position { get; set; }

        public event EventHandler TitleClick;
        public event EventHandler DeleteClick;

        /// <summary>
        /// Write-only; ignored until Initialize has inflated the layout.
        /// </summary>
        public string Title
        {
            set
            {
                if (titleTextView != null)
                {
                    titleTextView.Text = value;
                }
            }
        }

        public int Icon
        {
            set
            {
                if (iconImageView != null)
                {
                    iconImageView.SetSvg(Context, value);
                }
            }
        }

        public XamSvg.SvgImageView ImageView
        {
            get
            {
                return iconImageView;
            }
        }

        public MidaToShortcutDashboard Dashboard { get; set; }

        /// <summary>
        /// The constructors have no body because each base constructor calls the overridden
        /// Initialize.
        /// </summary>
        public MidaToShortcut(Context context) : base(context)
        {
        }

        public MidaToShortcut(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MidaToShortcut(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MidaToShortcut(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Runs during base construction, before this class's constructor bodies. The SlideState
        /// assignment in base.Initialize raises OnSlideStateChanged before the layout exists, which
        /// is why that override checks titleTextView for null.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            OverScrollMode = OverScrollMode.Never;
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;

            // Inflating with this as root attaches the shortcut layout as the scroll view's child.
            var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.MidaToShortcutView, this);
            titleLinearLayout = view.FindViewById<LinearLayout>(Resource.Id.titleLinearLayout);
            titleLinearLayout.Click += TitleLinearLayout_Click;
            scrollLayout = view.FindViewById<MidaToLinearLayoutForScroll>(Resource.Id.scrollLayout);
            iconImageView = view.FindViewById<XamSvg.SvgImageView>(Resource.Id.iconImageView);
            titleTextView = view.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
            deleteFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.deleteFrameLayout);
            deleteFrameLayout.Click += DeleteFrameLayout_Click;

            // Handled equals !Enabled: a disabled shortcut swallows touches at the listener so
            // OnTouchEvent never runs, while an enabled one lets them through.
            Touch += (sender, args) =>
            {
                args.Handled = !Enabled;
            };
        }

        public override bool Enabled
        {
            get => base.Enabled;
            set
            {
                // Passes the state to both tappable areas so they stop reacting to clicks along
                // with the row.
                titleLinearLayout.Enabled = value;
                deleteFrameLayout.Enabled = value;
                base.Enabled = value;
            }
        }

        public override bool Clickable
        {
            get => base.Clickable;
            set
            {
                titleLinearLayout.Clickable = value;
                deleteFrameLayout.Clickable = value;
                base.Clickable = value;
            }
        }

        public bool DeleteEnabled
        {
            set
            {
                // Disallowing delete turns scrolling off, so the row can't be swiped to reveal the
                // delete area.
                ScrollDisabled = !value;
            }
        }

        public void AddViewFactoryCallback(Action<View> viewFactoryCallback)
        {
            // Gives the caller both tappable areas, title first, for extra setup.
            viewFactoryCallback?.Invoke(titleLinearLayout);
            viewFactoryCallback?.Invoke(deleteFrameLayout);
        }

        protected void TitleLinearLayout_Click(object sender, EventArgs e)
        {
            TitleClick?.Invoke(this, EventArgs.Empty);
        }

        protected void DeleteFrameLayout_Click(object sender, EventArgs e)
        {
            DeleteClick?.Invoke(this, EventArgs.Empty);

            // The event goes out first; then the Dashboard is told which Position to delete.
            if (Dashboard != null)
            {
                Dashboard.PerformDeleteClick(this, Position);
            }
        }

        protected override void OnSlideStateChanged()
        {
            base.OnSlideStateChanged();

            if (Dashboard != null && SlideState == SlideStates.Left)
            {
                if (Dashboard.ShortcutInDeleteMode != null && Dashboard.ShortcutInDeleteMode != this)
                {
                    // Setting the other shortcut to Right scrolls it back and raises its own
                    // change; being Right, it doesn't enter this branch again.
                    Dashboard.ShortcutInDeleteMode.SlideState = SlideStates.Right;
                }
                Dashboard.ShortcutInDeleteMode = this;
            }

            if (SlideState == SlideStates.Left)
            {
                if (titleTextView != null)
                {
                    // 0.8 dims the title while the delete area shows; Right restores full opacity.
                    titleTextView.Alpha = 0.8f;
                }
            }
            else
            {
                if (titleTextView != null)
                {
                    titleTextView.Alpha = 1;
                }
            }
        }

        public void Reset()
        {
            // Restores opacity only; SlideState and scroll position stay as they are.
            titleTextView.Alpha = 1;
        }
    }
}
