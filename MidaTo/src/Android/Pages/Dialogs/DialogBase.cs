using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android.Pages.Dialogs
{
    /// <summary>
    /// Base of the app's dialogs: a template layout with a title and a content area that the
    /// dialog fills in <see cref="Initialize"/>, shown in a <see cref="PopupDialog"/>, and closed
    /// with a <see cref="DialogResult"/> that <see cref="Closed"/> reports.
    /// </summary>
    public abstract class DialogBase
    {
        #region members

        protected Context context;
        protected LayoutInflater inflater;

        /// <summary>
        /// The inflated template; <see cref="Inflate"/> sets it.
        /// </summary>
        protected View template;

        /// <summary>
        /// The content area of the template, where the dialog adds its own views.
        /// </summary>
        protected LinearLayout content;

        /// <summary>
        /// The window that shows the dialog, made by <see cref="ShowDialog(View, int)"/>.
        /// </summary>
        protected PopupDialog dlg;

        private MidaToTextView dialogTitleTextView;

        #endregion

        #region properties

        /// <summary>
        /// Raised once the dialog is closed, with how it was closed.
        /// </summary>
        public event OnDialogClosed Closed;

        /// <summary>
        /// The whole view of the dialog.
        /// </summary>
        public View ContentView
        {
            get { return template; }
        }

        /// <summary>
        /// The text of the template's title.
        /// </summary>
        public string Title
        {
            get { return dialogTitleTextView?.Text; }
            set
            {
                if (dialogTitleTextView != null)
                {
                    dialogTitleTextView.Text = value;
                }
            }
        }

        /// <summary>
        /// Whether a tap outside the dialog closes it.
        /// </summary>
        public bool OutsideClickable { get; set; } = true;

        #endregion

        #region .ctor

        /// <summary>
        /// Builds the dialog's views on the given context.
        /// </summary>
        protected DialogBase(Context context)
        {
            this.context = context;
            inflater = LayoutInflater.From(context);
            Initialize();
        }

        #endregion

        #region methods

        /// <summary>
        /// Inflates the template; a dialog with a template of its own overrides it.
        /// </summary>
        protected virtual void Inflate()
        {
            template = inflater.Inflate(Resource.Layout.Template, null);
        }

        /// <summary>
        /// Inflates the template and finds its content area and title; a dialog adds its views to
        /// <see cref="content"/> after calling it.
        /// </summary>
        protected virtual void Initialize()
        {
            Inflate();
            content = template.FindViewById<LinearLayout>(Resource.Id.popupContent);
            dialogTitleTextView = template.FindViewById<MidaToTextView>(Resource.Id.titleTextView);
        }

        /// <summary>
        /// Shows the dialog over the whole screen; back closes it with Cancel.
        /// </summary>
        public virtual void ShowDialog(View parent = null, int resourceId = -1)
        {
            dlg = new PopupDialog(context);
            dlg.BackPressed += () => Close(DialogResult.Cancel);
            dlg.RequestWindowFeature((int)WindowFeatures.NoTitle);
            dlg.SetContentView(ContentView);
            dlg.SetCanceledOnTouchOutside(OutsideClickable);
            dlg.Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            dlg.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));
            dlg.Show();
        }

        /// <summary>
        /// Closes the window and raises <see cref="Closed"/> with the result.
        /// </summary>
        protected virtual void Close(DialogResult result)
        {
            dlg?.Dismiss();
            Closed?.Invoke(result);
        }

        #endregion
    }
}
