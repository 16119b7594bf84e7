/*
 * Binds editable extras to one of four row layouts picked from two item flags. GetView inflates or
 * reuses a row, caches its subviews in a holder and puts that holder in the tag of every input.
 * UpdateView then fills the row from the item at the holder's position. The checkbox, comment and
 * quantity handlers read the holder back from the sender's tag and write into the item at that
 * same position, so holder.position is the state that binding and event handling share. Checking a
 * box writes the model first and then rebinds the row, which shows or hides its input container.
 */
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Views;
using global::Android.Widget;
using global::Android.Text;
using MidaTo.Shared.Models.Triplog;

namespace MidaTo.Android
{
    /// <summary>
    /// Editable list of extras with four row layouts, from whether a row has an amount and whether
    /// a comment is required; edits are written straight into the TriplogAddition items.
    /// </summary>
    public class TripLogAdditionsListAdapter : MonoAdapter<TriplogAddition>
    {
        /// <summary>
        /// The constants encode the two flags: comment adds 1 and amount adds 2, so 0 is neither, 1
        /// is comment only, 2 is amount only and 3 is both.
        /// </summary>
        private const int ADDITION_SIMPLE_TYPE = 0;
        private const int ADDITION_WITH_COMMENT_TYPE = 1;
        private const int UNIT_ADDITION_SIMPLE_TYPE = 2;
        private const int UNIT_ADDITION_WITH_COMMENT_TYPE = 3;

        /// <summary>
        /// Pixel width set once in the constructor; it sizes both label columns and the quantity
        /// input, and it is not recomputed later.
        /// </summary>
        private int maxLabelWidth;

        public TripLogAdditionsListAdapter(Context context, IList<TriplogAddition> objects) : base(context, objects)
        {
            string quantityLabelText = LocalizationManager.Translate("Quantity");
            string commentLabelText = LocalizationManager.Translate("Comment");
            string commentRequiredLabelText = LocalizationManager.Translate("CommentWithStar");

            // The Paint is never drawn; it only measures the three labels in the arial typeface at
            // 16sp converted to pixels.
            Paint testTextViewPaint = new Paint();
            testTextViewPaint.SetTypeface(FontsManager.arial);
            // For example, widths of 62.3, 70.1 and 78.4 px give a maximum of 78.4, which rounds
            // up to a width of 79.
            testTextViewPaint.TextSize = ValueConverterManager.SpToPx(16);
            // Label column width is the widest of the three translated labels at 16sp, rounded up,
            // so all rows line up whatever the language.
            maxLabelWidth = (int)System.Math.Ceiling(System.Math.Max(System.Math.Max(testTextViewPaint.MeasureText(quantityLabelText), testTextViewPaint.MeasureText(commentLabelText)), testTextViewPaint.MeasureText(commentRequiredLabelText)));
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            TripLogAdditionsListItemHolder holder = null;

            int type = GetItemViewType(position);

            // A row is inflated only when nothing is recycled; the switch covers all four values
            // GetItemViewType can return, so convertView is set after it.
            if (convertView == null)
            {
                switch (type)
                {
                    case ADDITION_SIMPLE_TYPE:
                        convertView = inflater.Inflate(Resource.Layout.MyTripOptionalsEditPageListItemSimple, null);
                        break;
                    case ADDITION_WITH_COMMENT_TYPE:
                        convertView = inflater.Inflate(Resource.Layout.MyTripOptionalsEditPageListItemWithComment, null);
                        break;
                    case UNIT_ADDITION_SIMPLE_TYPE:
                        convertView = inflater.Inflate(Resource.Layout.MyTripOptionalsEditPageUnitListItemSimple, null);
                        break;
                    case UNIT_ADDITION_WITH_COMMENT_TYPE:
                        convertView = inflater.Inflate(Resource.Layout.MyTripOptionalsEditPageUnitListItemWithComment, null);
                        break;
                }

                holder = new TripLogAdditionsListItemHolder();
                // Lookups return null when a layout lacks that view. The simple layouts have no
                // comment or quantity input, which is why those and the container are null-checked
                // later. The content layout, name label and checkbox are used unchecked, so every
                // layout must contain them.
                holder.contentLinearLayout = convertView.FindViewById<LinearLayout>(Resource.Id.ContentLinearLayout);
                holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.NameLabelTextView);
                holder.selectCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.SelectedCheckBox);
                holder.containerLinearLayout = convertView.FindViewById<LinearLayout>(Resource.Id.ContainerLinearLayout);
                holder.commentEditText = convertView.FindViewById<MidaToEditText>(Resource.Id.CommentEditText);
                holder.quantityEditText = convertView.FindViewById<MidaToEditText>(Resource.Id.QuantityEditText);

