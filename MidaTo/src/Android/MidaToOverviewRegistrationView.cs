/*
 * A swipeable registration row built on a horizontal scroll base. Initialize inflates the row and
 * wires two tap targets: the content area and the delete area. The property setters swap icons or
 * visibility on the views that Initialize found. Content taps are delayed and passed out as
 * ContentClick. Delete taps raise DeleteClick and are also forwarded with Position to the
 * dashboard that MidaToOverviewRegistrationDashboard.AddView assigns. IsHasLock feeds the base
 * class's IsLock, which the delete handler checks, and slide changes update the dashboard's
 * ShortcutInDeleteMode.
 */
using System;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Util;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
    /// <summary>
    /// One registration row. It scrolls horizontally to reveal a delete or lock area, and only one
    /// row per dashboard is left slid open at a time.
    /// </summary>
    public class MidaToOverviewRegistrationView : MidaToHorizontalScrollView
    {
        protected bool isAbsence = false;
        protected bool isHasLock;
        protected bool isHasNotes;
        protected bool isHasComments;
        protected View topSeparatorView;
        protected ImageView commentsImageView;
        protected ImageView notesImageView;
        protected ImageView lockImageView;
        protected MidaToTextView timeTextView;
        protected MidaToSpecialForRegistrationTextView titleTextView;
        protected MidaToTextView valueTextView;
        protected FrameLayout deleteFrameLayout;
        protected ImageView deleteImageView;
        protected View absenceMarkView;
        protected bool isTopSeparator = false;
        /// <summary>
        /// The content area whose Click handler is removed and added back around each tap, so it
        /// must stay the same view after Initialize.
        /// </summary>
        protected View content;
  
        public int GroupPosition { get; set; }

        public int ChildPosition { get; set; }

        /// <summary>
        /// This is the int that the dashboard's DeleteClick event receives when the delete area is
        /// tapped.
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// DeleteClick fires right away on an unlocked delete tap, while ContentClick fires 200 ms
        /// after a content tap.
        /// </summary>
        public event EventHandler DeleteClick;
        public event EventHandler ContentClick;

        public string Time
        {
            get
            {
                return timeTextView.Text;
            }
            set
            {
                timeTextView.Text = value;
            }
        }

        public string Project
        {
            get
            {
                // Project and Activity are both stored on the one title view and not on two
                // separate text views.
                return titleTextView.Project;
            }
            set
            {
                titleTextView.Project = value;
            }
        }

        public string Activity
        {
            get
            {
                return titleTextView.Activity;
            }
            set
            {
                titleTextView.Activity = value;
            }
        }

        public string Value
        {
            get
            {
                return valueTextView.Text;
            }
            set
            {
                valueTextView.Text = value;
            }
        }

        public bool IsHasComments
        {
            get
            {
                return isHasComments;
            }
            set
            {
                if (value)
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsNormal);
                }
                else
                {
                    commentsImageView.SetImageBitmap(OverviewAdapterIcons.CommentsDisable);
                }
                isHasComments = value;
            }
        }

        public bool IsHasNotes
        {
            get
            {
                return isHasNotes;
            }
            set
            {
                if (value)
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesNormal);
                }
                else
                {
                    notesImageView.SetImageBitmap(OverviewAdapterIcons.NotesDisable);
                }
                isHasNotes = value;
            }
        }

        /// <summary>
        /// When locked, the delete area shows a lock icon and IsLock is set as well, so the delete
        /// click handler ignores taps.
        /// </summary>
        public bool IsHasLock
        {
            get
            {
                return isHasLock;
            }
            set
            {
                if (value)
                {
                    lockImageView.SetImageBitmap(OverviewAdapterIcons.LockNormal);
                    // The delete area's own image is swapped as well, so a locked row that slides
                    // open shows a lock in place of the trash bin.
                    deleteImageView.SetImageBitmap(OverviewAdapterIcons.LockBig);
                }
                else
                {
                    lockImageView.SetImageBitmap(OverviewAdapterIcons.LockDisable);
                    deleteImageView.SetImageBitmap(OverviewAdapterIcons.Trashbin);
                }

                isHasLock = value;

                // IsLock is a member of the scroll base. The delete click handler reads it, so
                // this line is what makes a locked row ignore delete taps.
                IsLock = isHasLock;
            }
        }

        public bool IsAbsence
        {
            get
            {
                return isAbsence;
            }
            set
            {
                if (value)
                {
                    absenceMarkView.Visibility = ViewStates.Visible;
                }
                else
                {
                    absenceMarkView.Visibility = ViewStates.Gone;
                }
                isAbsence = value;
            }
        }

        /// <summary>
        /// The visibility is changed only on a real change. The field starts false, so the layout's
        /// initial separator visibility must match that.
        /// </summary>
        public bool IsTopSeparator
        {
            get
            {
                return isTopSeparator;
            }
            set
            {
                if (isTopSeparator != value)
                {
                    if (value)
                    {
                        topSeparatorView.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        topSeparatorView.Visibility = ViewStates.Gone;
                    }
                }
                isTopSeparator = value;
            }
        }

        public MidaToOverviewRegistrationDashboard Dashboard { get; set; }

        public MidaToOverviewRegistrationView(Context context) : base(context)
        {
        }

        public MidaToOverviewRegistrationView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MidaToOverviewRegistrationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MidaToOverviewRegistrationView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// This overrides the base class Initialize, which is why the constructors here do not call
        /// it themselves.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // Over-scroll glow and both scroll bars are turned off, so sliding the row shows
            // neither.
            OverScrollMode = OverScrollMode.Never;
            VerticalScrollBarEnabled = false;
            HorizontalScrollBarEnabled = false;

            // Inflating with this view as the root puts the row layout inside the scroll view;
            // every view looked up below must exist in that layout.
            View root = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.SmartClockOverviewRegistration, this);
            topSeparatorView = root.FindViewById<View>(Resource.Id.overviewRegistrationTopSeparator);
            timeTextView = root.FindViewById<MidaToTextView>(Resource.Id.overviewRegistrationTimeTextView);
            titleTextView = root.FindViewById<MidaToSpecialForRegistrationTextView>(Resource.Id.overviewRegistrationTitleTextView);
            valueTextView = root.FindViewById<MidaToTextView>(Resource.Id.overviewRegistrationValueTextView);
            absenceMarkView = root.FindViewById<View>(Resource.Id.overviewRegistrationAbsenceMarkView);
            commentsImageView = root.FindViewById<ImageView>(Resource.Id.overviewRegistrationCommentsImageView);
            notesImageView = root.FindViewById<ImageView>(Resource.Id.overviewRegistrationNotesImageView);
            lockImageView = root.FindViewById<ImageView>(Resource.Id.overviewRegistrationLockImageView);
            deleteFrameLayout = root.FindViewById<FrameLayout>(Resource.Id.overviewRegistrationDeleteFrameLayout);
            deleteImageView = root.FindViewById<ImageView>(Resource.Id.overviewRegistrationDeleteImageView);
            // The trash bin is set here as the default, so an unlocked row shows it even if
            // IsHasLock is never assigned.
            deleteImageView.SetImageBitmap(OverviewAdapterIcons.Trashbin);
            deleteFrameLayout.Click += DeleteFrameLayout_Click;
            // The lookup asks for MidaToRelativeLayoutWidthOnScreen, but the field is a plain
            // View, because only its Click event is used here.
            content = root.FindViewById<MidaToRelativeLayoutWidthOnScreen>(Resource.Id.overviewRegistrationContent);
            content.Click += MidaToOverviewRegistrationView_Click;
        }

        /// <summary>
        /// Unhooks itself and re-hooks after 200 ms, so that taps in that window fire ContentClick
        /// only once. The delay also gives the keyboard time to hide.
        /// </summary>
        protected void MidaToOverviewRegistrationView_Click(object sender, EventArgs e)
        {
            // Unhooking comes first, so a second tap during the wait reaches no handler at all,
            // not merely a guarded one.
            content.Click -= MidaToOverviewRegistrationView_Click;
            KeyboardManager.HideSoftKeyboard(WindowToken);
            PostDelayed(delegate
            {
                ContentClick?.Invoke(this, EventArgs.Empty);
                // The handler is hooked back only after ContentClick has been raised, so a
                // subscriber that triggers another content click does not re-enter this handler.
                content.Click += MidaToOverviewRegistrationView_Click;
            }, 200);
        }

        /// <summary>
        /// Locked rows never raise delete events. When a row is unlocked, both its own event and
        /// the dashboard's event fire.
        /// </summary>
        protected void DeleteFrameLayout_Click(object sender, EventArgs e)
        {
            if (IsLock) return;
            DeleteClick?.Invoke(this, EventArgs.Empty);

            // Dashboard is null for rows that were not added through the dashboard's
            // single-argument AddView; such rows raise only their own DeleteClick.
            Dashboard?.PerformDeleteClick(this, Position);
        }

        /// <summary>
        /// When this row slides left into delete mode, any other row in delete mode is slid back
        /// right, so at most one row per dashboard stays open.
        /// </summary>
        protected override void OnSlideStateChanged()
        {
            base.OnSlideStateChanged();
            // Only a slide to Left is handled. A slide back to Right does not clear
            // ShortcutInDeleteMode, so the dashboard can keep pointing at a row that is already
            // closed, and the next row that opens sets Right on it again.
            if (Dashboard != null &&  SlideState == SlideStates.Left)
            {
                MidaToOverviewRegistrationView shortcut = Dashboard.ShortcutInDeleteMode;
                if (shortcut != null && shortcut != this)
                {
                    // If the other row's OnSlideStateChanged runs because of this, its Right state
                    // skips this block, so the two rows cannot keep closing each other.
                    shortcut.SlideState = SlideStates.Right;
                }

                // This is recorded after the previous row has been closed. For example, if row A
                // is open and row B slides left, A is set to Right and the dashboard then holds B.
                Dashboard.ShortcutInDeleteMode = this;
            }
        }
    }
}
