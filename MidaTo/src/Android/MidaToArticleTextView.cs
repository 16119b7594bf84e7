/*
 * Adds two independent unread markers to the app's text view. IsNotRead switches the font between
 * "arial" and "arial_bold" on every set. IsUnread adds a custom drawable state that state-list
 * resources in layouts can react to. That state is recomputed only when IsUnread actually changes:
 * RefreshDrawableState calls back into OnCreateDrawableState.
 */
using System;
using global::Android.Content;
using global::Android.Runtime;
using global::Android.Util;
using global::Android.Views;

namespace MidaTo.Android
{
    public class MidaToArticleTextView : MidaToTextView
    {
        #region "Private properties"

        /// <summary>
        /// Single-entry state set that is merged into the drawable state while IsUnread is true.
        /// </summary>
        private static int[] STATE_NEWS_UNREAD = new int[] { Resource.Attribute.state_newsunread };

        private bool _isNotRead;

        private bool isUnread = false;
        public bool IsUnread
        {
            get { return isUnread; }
            set
            {
                if (isUnread != value)
                {
                    isUnread = value;
                    this.RefreshDrawableState();
                }
            }
        }

        public bool IsNotRead
        {
            get { return _isNotRead; }
            set
            {
                _isNotRead = value;
                if (_isNotRead)
                {
                    SetFont("arial_bold");
                }
                else
                {
                    SetFont("arial");
                }
            }
        }

        #endregion

        #region "Constructors"

        public MidaToArticleTextView(Context context) : base(context)
        {

        }

        public MidaToArticleTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public MidaToArticleTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {

        }

        public MidaToArticleTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {

        }

        #endregion

        #region "Protected methods"

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            if (isUnread)
            {
                // One extra slot is requested so that MergeDrawableStates has room for the unread
                // state beside the states the base class fills in.
                int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
                MergeDrawableStates(drawableState, STATE_NEWS_UNREAD);
                return drawableState;
            }
            else
            {
                return base.OnCreateDrawableState(extraSpace);
            }
        }

        #endregion
    }
}