                MidaToTextView commentTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.CommentTextView);
                if (commentTextView != null)
                {
                    // The label gets the shared measured width and a fixed 55dp height, replacing
                    // whatever size the layout gave it.
                    commentTextView.LayoutParameters = new LinearLayout.LayoutParams(maxLabelWidth, ValueConverterManager.DpToPx(55));
                }

                MidaToTextView quantityTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.QuantityTextView);
                if (quantityTextView != null)
                {
                    quantityTextView.LayoutParameters = new LinearLayout.LayoutParams(maxLabelWidth, ValueConverterManager.DpToPx(55));
                }

                if (holder.commentEditText != null)
                {
                    // The holder is stored in each input's tag so handlers can find the row's
                    // current position after recycling.
                    holder.commentEditText.Tag = holder;
                }

                if (holder.quantityEditText != null)
                {
                    // The quantity input is made as wide as the label column.
                    holder.quantityEditText.SetWidth(maxLabelWidth);

                    holder.quantityEditText.Tag = holder;
                }

                // The checkbox carries the holder too, so SelectCheckBox_CheckedChange can find
                // which item was toggled.
                holder.selectCheckBox.Tag = holder;

                convertView.Tag = holder;
            }
            else
            {
                holder = (TripLogAdditionsListItemHolder)convertView.Tag;
            }

            // Position must be refreshed on every bind because recycled holders move between rows.
            holder.position = position;
            UpdateView(holder);

            return convertView;
        }

        private void UpdateView(TripLogAdditionsListItemHolder holder)
        {
            // The item comes from the holder's position rather than a parameter, so the same
            // method serves both GetView and the checkbox handler.
            TriplogAddition addition = objects[holder.position];

            // Handlers are detached while values are set in code, so filling a row doesn't write
            // back into the wrong, earlier addition.
            holder.selectCheckBox.CheckedChange -= SelectCheckBox_CheckedChange;
            holder.selectCheckBox.Checked = addition.IsSelected;
            // Because the handler is removed before it is added, each checkbox keeps one
            // subscription however many times its row is rebound.
            holder.selectCheckBox.CheckedChange += SelectCheckBox_CheckedChange;

            holder.nameTextView.Text = addition.Name;


            if (holder.commentEditText != null)
            {
                holder.commentEditText.TextChanged -= CommentEditText_TextChanged;
                holder.commentEditText.Text = addition.Comment;
                holder.commentEditText.TextChanged += CommentEditText_TextChanged;
            }

            if (holder.quantityEditText != null)
            {
                holder.quantityEditText.TextChanged -= QuantityEditText_TextChanged;
                // Zero or negative amounts show as an empty field instead of 0.
                holder.quantityEditText.Text = addition.Amount > 0 ? NumbersManager.Convert(addition.Amount) : null;
                holder.quantityEditText.TextChanged += QuantityEditText_TextChanged;
            }

            // Styling runs last so a recycled row loses the look of the item it showed before.
            SelectedState(holder, addition.IsSelected);
        }

        /// <summary>
        /// Unselected rows hide the input container, so quantity and comment can only be edited
        /// while the item is selected; the values already stored in the item stay as they are.
        /// </summary>
        private void SelectedState(TripLogAdditionsListItemHolder holder, bool isSelected)
        {
            if (isSelected)
            {
                holder.contentLinearLayout.SetBackgroundColor(Color.Rgb(244, 244, 244)); // F4F4F4
                holder.nameTextView.SetTypeface(FontsManager.arialBold, global::Android.Graphics.TypefaceStyle.Normal);
                holder.nameTextView.SetTextColor(Color.Rgb(30, 30, 30));

                if (holder.containerLinearLayout != null)
                {
                    holder.containerLinearLayout.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                holder.contentLinearLayout.SetBackgroundColor(Color.Transparent);
                holder.nameTextView.SetTypeface(FontsManager.arial, global::Android.Graphics.TypefaceStyle.Normal);
                holder.nameTextView.SetTextColor(Color.Rgb(121, 120, 121)); // 797879

                if (holder.containerLinearLayout != null)
                {
                    holder.containerLinearLayout.Visibility = ViewStates.Gone;
                }
            }
        }

        #region Handlers

        private void SelectCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            // Context must be an Activity, or this cast throws.
            KeyboardManager.HideEditor((global::Android.App.Activity)context);

            // The tag is the holder set in GetView, and its position is the one from the row's
            // most recent bind.
            TripLogAdditionsListItemHolder holder = (TripLogAdditionsListItemHolder)((View)sender).Tag;
            TriplogAddition addition = objects[holder.position];

            // The model is updated before the rebind so UpdateView reads the new state. UpdateView
            // sets Checked again only while this handler is detached, so the handler does not fire
            // again.
            addition.IsSelected = e.IsChecked;

            // Rebinding shows or hides the quantity and comment container to match the new
            // selection.
            UpdateView(holder);
        }

        private void CommentEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            MidaToEditText commentEditText = (MidaToEditText)sender;
            TripLogAdditionsListItemHolder holder = (TripLogAdditionsListItemHolder)commentEditText.Tag;
            TriplogAddition addition = objects[holder.position];

            // Each change copies the whole current text into the item; nothing here checks it.
            addition.Comment = commentEditText.Text;
        }

        private void QuantityEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            MidaToEditText quantityEditText = (MidaToEditText)sender;
            TripLogAdditionsListItemHolder holder = (TripLogAdditionsListItemHolder)quantityEditText.Tag;
            TriplogAddition addition = objects[holder.position];

            // Every keystroke writes the parsed amount into the model right away.
            addition.Amount = NumbersManager.Convert<double>(quantityEditText.Text);
        }

        #endregion

        /// <summary>
        /// Four types, one for each constant from 0 to 3.
        /// </summary>
        public override int ViewTypeCount => 4;

        /// <summary>
        /// Must return values 0 to 3 to match ViewTypeCount of 4, or row recycling breaks.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            TriplogAddition addition = objects[position];

            // For example, an item with HasAmount true and IsCommentRequired false returns 2, and
            // GetView inflates the unit simple layout for it.
            if (addition.HasAmount)
            {
                if (addition.IsCommentRequired)
                {
                    return UNIT_ADDITION_WITH_COMMENT_TYPE;
                }
                else
                {
                    return UNIT_ADDITION_SIMPLE_TYPE;
                }
            }
            else
            {
                if (addition.IsCommentRequired)
                {
                    return ADDITION_WITH_COMMENT_TYPE;
                }
                else
                {
                    return ADDITION_SIMPLE_TYPE;
                }
            }
        }
    }

    /// <summary>
    /// The holder derives from Java.Lang.Object so it can be stored in a view's Tag.
    /// </summary>
    public class TripLogAdditionsListItemHolder : Java.Lang.Object
    {
        /// <summary>
        /// Index into objects of the item this row was last bound to; the handlers rely on it to
        /// write into the right item.
        /// </summary>
        public int position;
        public MidaToTextView nameTextView;
        public CheckBox selectCheckBox;
        public LinearLayout contentLinearLayout;
        public LinearLayout containerLinearLayout;
        public MidaToEditText commentEditText;
        public MidaToEditText quantityEditText;
    }
}
