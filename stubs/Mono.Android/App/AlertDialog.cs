// Stand-in for the Android platform (Xamarin.Android binding): Android.App.AlertDialog and AlertDialog.Builder.
// The dialog lays out its title, message, custom view or item list and buttons as views (the buttons with
// the platform's ids android.R.id.button1/2/3), so the device can show and tap them.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>
    /// A dialog with a title, a message or view, and up to three buttons.
    /// </summary>
    public partial class AlertDialog : Dialog, IDialogInterface
    {
        /// <summary>The light Holo theme.</summary>
        public const int ThemeHoloLight = 3;

        private sealed class ButtonSpec
        {
            public string Text;
            public EventHandler<DialogClickEventArgs> Handler;
            public IDialogInterfaceOnClickListener Listener;
        }

        private readonly Dictionary<int, ButtonSpec> buttons = new Dictionary<int, ButtonSpec>();
        private readonly Dictionary<int, Button> buttonViews = new Dictionary<int, Button>();
        private string message;
        private View customView;
        private IListAdapter adapter;
        private EventHandler<DialogClickEventArgs> itemHandler;
        private LinearLayout panel;

        /// <summary>Creates an alert dialog.</summary>
        protected AlertDialog(Context context)
            : base(context)
        {
        }

        /// <summary>Creates an alert dialog with a theme.</summary>
        protected AlertDialog(Context context, int themeResId)
            : base(context, themeResId)
        {
        }

        /// <summary>Creates an alert dialog that may be cancelled.</summary>
        protected AlertDialog(Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener)
            : base(context, cancelable, cancelListener)
        {
        }

        /// <summary>Creates an alert dialog for a Java reference.</summary>
        protected AlertDialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>Sets the message.</summary>
        public void SetMessage(string message)
        {
            this.message = message;
            Rebuild();
        }

        /// <inheritdoc/>
        public override void SetTitle(string title)
        {
            base.SetTitle(title);
            Rebuild();
        }

        /// <summary>Sets a custom view under the message.</summary>
        public virtual void SetView(View view)
        {
            customView = view;
            Rebuild();
        }

        /// <summary>Sets the icon (not shown).</summary>
        public void SetIcon(int resId)
        {
        }

        /// <summary>Sets a button: <paramref name="whichButton"/> is DialogButtonType Positive, Negative or Neutral.</summary>
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons[whichButton] = new ButtonSpec { Text = text, Handler = handler };
            Rebuild();
        }

        /// <summary>Sets a button with a listener.</summary>
        public void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener)
        {
            buttons[whichButton] = new ButtonSpec { Text = text, Listener = listener };
            Rebuild();
        }

        /// <summary>Sets the positive button.</summary>
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton((int)DialogButtonType.Positive, text, handler);
        }

        /// <summary>Sets the negative button.</summary>
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton((int)DialogButtonType.Negative, text, handler);
        }

        /// <summary>Sets the neutral button.</summary>
        public void SetButton3(string text, EventHandler<DialogClickEventArgs> handler)
        {
            SetButton((int)DialogButtonType.Neutral, text, handler);
        }

        /// <summary>Sets the list of items and what a click on one does.</summary>
        internal void SetItems(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
        {
            this.adapter = adapter;
            itemHandler = handler;
            Rebuild();
        }

        /// <summary>Lays the dialog out.</summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Build();
        }

        private void Rebuild()
        {
            if (panel != null)
            {
                Build();
            }
        }

        private void Build()
        {
            panel = new LinearLayout(Context) { Orientation = Orientation.Vertical };
            if (!string.IsNullOrEmpty(Title))
            {
                panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Title, Text = Title });
            }
            if (!string.IsNullOrEmpty(message))
            {
                panel.AddView(new TextView(Context) { Id = Android.Resource.Id.Message, Text = message });
            }
            if (customView != null)
            {
                (customView.Parent as ViewGroup)?.RemoveView(customView);
                panel.AddView(customView);
            }
            if (adapter != null)
            {
                var list = new ListView(Context) { Id = Android.Resource.Id.List };
                list.Adapter = adapter;
                list.ItemClick += (s, e) =>
                {
                    itemHandler?.Invoke(this, new DialogClickEventArgs(e.Position));
                    Dismiss();
                };
                panel.AddView(list);
            }
            buttonViews.Clear();
            AddButton((int)DialogButtonType.Positive, Android.Resource.Id.Button1);
            AddButton((int)DialogButtonType.Negative, Android.Resource.Id.Button2);
            AddButton((int)DialogButtonType.Neutral, Android.Resource.Id.Button3);
            Window.SetContentView(panel);
        }

        private void AddButton(int which, int id)
        {
            if (!buttons.TryGetValue(which, out var spec))
            {
                return;
            }
            var button = new Button(Context) { Id = id, Text = spec.Text };
            button.Click += (s, e) =>
            {
                spec.Handler?.Invoke(this, new DialogClickEventArgs(which));
                spec.Listener?.OnClick(this, which);
                Dismiss();
            };
            buttonViews[which] = button;
            panel.AddView(button);
        }

        /// <summary>
        /// Builds an alert dialog.
        /// </summary>
        public partial class Builder : Java.Lang.Object
        {
            private readonly int theme;
            private string title;
            private string message;
            private View view;
            private bool cancelable = true;
            private IDialogInterfaceOnCancelListener cancelListener;
            private IDialogInterfaceOnDismissListener dismissListener;
            private IListAdapter adapter;
            private EventHandler<DialogClickEventArgs> itemHandler;
            private readonly List<Action<AlertDialog>> buttonSetters = new List<Action<AlertDialog>>();

            /// <summary>Creates a builder.</summary>
            public Builder(Context context)
                : this(context, 0)
            {
            }

            /// <summary>Creates a builder with a theme.</summary>
            public Builder(Context context, int themeResId)
            {
                Context = context;
                theme = themeResId;
            }

            /// <summary>The context of the dialog.</summary>
            public Context Context { get; }

            /// <summary>Sets the title.</summary>
            public Builder SetTitle(string title)
            {
                this.title = title;
                return this;
            }

            /// <summary>Sets the title from a string resource.</summary>
            public Builder SetTitle(int titleId)
            {
                return SetTitle(Context.GetString(titleId));
            }

            /// <summary>Sets the message.</summary>
            public Builder SetMessage(string message)
            {
                this.message = message;
                return this;
            }

            /// <summary>Sets the message from a string resource.</summary>
            public Builder SetMessage(int messageId)
            {
                return SetMessage(Context.GetString(messageId));
            }

            /// <summary>Sets a custom view.</summary>
            public Builder SetView(View view)
            {
                this.view = view;
                return this;
            }

            /// <summary>Sets a custom view from a layout.</summary>
            public Builder SetView(int layoutResId)
            {
                view = LayoutInflater.From(Context).Inflate(layoutResId, null);
                return this;
            }

            /// <summary>Sets the icon (not shown).</summary>
            public Builder SetIcon(int iconId)
            {
                return this;
            }

            /// <summary>Sets whether the dialog may be cancelled.</summary>
            public Builder SetCancelable(bool cancelable)
            {
                this.cancelable = cancelable;
                return this;
            }

            /// <summary>Sets the listener of cancellation.</summary>
            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
            {
                cancelListener = listener;
                return this;
            }

            /// <summary>Sets the listener of dismissal.</summary>
            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
            {
                dismissListener = listener;
                return this;
            }

            private Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                buttonSetters.Add(d => d.SetButton((int)which, text, handler));
                return this;
            }

            private Builder Button(DialogButtonType which, string text, IDialogInterfaceOnClickListener listener)
            {
                buttonSetters.Add(d => d.SetButton((int)which, text, listener));
                return this;
            }

            /// <summary>Sets the positive button.</summary>
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);

            /// <summary>Sets the positive button with a listener.</summary>
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Positive, text, listener);

            /// <summary>Sets the positive button from a string resource.</summary>
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, Context.GetString(textId), handler);

            /// <summary>Sets the negative button.</summary>
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);

            /// <summary>Sets the negative button with a listener.</summary>
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Negative, text, listener);

            /// <summary>Sets the negative button from a string resource.</summary>
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, Context.GetString(textId), handler);

            /// <summary>Sets the neutral button.</summary>
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);

            /// <summary>Sets the neutral button with a listener.</summary>
            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Neutral, text, listener);

            /// <summary>Sets a list of items from an adapter and what a click on one does.</summary>
            public Builder SetAdapter(IListAdapter adapter, EventHandler<DialogClickEventArgs> handler)
            {
                this.adapter = adapter;
                itemHandler = handler;
                return this;
            }

            /// <summary>Creates the dialog.</summary>
            public AlertDialog Create()
            {
                var dialog = new BuiltAlertDialog(Context, theme);
                dialog.SetTitle(title);
                dialog.SetMessage(message);
                if (view != null)
                {
                    dialog.SetView(view);
                }
                if (adapter != null)
                {
                    dialog.SetItems(adapter, itemHandler);
                }
                foreach (var setter in buttonSetters)
                {
                    setter(dialog);
                }
                dialog.SetCancelable(cancelable);
                dialog.SetOnCancelListener(cancelListener);
                dialog.SetOnDismissListener(dismissListener);
                return dialog;
            }

            /// <summary>Creates and shows the dialog.</summary>
            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }

        /// <summary>
        /// The alert dialog a builder makes.
        /// </summary>
        private sealed class BuiltAlertDialog : AlertDialog
        {
            public BuiltAlertDialog(Context context, int theme)
                : base(context, theme)
            {
            }
        }
    }
}
