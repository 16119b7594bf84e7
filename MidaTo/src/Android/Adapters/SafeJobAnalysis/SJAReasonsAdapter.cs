/*
 * Lists SJA reasons, each row with a name, a checkbox and a comment box that is shown only for a
 * selected reason that requires a description. Rows are recycled: listeners are attached once,
 * when a row is inflated, and each bind stores the current index in the row's
 * SJAReasonsListItemHolder, which the listeners find through the views' Tag. Checkbox changes,
 * comment edits and row taps are passed on as the CheckedChanged, CommentChanged and ItemClick
 * events, keyed by position rather than by item. Touching a comment box focuses it, raises
 * OnRequestTextEditFocus and opens the soft keyboard.
 */
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using System;
using System.Collections;
using System.Collections.Generic;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Android.Pages.Mobile.SafeJobAnalysis;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    public class SJAReasonsAdapter : MonoAdapter<INamed>
    {
        public event EventHandler<CommentChangedEventArgs> CommentChanged;
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
        public event Action<int> ItemClick;
        public event Action<EditText> OnRequestTextEditFocus;
        /// <summary>
        /// The last comment box the user touched and the position its row had at that moment; both
        /// are set in the Touch handler.
        /// </summary>
        EditText currentFocusedEditText;
        int focusHolderPosition;
        public SJAReasonsAdapter(global::Android.Content.Context context, IList<INamed> objects) : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            SJAReasonsListItemHolder holder;
            var reason = objects[position] as SJAReason;

            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.sja_reason_list_item, null);
                holder = new SJAReasonsListItemHolder()
                {
                    NameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.textName),
                    CommentEditText = convertView.FindViewById<MidaToEditText>(Resource.Id.editTextComment),
                    CheckBox = convertView.FindViewById<CheckBox>(Resource.Id.checkBoxSelected)
                };

                holder.CommentEditText.Tag = holder;
                holder.CheckBox.Tag = holder;

                // Handlers are attached only here, on first inflate, so a recycled row never gets
                // a second subscription.
                holder.CheckBox.CheckedChange += CheckBoxCheckedChange;
                holder.CommentEditText.AfterTextChanged += CommentEditTextAfterTextChanged;

                holder.CommentEditText.Hint = LocalizationManager.Translate("Enter");
                holder.CommentEditText.Visibility = global::Android.Views.ViewStates.Gone;
                // Runs for every touch event on the box; Handled stays false so the EditText still
                // handles the touch itself, such as placing the cursor.
                holder.CommentEditText.Touch += (sender, args) =>
                {
                    currentFocusedEditText = holder.CommentEditText;
                    args.Handled = false;

                    focusHolderPosition = holder.Position;

                    holder.CommentEditText.FocusableInTouchMode = true;
                    holder.CommentEditText.RequestFocus();
                    holder.CommentEditText.SetCursorVisible(true);

                    OnRequestTextEditFocus?.Invoke(holder.CommentEditText);
                    KeyboardManager.ShowSoftKeyboard(holder.CommentEditText, ShowFlags.Implicit);

                };

                convertView.Click += (sender, args) => ItemClick?.Invoke(holder.Position);

                convertView.Tag = holder;
            }
            else
            {
                holder = (SJAReasonsListItemHolder)convertView.Tag;
            }

            // Set before Checked and Text below so that any listener they trigger reads this row's
            // index; for example, a view first inflated for row 0 and reused for row 5 reports 5.
            holder.Position = position;
            holder.NameTextView.Text = reason.Name;
            holder.NameTextView.SetTypeface(null, reason.LogicAttributeIsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);

            // Changing Checked here fires CheckedChange when the state differs from the recycled
            // view's, so binding can raise CheckedChanged with this row's stored value.
            holder.CheckBox.Checked = reason.LogicAttributeIsSelected;

            // This fires AfterTextChanged as well, but CommentEditTextAfterTextChanged ignores it
            // unless the box has focus.
            holder.CommentEditText.Text = reason.Description;

            if (reason.LogicAttributeIsSelected && reason.DescriptionRequired)
            {
                holder.CommentEditText.Visibility = global::Android.Views.ViewStates.Visible;
            }
            else
            {
                holder.CommentEditText.Visibility = global::Android.Views.ViewStates.Gone;
            }

            return convertView;
        }

        void CommentEditTextAfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            var editText = (MidaToEditText)sender;
            // Only edits in the focused box are reported, which filters out text set while
            // binding.
            if (!editText.IsFocused)
                return;

            var holder = (SJAReasonsListItemHolder)editText.Tag;
            OnCommentChanged(editText.Text, holder.Position);
        }
        void CheckBoxCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {

            var holder = (SJAReasonsListItemHolder)((CheckBox)sender).Tag;
            OnCheckedChanged(e.IsChecked, holder.Position);
            // Makes the name bold or normal at once, without waiting for a rebind; this relies on
            // the checkbox sitting directly in a LinearLayout whose first child is the name view.
            var parent = (sender as CheckBox).Parent as LinearLayout;


            View gChild = parent.GetChildAt(0);
            if (gChild != null && gChild is MidaToTextView)
            {
                (gChild as MidaToTextView).SetTypeface(null, e.IsChecked ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            }
        }



        protected void OnCheckedChanged(bool isCheck, int position)
        {
            var handler = CheckedChanged;
            handler?.Invoke(this, new CheckedChangedEventArgs(isCheck, position));
        }
        protected void OnCommentChanged(string comment, int position)
        {
            var handler = CommentChanged;
            handler?.Invoke(this, new CommentChangedEventArgs(comment, position));
        }
    }

    public class SJAReasonsListItemHolder : Java.Lang.Object
    {
        public MidaToTextView NameTextView;
        public MidaToEditText CommentEditText;
        public CheckBox CheckBox;
        public int Position;
    }

}
