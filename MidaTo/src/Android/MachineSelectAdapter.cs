/*
 * Lists machines as selectable rows, each with a favorite star. Row clicks become ItemClicked with
 * the position, and star clicks become ItemFeatured with the machine id and the requested favorite
 * value. Items arrive as INamed, but each row casts its item to Machine. Selection is tracked by
 * machine id: the SelectedId setter also records that machine's list index. GetView marks a row
 * selected when its id matches or the machine flags itself as selected, and keeps that row as
 * SelectedView.
 */
using global::Android.Content;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using XamSvg;

namespace MidaTo.Android
{
    public class MachineSelectAdapter : MonoAdapter<INamed>, ISelectableViewAdapter
    {
        /// <summary>
        /// Delegates assigned by the owner; while they are null, clicks are simply dropped.
        /// </summary>
        public Action<int> ItemClicked;

        public Action<int, bool> ItemFeatured;

        /// <summary>
        /// Compared against each machine's Id in GetView; setting it through SelectedId also
        /// updates the list index.
        /// </summary>
        private int selectedId;

        public MidaToUniversalSelectItem SelectedView { get; set; }

        /// <summary>
        /// If no item has the given id, SelectedListIndex keeps its previous value instead of
        /// resetting to -1.
        /// </summary>
        public int SelectedId
        {
            get => selectedId;
            set
            {
                selectedId = value;
                var namedObjectItem = objects.FirstOrDefault(named => named.Id == selectedId);
                if (namedObjectItem != null)
                {
                    _selectedListIndex = objects.IndexOf(namedObjectItem);
                }
            }
        }

        /// <summary>
        /// Stays -1 until an id found in the list is set, or until a caller assigns it directly.
        /// </summary>
        private int _selectedListIndex = -1;
        public int SelectedListIndex
        {
            get => _selectedListIndex;
            set => _selectedListIndex = value;
        }

        private bool selectionEnabled = true;

        public bool SelectionEnabled
        {
            get => selectionEnabled;
            set => selectionEnabled = value;
        }

        public MachineSelectAdapter(Context context, IList<INamed> source)
            : base(context, source)
        {

        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent)
        {
            // A convertView of any other type is not reused; a new MidaToUniversalSelectItem is
            // built to wrap the inflated row.
            MidaToUniversalSelectItem view = convertView as MidaToUniversalSelectItem;
            MachineSelectAdapterItemHolder holder = null;
            // Precondition: every item must be a Machine, because the binding below reads Machine
            // members without a null check.
            Machine machine = objects[position] as Machine;
            if (view == null)
            {
                view = new MidaToUniversalSelectItem(context, this);
                var contentView = inflater.Inflate(Resource.Layout.machine_checkbox_row, null);
                view.AddView(contentView);

                // AbsListView.LayoutParams are used because the view becomes a direct ListView
                // child, full width and as tall as its content.
                view.LayoutParameters = new global::Android.Widget.AbsListView.LayoutParams(global::Android.Views.ViewGroup.LayoutParams.MatchParent, global::Android.Views.ViewGroup.LayoutParams.WrapContent);

                holder = new MachineSelectAdapterItemHolder();
                holder.machineNameTextView = view.FindViewById<MidaToArticleTextView>(Resource.Id.machineName);
                holder.machineNumberTextView = view.FindViewById<MidaToArticleTextView>(Resource.Id.machineNumber);
                holder.ContentLinearLayout = view.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.mainView);
                holder.TriangleImageView = view.FindViewById<SvgImageView>(Resource.Id.triangleRowImage);
                holder.StarImageViewChecked = view.FindViewById<SvgImageView>(Resource.Id.starActive);
                holder.StarImageViewUnchecked = view.FindViewById<SvgImageView>(Resource.Id.starInactive);

                var rowLayout = view.FindViewById<global::Android.Widget.LinearLayout>(Resource.Id.mainView);
                // Removing before adding keeps exactly one subscription on this layout.
                rowLayout.Click -= ItemOnClick;
                rowLayout.Click += ItemOnClick;
                rowLayout.Tag = holder;

                var starLayout = view.FindViewById<MidaToFavoriteLayout>(Resource.Id.favoriteLayout);
                // Decided at creation only: offline rows get no star handler and set
                // DispatchTEvent instead, and a recycled row keeps whichever setup it was built
                // with.
                if (!ViewModelBase.IsOffline)
                {
                    starLayout.Click -= StarLayoutOnClick;
                    starLayout.Click += StarLayoutOnClick;
                    starLayout.Tag = holder;
                }
                else
                {
                    starLayout.DispatchTEvent = true;
                }

                view.Tag = holder;
            }
            else
            {
                holder = (MachineSelectAdapterItemHolder)view.Tag;
            }

