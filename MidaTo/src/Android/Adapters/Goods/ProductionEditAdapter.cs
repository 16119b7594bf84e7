/*
 * Backs a ListView of editable goods rows: GetView builds a ProductAdapterViewHolder once per
 * inflated view, wires the row's category, product, amount and delete controls to handlers, and
 * stores the holder in each control's Tag so a shared handler can tell which row fired. Most
 * handlers only raise events (CategorySelected, GoodsSelected, QuantitySelected, QuantityDone)
 * with the row position or holder, leaving the data change to the host. Deletion goes through
 * Remove, which fades and collapses the on-screen row and then removes the item through
 * DeleteCallback or straight from the list, raises DeleteItem and rebinds. The removing flag
 * blocks further delete taps until that sequence ends.
 */
using global::Android.Animation;
using global::Android.Content;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Android.Controls;
using MidaTo.Android.Controls.Filters;
using MidaTo.Shared;
using MidaTo.Shared.Models.Goods;
using System;
using XamSvg;

namespace MidaTo.Android.Adapters.Goods
{
    public class ProductionEditAdapter : BaseAdapter
    {
        private Context context;
        private LayoutInflater inflater;
        /// <summary>
        /// Replaced by Update; Count, GetView and Remove always read whichever list is current.
        /// </summary>
        private ObservableList<GoodsItem> list;
        /// <summary>
        /// Remove uses it to find the on-screen child for a position and to reach into the first
        /// row after a delete.
        /// </summary>
        private ListView currentListView;
        /// <summary>
        /// Set at the start of Remove's fade and cleared after the collapse finishes; DeleteClick
        /// ignores taps while it is true.
        /// </summary>
        private bool removing;

        #region Events

        public event EventHandler<int> CategorySelected;
        public event EventHandler<ProductAdapterViewHolder> SignChanged;
        public event EventHandler<int> GoodsSelected;
        /// <summary>
        /// Raised on every amount value change, immediately followed by QuantityDone with the same
        /// holder.
        /// </summary>
        public event EventHandler<ProductAdapterViewHolder> QuantitySelected;
        public event EventHandler<ProductAdapterViewHolder> QuantityDone;
        public event EventHandler<int> DeleteItem;

        #endregion Events

        /// <summary>
        /// When set, Remove calls this with the position instead of calling list.RemoveAt itself;
        /// it runs before DeleteItem is raised.
        /// </summary>
        public Action<int> DeleteCallback { get; set; }

        public ProductionEditAdapter(LayoutInflater inflater, ObservableList<GoodsItem> list, ListView currentListView, Context context)
        {
            this.inflater = inflater;
            this.list = list;
            this.currentListView = currentListView;
            this.context = context;
        }

        /// <summary>
        /// Handlers and the input filter are attached only when a view is first inflated, so a
        /// recycled view keeps its subscriptions and learns its current row only through
        /// viewHolder.Position and the delete icon's Tag, both set on every bind below.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            ProductAdapterViewHolder viewHolder;
            if (view == null)
            {
                view = inflater.Inflate(Resource.Layout.ProductListViewItem, null);

                viewHolder = new ProductAdapterViewHolder();

                viewHolder.NameTextView = view.FindViewById<MidaToTextView>(Resource.Id.nameTextView);
                // The Tag of each control points back to the holder, which is how the shared
                // handlers recover the row.
                viewHolder.NameTextView.Tag = viewHolder;

                viewHolder.CategorySection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.categorySection);
                viewHolder.CategorySection.Tag = viewHolder;
                viewHolder.CategorySection.RowClicked += CategorySection_Click;

                viewHolder.ProductSection = view.FindViewById<MidaToFieldSelectView>(Resource.Id.goodsSection);
                viewHolder.ProductSection.Tag = viewHolder;
                viewHolder.ProductSection.RowClicked += ProductSection_Click;

                viewHolder.AmountSection = view.FindViewById<MidaToEditFieldWithChangeSignButton>(Resource.Id.amountSection);
                viewHolder.AmountSection.Tag = viewHolder;
                viewHolder.AmountSection.ValueChangedAction += AmountSection_ValueChanged;
                viewHolder.AmountSection.Click += AmountSection_OnClick;
                viewHolder.AmountSection.EditorAction += AmountSection_EditorAction;

