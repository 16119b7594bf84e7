/*
 * Binds an ObservableList of GoodsItem to rows of a ListView, one editable commodity entry per
 * row. It turns the row controls' clicks and edits into adapter events that carry either a
 * position or the row's view holder. Each row is inflated once with its handlers attached. GetView
 * then rebinds it on every call and refreshes the holder's Position and the tags that those
 * handlers read back. Deleting goes through Remove, which fades and collapses the on-screen row
 * before the item leaves the list, while the removing flag blocks further delete clicks until the
 * animation ends.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Graphics.Drawables;
using global::Android.Util;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.ViewModels;
using System;
using XamSvg;

namespace MidaTo.Android
{
    public class CommodityEditAdapter : BaseAdapter
    {
        /// <summary>
        /// Events that pass an int carry the row position; events that pass
        /// CommodityAdapterViewHolder hand over the whole row holder, whose Position field is
        /// current as of the row's last bind.
        /// </summary>
        public event EventHandler<int> CategorySelected;
        public event EventHandler<CommodityAdapterViewHolder> SignChanged;
        public event EventHandler<int> GoodsSelected;
        public event EventHandler<CommodityAdapterViewHolder> QuantitySelected;
        public event EventHandler<CommodityAdapterViewHolder> QuantityDone;
        public event EventHandler<int> DeleteItem;
        public event EventHandler<int> ScanClicked;

        protected void OnDeleteItem(int position)
        {
            var handler = DeleteItem;
            handler?.Invoke(this, position);
        }

        private Context context;

        private LayoutInflater inflater;
        /// <summary>
        /// Replaced by Update; Count, GetView and Remove all read whichever list is current at the
        /// time they run.
        /// </summary>
        private ObservableList<GoodsItem> list;
        /// <summary>
        /// Used only by Remove, to find the row's on-screen child view from an adapter position.
        /// </summary>
        private ListView currentListView;

        /// <summary>
        /// Set from the start of a delete animation until its collapse ends; DeleteClick ignores
        /// clicks while it is true.
        /// </summary>
        private bool removing;

        /// <summary>
        /// When set, Remove hands the position to this callback instead of removing from list
        /// itself; DeleteItem is raised afterwards in both cases.
        /// </summary>
        public Action<int> DeleteCallback { get; set; }

        public CommodityEditAdapter(LayoutInflater inflater, ObservableList<GoodsItem> list, ListView currentListView, Context context)
        {
            this.inflater = inflater;
            this.list = list;
            this.currentListView = currentListView;
            this.context = context;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View rowView = convertView;
            CommodityAdapterViewHolder holder;

            // Handlers are attached only when a row is first inflated, so a recycled row never
            // gains a second subscription; the handlers find their row again through Tag values
            // refreshed on each bind.
            if (rowView == null)
            {
                rowView = inflater.Inflate(Resource.Layout.commodity_row, null);

                holder = new CommodityAdapterViewHolder();

                holder.NameTextView = rowView.FindViewById<MidaToTextView>(Resource.Id.name);
                holder.NameTextView.Tag = holder;

                holder.CategorySection = rowView.FindViewById<MidaToFieldSelectView>(Resource.Id.category);
                holder.CategorySection.Tag = holder;
                holder.CategorySection.RowClicked += CategorySection_Click;

                holder.GoodsSection = rowView.FindViewById<MidaToFieldSelectView>(Resource.Id.goods);
                holder.GoodsSection.Tag = holder;
                holder.GoodsSection.RowClicked += GoodsSection_Click;

                holder.QuantitySection = rowView.FindViewById<MidaToEditFieldWithChangeSignButton>(Resource.Id.quantity);
                holder.QuantitySection.Tag = holder;
                holder.QuantitySection.ValueChangedAction += QuantitySection_ValueChanged;
                holder.QuantitySection.Click += QuantitySection_OnClick;
                holder.QuantitySection.EditorAction += QuantitySection_EditorAction;
                holder.QuantitySection.AddInputFilter(new DecimalDigitsInputFilter(8, 2, true));

                holder.DeleteIcon = rowView.FindViewById<SvgImageView>(Resource.Id.deleteIcon);

                holder.ScanRow = rowView.FindViewById<MidaToFieldSelectView>(Resource.Id.scanRow);
                // The offline check runs only at inflation, so a recycled row keeps the scan row
                // state it was created with; offline, the scan row is hidden and gets no click
                // handler.
                if (ViewModelBase.AppState == ApplicationState.Offline)
                {
                    holder.ScanRow.Visibility = ViewStates.Gone;
                }
                else
                {
                    // This holder tag is temporary: every bind below replaces it with the
                    // position, which ScanRow_OnClick parses.
                    holder.ScanRow.Tag = holder;
                    holder.ScanRow.RowClicked += ScanRow_OnClick;
                    holder.ScanRow.LabelText = LocalizationManager.Translate("BarcodeSearchString");
                    holder.ScanRow.Value = string.Empty;
                    holder.ScanRow.ValueHint = string.Empty;
                    holder.ScanRow.BarcodeVisible = true;
                }

                holder.ChangeSignButton = rowView.FindViewById<Button>(Resource.Id.changeSignButton);
                holder.ChangeSignButton.Tag = holder;
                holder.ChangeSignButton.Click += ChangeSignButton_Click;

                // Checked again on every bind below, so a reused row follows the current count.
                // Remove hides the icon again once fewer than two items are left.
                if (list.Count < 2)
                {
                    holder.DeleteIcon.Visibility = ViewStates.Gone;
                }

                holder.DeleteIcon.Click += DeleteClick;
                rowView.Tag = holder;
            }
            else
            {
                holder = (CommodityAdapterViewHolder)rowView.Tag;
            }

            GoodsItem item = list[position];
            holder.NameTextView.Text = item.LocalName;

            holder.CategorySection.Value = item.Category.Name;
            // An empty or null name is passed on as null rather than as an empty string.
            holder.GoodsSection.Value = !String.IsNullOrEmpty(item.NameWithoutUnit) ? item.NameWithoutUnit : null;
            // double.MinValue marks an amount not yet entered, so it shows as an empty field with
            // the Enter hint; an amount of 2.5 shows as its ToString form in the current culture.
            holder.QuantitySection.Value = item.Amount != double.MinValue ? item.Amount.ToString() : String.Empty;
            holder.QuantitySection.ValueHint = LocalizationManager.Translate("Enter");

            // DeleteClick and ScanRow_OnClick read the position from these tags, so they must be
            // set on every bind, not only at inflation.
            holder.DeleteIcon.Tag = position;
            holder.DeleteIcon.Visibility = list.Count < 2 ? ViewStates.Gone : ViewStates.Visible;
            holder.ScanRow.Tag = position;

            // Category and goods clicks report this field, so it has to follow the row's current
            // position when views are recycled.
            holder.Position = position;
            return rowView;
        }

        private void ScanRow_OnClick(object sender, EventArgs e)
        {
            // The tag holds the position set during binding, and it is parsed back here from its
            // string form.
            ScanClicked?.Invoke(this, int.Parse(((MidaToFieldSelectView)sender).Tag.ToString()));
        }

        private void QuantitySection_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Only the Done IME action raises QuantityDone; other editor actions are ignored here.
            if (e.ActionId == ImeAction.Done)
            {
                QuantityDone?.Invoke(this, (CommodityAdapterViewHolder)((MidaToEditFieldWithChangeSignButton)sender).Tag);
            }
        }

        /// <summary>
        /// Focus is requested first so that the soft keyboard opens for this field.
        /// </summary>
        private void QuantitySection_OnClick(object sender, EventArgs e)
        {
            ((View)sender).RequestFocus();
            ((InputMethodManager)context.GetSystemService(Context.InputMethodService)).ShowSoftInput((View)sender, ShowFlags.Implicit);
        }

        private void QuantitySection_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var edit = ((MidaToEditText)sender);
            if (!edit.IsFocused && edit.IsCursorVisible == false)
            {
                ((InputMethodManager)context.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(edit.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Every value change raises QuantitySelected and then QuantityDone for the same holder, so
        /// a QuantityDone subscriber hears both the Done key and each change.
        /// </summary>
        private void QuantitySection_ValueChanged(object sender, double? value)
        {
            var handler = QuantitySelected;
            handler?.Invoke(this, (CommodityAdapterViewHolder)((MidaToEditFieldWithChangeSignButton)sender).Tag);

            var handlerDone = QuantityDone;
            handlerDone?.Invoke(this, (CommodityAdapterViewHolder)((MidaToEditFieldWithChangeSignButton)sender).Tag);
        }

        private void ChangeSignButton_Click(object sender, EventArgs e)
        {
            var handler = SignChanged;
            handler?.Invoke(this, (CommodityAdapterViewHolder)((Button)sender).Tag);
        }

        /// <summary>
        /// A null list is ignored, and the current list stays bound.
        /// </summary>
        public void Update(ObservableList<GoodsItem> newList)
        {
            if (newList == null)
            {
                return;
            }

            list = newList;

            NotifyDataSetChanged();
        }

        /// <summary>
        /// Drops clicks while an earlier delete is still animating; the position comes from the
        /// icon's tag set in GetView.
        /// </summary>
        protected async void DeleteClick(object sender, EventArgs e)
        {
            if (removing)
            {
                return;
            }

            int position = NumbersManager.Convert<int>((((SvgImageView)sender).Tag).ToString());
            Remove(position);
        }

        protected void CategorySection_Click(object sender, EventArgs e)
        {
            var handler = CategorySelected;
            handler?.Invoke(this, ((CommodityAdapterViewHolder)((MidaToFieldSelectView)sender).Tag).Position);
        }

        protected void GoodsSection_Click(object sender, EventArgs e)
        {
            var handler = GoodsSelected;
            handler?.Invoke(this, ((CommodityAdapterViewHolder)((MidaToFieldSelectView)sender).Tag).Position);
        }

        /// <summary>
        /// The row's visible child is found by subtracting FirstVisiblePosition, so position 7 with
        /// first visible 5 is child 2. A row that is not on screen gives null, and then nothing is
        /// removed. Otherwise the row fades out over 200 ms, its height then shrinks to zero over
        /// 200 ms, and only after that is the item removed.
        /// </summary>
        public async void Remove(int position)
        {
            int selectedPos = currentListView.FirstVisiblePosition;
            var item = currentListView.GetChildAt(position - selectedPos);
            if (item == null)
            {
                return;
            }
            removing = true;
            var animator = ValueAnimator.OfFloat(1f, 0f);
            animator.SetDuration(200);
            animator.Update += (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs) =>
            {
                item.Alpha = (Single)animatorUpdateEventArgs.Animation.AnimatedValue;
            };
            animator.AnimationEnd += (object obj, EventArgs args) =>
            {
                // Height is read after the fade ends, so the collapse starts from the row's
                // laid-out height at that moment.
                var originalHeight = item.Height;
                var collapseAnimator = ValueAnimator.OfInt(originalHeight, 0);
                collapseAnimator.SetDuration(200);
                collapseAnimator.Update += (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs) =>
                {
                    item.LayoutParameters.Height = (int)animatorUpdateEventArgs.Animation.AnimatedValue;
                    item.RequestLayout();
                };
                collapseAnimator.AnimationEnd += (object o, System.EventArgs eventArgs) =>
                {
                    // Guards against the list having shrunk during the animation, for example
                    // through Update; an out-of-range position skips the removal and DeleteItem
                    // but still restores the row.
                    if (list.Count > position)
                    {
                        if (DeleteCallback != null)
                        {
                            DeleteCallback.Invoke(position);
                        }
                        else
                        {
                            list.RemoveAt(position);
                        }

                        OnDeleteItem(position);
                    }
                    // Row views are recycled, so height and alpha must be restored here or a
                    // reused view would stay collapsed and transparent.
                    item.LayoutParameters.Height = originalHeight;
                    item.Alpha = 1f;
                    NotifyDataSetChanged();

                    removing = false;

                    if (list.Count < 2)
                    {
                        // Hides the view at child index 2 of the first child of the first visible
                        // row, so this depends on the commodity_row nesting; changing that layout
                        // changes which view gets hidden.
                        var currentListViewItem = currentListView.GetChildAt(0) as LinearLayout;
                        var deleteImage = currentListViewItem.GetChildAt(0) as LinearLayout;
                        deleteImage.GetChildAt(2).Visibility = ViewStates.Gone;
                    }
                };

                collapseAnimator.Start();
            };
            animator.Start();
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so an item's id changes when an earlier item is removed.
            return position;
        }

        public override int Count
        {
            get { return list.Count; }
        }


        public override bool HasStableIds => true;
    }

    /// <summary>
    /// Derives from Java.Lang.Object so that it can be stored in a View's Tag; one instance exists
    /// per inflated row and is reused across binds.
    /// </summary>
    public class CommodityAdapterViewHolder : Java.Lang.Object
    {
        public MidaToTextView NameTextView;
        public MidaToFieldSelectView CategorySection;
        public MidaToFieldSelectView GoodsSection;
        public MidaToEditFieldWithChangeSignButton QuantitySection;
        public SvgImageView DeleteIcon;
        public Button ChangeSignButton;
        public MidaToFieldSelectView ScanRow;
        public int Position;
    }
}
