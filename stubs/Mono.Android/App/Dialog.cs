// Stand-in for the Android platform (Xamarin.Android binding): Android.App.Dialog. A shown dialog puts its
// window's decor view on the device's screen over its activity (ApplicationHost.VisibleRoots); Dismiss takes
// it off.
using System;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// A small window over an activity.
    /// </summary>
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        private bool created;
        private bool cancelable = true;
        private IDialogInterfaceOnCancelListener cancelListener;
        private IDialogInterfaceOnDismissListener dismissListener;
        private IDialogInterfaceOnKeyListener keyListener;

        /// <summary>Creates a dialog in <paramref name="context"/>.</summary>
        public Dialog(Context context)
            : this(context, 0)
        {
        }

        /// <summary>Creates a dialog in <paramref name="context"/> with a theme.</summary>
        public Dialog(Context context, int themeResId)
        {
            Context = context;
            Window = new Window(context);
            OwnerActivity = ApplicationHost.ActivityOf(context);
        }

        /// <summary>Creates a dialog that may be cancelled.</summary>
        protected Dialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener)
            : this(context, 0)
        {
            this.cancelable = cancelable;
            this.cancelListener = cancelListener;
        }

        /// <summary>Creates a dialog that may be cancelled, with a handler of the cancellation.</summary>
        protected Dialog(Context context, bool cancelable, EventHandler cancelHandler)
            : this(context, 0)
        {
            this.cancelable = cancelable;
            if (cancelHandler != null)
            {
                CancelEvent += cancelHandler;
            }
        }

        /// <summary>Creates a dialog for a Java reference.</summary>
        protected Dialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>The context of the dialog.</summary>
        public Context Context { get; }

        /// <summary>The window of the dialog.</summary>
        public Window Window { get; }

        /// <summary>The activity that owns the dialog.</summary>
        public Activity OwnerActivity { get; set; }

        /// <summary>Whether the dialog is on the screen.</summary>
        public virtual bool IsShowing { get; private set; }

        /// <summary>Whether the back key and outside touches cancel the dialog.</summary>
        internal bool Cancelable => cancelable;

        /// <summary>The inflater of the dialog's layouts.</summary>
        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        /// <summary>The view that has the focus, or null.</summary>
        public View CurrentFocus => Window?.CurrentFocus;

        /// <summary>Raised when the dialog is dismissed.</summary>
        public event EventHandler DismissEvent;

        /// <summary>Raised when the dialog is cancelled.</summary>
        public event EventHandler CancelEvent;

        /// <summary>Raised when the dialog is shown.</summary>
        public event EventHandler ShowEvent;

        /// <summary>Called the first time the dialog is shown.</summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>Called when the dialog is shown.</summary>
        protected virtual void OnStart()
        {
        }

        /// <summary>Called when the dialog is dismissed.</summary>
        protected virtual void OnStop()
        {
        }

        /// <summary>Makes sure OnCreate has run.</summary>
        public void Create()
        {
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
        }

        /// <summary>Shows the dialog.</summary>
        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            Create();
            OnStart();
            IsShowing = true;
            ApplicationHost.ShowWindow(this, Window.DecorView);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Hides the dialog without dismissing it.</summary>
        public virtual void Hide()
        {
            ApplicationHost.HideWindow(this);
        }

        /// <summary>Closes the dialog.</summary>
        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            ApplicationHost.HideWindow(this);
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
            dismissListener?.OnDismiss(this);
        }

        /// <summary>Closes the dialog as cancelled.</summary>
        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            cancelListener?.OnCancel(this);
            Dismiss();
        }

        /// <summary>The back key: cancels the dialog when it is cancelable.</summary>
        public virtual void OnBackPressed()
        {
            if (cancelable)
            {
                Cancel();
            }
        }

        /// <summary>Sets whether the back key cancels the dialog.</summary>
        public virtual void SetCancelable(bool flag)
        {
            cancelable = flag;
        }

        /// <summary>Sets whether a touch outside cancels the dialog.</summary>
        public virtual void SetCanceledOnTouchOutside(bool cancel)
        {
            if (cancel)
            {
                cancelable = true;
            }
        }

        /// <summary>Sets the title.</summary>
        public virtual void SetTitle(string title)
        {
            Title = title;
        }

        /// <summary>Sets the title from a string resource.</summary>
        public virtual void SetTitle(int titleId)
        {
            SetTitle(Context.GetString(titleId));
        }

        /// <summary>The title.</summary>
        internal string Title { get; private set; }

        /// <summary>Sets the content from a layout.</summary>
        public virtual void SetContentView(int layoutResID)
        {
            Window.SetContentView(layoutResID);
        }

        /// <summary>Sets the content to a view.</summary>
        public virtual void SetContentView(View view)
        {
            Window.SetContentView(view);
        }

        /// <summary>Sets the content to a view with layout parameters.</summary>
        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Window.SetContentView(view, @params);
        }

        /// <summary>Finds a view of the dialog by id, or null.</summary>
        public virtual View FindViewById(int id)
        {
            return Window.FindViewById(id);
        }

        /// <summary>Finds a view of the dialog by id, or null.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            return FindViewById(id) as T;
        }

        /// <summary>Asks for a window feature.</summary>
        public bool RequestWindowFeature(int featureId)
        {
            return Window.RequestFeature((WindowFeatures)featureId);
        }

        /// <summary>Saves the dialog's state.</summary>
        public virtual Bundle OnSaveInstanceState()
        {
            return new Bundle();
        }

        /// <summary>Restores the dialog's state.</summary>
        public virtual void OnRestoreInstanceState(Bundle savedInstanceState)
        {
        }

        /// <summary>Sets the listener of dismissal.</summary>
        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
        {
            dismissListener = listener;
        }

        /// <summary>Sets the listener of cancellation.</summary>
        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
        {
            cancelListener = listener;
        }

        /// <summary>Sets the listener of keys.</summary>
        public virtual void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener)
        {
            keyListener = onKeyListener;
        }

        /// <summary>The listener of keys.</summary>
        internal IDialogInterfaceOnKeyListener KeyListener => keyListener;
    }
}