                // Added only inside the inflate branch, so a recycled row never stacks a second
                // filter.
                viewHolder.AmountSection.AddInputFilter(
                    new DecimalDigitsInputFilter((6 + 2), 2, false));

                viewHolder.DeleteIcon = view.FindViewById<SvgImageView>(Resource.Id.iconDelete);
                viewHolder.ScanRow = view.FindViewById<MidaToFieldSelectView>(Resource.Id.scanRow_View);
                // The shared row layout has a scan row and an add button that this editor hides.
                viewHolder.ScanRow.Visibility = ViewStates.Gone;
                view.FindViewById<Button>(Resource.Id.btAdd).Visibility = ViewStates.Gone;

                // The delete icon is hidden when the view is first inflated with fewer than
                // two items. Its visibility is set again below each time the row is bound.
                if (list.Count < 2)
                    viewHolder.DeleteIcon.Visibility = ViewStates.Gone;

                viewHolder.DeleteIcon.Click += DeleteClick;

                // Stored so the recycling branch below can fetch the holder without new lookups.
                view.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ProductAdapterViewHolder) view.Tag;
            }

            // Indexes the current list, so position must be below Count.
            var goodsItem = list[position];

            viewHolder.NameTextView.Text = goodsItem.LocalName;
            viewHolder.CategorySection.Value = goodsItem.Category.Name;
            // A null or empty name is passed to the field as null.
            viewHolder.ProductSection.Value = !string.IsNullOrEmpty(goodsItem.NameWithoutUnit) ? goodsItem.NameWithoutUnit : null;
            // double.MinValue marks an amount not entered yet and shows an empty field; any other
            // value, for example 2.5, is shown through ToString in the current culture.
            viewHolder.AmountSection.Value = goodsItem.Amount != double.MinValue ? goodsItem.Amount.ToString() : string.Empty;
            viewHolder.AmountSection.ValueHint = LocalizationManager.Translate(StringResources.Enter);

            // DeleteClick reads this Tag back as a string and parses it, so it must be refreshed
            // on each bind as rows are recycled.
            viewHolder.DeleteIcon.Tag = position;
            viewHolder.Position = position;
            // With fewer than two items the icon is hidden, so the only remaining row can't be
            // deleted from its icon.
            viewHolder.DeleteIcon.Visibility = list.Count < 2 ? ViewStates.Gone : ViewStates.Visible;

            return view;
        }

        /// <summary>
        /// Only the keyboard Done action raises QuantityDone; other editor actions fall through.
        /// </summary>
        private void AmountSection_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Done)
            {
                var viewHolder = (ProductAdapterViewHolder) ((View) sender).Tag;
                QuantityDone?.Invoke(this, viewHolder);
            }
        }

        /// <summary>
        /// Focus is requested before showing the keyboard so the soft input targets this field.
        /// </summary>
        private void AmountSection_OnClick(object sender, EventArgs e)
        {
            ((View) sender).RequestFocus();

            var imm = (InputMethodManager) context.GetSystemService("input_method");
            imm.ShowSoftInput((View) sender, ShowFlags.Implicit);
        }

        /// <summary>
        /// The keyboard is hidden only when the field has neither focus nor a visible cursor.
        /// </summary>
        private void QuantitySection_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            var editText = (MidaToEditText) sender;
            if (editText.IsFocused || editText.IsCursorVisible)
                return;

            var imm = (InputMethodManager) context.GetSystemService("input_method");
            imm.HideSoftInputFromWindow(editText.WindowToken, 0);
        }

        private async void AmountSection_ValueChanged(object sender, double? value)
        {
            var viewHolder = (ProductAdapterViewHolder) ((View) sender).Tag;
            QuantitySelected?.Invoke(this, viewHolder);
            QuantityDone?.Invoke(this, viewHolder);
        }

        private void ChangeSignButton_Click(object sender, System.EventArgs e)
        {
            var viewHolder = (ProductAdapterViewHolder) ((View) sender).Tag;
            SignChanged?.Invoke(this, viewHolder);
        }

        /// <summary>
        /// A null list is ignored and the current one kept; otherwise every visible row is rebound.
        /// </summary>
        public void Update(ObservableList<GoodsItem> newList)
        {
            if (newList == null)
                return;

            list = newList;
            NotifyDataSetChanged();
        }

        /// <summary>
        /// The Tag holds the row position set in GetView.
        /// </summary>
        protected async void DeleteClick(object sender, System.EventArgs e)
        {
            if (removing)
                return;

            Remove(NumbersManager.Convert<int>(((SvgImageView) sender).Tag.ToString()));
        }

        protected void CategorySection_Click(object sender, System.EventArgs e)
        {
            CategorySelected?.Invoke(this, ((ProductAdapterViewHolder) ((View) sender).Tag).Position);
        }

        protected void ProductSection_Click(object sender, System.EventArgs e)
        {
            GoodsSelected?.Invoke(this, ((ProductAdapterViewHolder) ((View) sender).Tag).Position);
        }

        /// <summary>
        /// The child index is position minus FirstVisiblePosition, e.g. position 7 with first
        /// visible 5 gives child 2; a row that is not on screen yields null and nothing is removed.
        /// </summary>
        public async void Remove(int position)
        {
            var firstVisiblePosition = currentListView.FirstVisiblePosition;
            View item = currentListView.GetChildAt(position - firstVisiblePosition);

            if (item == null)
                return;

            removing = true;

            // Stage one fades alpha from 1 to 0 over 200 ms; the collapse only starts when it
            // ends.
            var animator = ValueAnimator.OfFloat(1, 0);
            animator.SetDuration(200);
            animator.Update += (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs) =>
            {
                item.Alpha = (float) animatorUpdateEventArgs.Animation.AnimatedValue;
            };
            animator.AnimationEnd += (object obj, EventArgs args) =>
            {
                // Height is read after the fade, so the collapse starts from the row's current
                // laid-out height.
                var originalHeight = item.Height;

                var collapseAnimator = ValueAnimator.OfInt(originalHeight, 0);
                collapseAnimator.SetDuration(200);
                collapseAnimator.Update += (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs) =>
                {
                    item.LayoutParameters.Height = (int) animatorUpdateEventArgs.Animation.AnimatedValue;
                    item.RequestLayout();
                };
                collapseAnimator.AnimationEnd += (object o, EventArgs eventArgs) =>
                {
                    // Skips the removal if the list no longer has this position by the end of the
                    // roughly 400 ms of animation.
                    if (list.Count > position)
                    {
                        if (DeleteCallback != null)
                        {
                            DeleteCallback(position);
                        }
                        else
                        {
                            list.RemoveAt(position);
                        }
                        OnDeleteItem(position);
                    }

                    // Height and alpha are restored because the same view is reused for other rows
                    // after rebinding.
                    item.LayoutParameters.Height = originalHeight;
                    item.Alpha = 1;

                    NotifyDataSetChanged();

                    removing = false;

                    // With one item left, the third child of the first child of the first visible
                    // row is hidden.
                    if (list.Count < 2)
                        ((LinearLayout) ((LinearLayout) currentListView.GetChildAt(0)).GetChildAt(0))
                            .GetChildAt(2).Visibility = ViewStates.Gone;
                };
                collapseAnimator.Start();
            };
            animator.Start();
        }

        /// <summary>
        /// Returns no Java item; callers read from the list by position.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count => list.Count;

        protected void OnDeleteItem(int position)
        {
            DeleteItem?.Invoke(this, position);
        }

        public override bool HasStableIds => true;
    }

    /// <summary>
    /// One instance per inflated row, held in the row's Tag and its controls' Tags; Position is
    /// rewritten on each bind.
    /// </summary>
    public class ProductAdapterViewHolder : Java.Lang.Object
    {
        public MidaToTextView NameTextView = null;
        public MidaToFieldSelectView CategorySection = null;
        public MidaToFieldSelectView ProductSection = null;
        public MidaToEditFieldWithChangeSignButton AmountSection = null;
        public SvgImageView DeleteIcon = null;
        public MidaToFieldSelectView ScanRow = null;
        public int Position = 0;
    }
}