            // Either condition selects the row. SelectedView ends up as the last row bound as
            // selected, and because views are recycled it names a view object, not a position.
            if (machine.Id == selectedId || machine.LogicAttributeIsSelected)
            {
                view.ChangeState(UniversalSelectItemState.Selected);
                SelectedView = view;
            }
            else
            {
                view.ChangeState(UniversalSelectItemState.Normal);
            }

            holder.machineNameTextView.Text = machine.Name;
            holder.machineNumberTextView.Text = $"{LocalizationManager.Translate("MachineNumberShort")} {machine.InternalNumber}";

            holder.TriangleImageView.Visibility = machine.IsUnusable ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;

            // Machines with Id -1 or int.MinValue show neither star, so they cannot be favorited
            // from the row.
            if (machine.Id == -1 || machine.Id == int.MinValue)
            {
                holder.StarImageViewChecked.Visibility = global::Android.Views.ViewStates.Gone;
                holder.StarImageViewUnchecked.Visibility = global::Android.Views.ViewStates.Gone;
            }
            else
            {
                holder.StarImageViewChecked.Visibility = machine.IsFavorite ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
                holder.StarImageViewUnchecked.Visibility = machine.IsFavorite ? global::Android.Views.ViewStates.Gone : global::Android.Views.ViewStates.Visible;
            }

            // Both click handlers read the holder's position, so it must be refreshed on every
            // bind.
            holder.position = position;
            view.Position = position;
            return view;
        }

        private void ItemOnClick(object sender, EventArgs eventArgs)
        {
            if (sender is global::Android.Widget.LinearLayout linearLayout)
            {
                if (linearLayout.Tag is MachineSelectAdapterItemHolder itemHolder)
                {
                    // Reports the position of the row's latest bind, not the position the row was
                    // created for.
                    ItemClicked?.Invoke(itemHolder.position);
                }
            }
        }

        private void StarLayoutOnClick(object sender, EventArgs eventArgs)
        {
            if (sender is global::Android.Widget.FrameLayout starLayout)
            {
                if (starLayout.Tag is MachineSelectAdapterItemHolder itemHolder)
                {
                    var machine = objects[itemHolder.position] as Machine;
                    if (machine != null)
                    {
                        // Asks for the opposite of the current favorite state, so IsFavorite false
                        // sends (Id, true). IsFavorite is not changed here, so the star switches
                        // only after the owner updates the machine and the row is bound again.
                        ItemFeatured?.Invoke(machine.Id, !machine.IsFavorite);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Stored in both the row view's Tag and the layouts' Tags, so the click handlers reach the
    /// same holder from whichever view was clicked.
    /// </summary>
    public class MachineSelectAdapterItemHolder : Java.Lang.Object
    {
        public int position;
        public global::Android.Widget.LinearLayout ContentLinearLayout;
        public SvgImageView TriangleImageView;
        public MidaToArticleTextView machineNameTextView;
        public MidaToArticleTextView machineNumberTextView;
        public global::Android.Widget.FrameLayout StarLayout;
        public SvgImageView StarImageViewChecked;
        public SvgImageView StarImageViewUnchecked;
    }
}
