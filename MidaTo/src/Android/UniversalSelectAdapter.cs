/*
 * Fills a ListView with INamed items, one MidaToUniversalSelectItem row each, and tracks one
 * selected item. The selection is resolved from an integer Id or, in AltId mode, from an
 * AlternativeId string, and it is looked up again when UpdateAll swaps in a new collection.
 * GetView builds each row once, caching its child views in a UniversalSelectAdapterItemHolder kept
 * in the row's Tag, then rebinds the text, number line, selection state and star icons on every
 * call. For projects and sub-projects, a star can be tapped while online; Star_Click reads the
 * holder back from the star's Tag and raises ItemFeatured asking for the opposite favourite state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters.UniversalSelectPageAdapters;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Areas;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Goods;
using MidaTo.Shared.Models.Projects;
using MidaTo.Shared.Models.Allowances;
using MidaTo.Shared.ViewModels;
using XamSvg;

namespace MidaTo.Android
{
    /// <summary>
    /// Holds the cached child views and the bound item's data for one row. Because it is a Java
    /// object, it can be stored in a view Tag, and it is stored on both the row and its star
    /// layout.
    /// </summary>
    public class UniversalSelectAdapterItemHolder : Java.Lang.Object
    {
        /// <summary>
        /// Updated on every bind, so Star_Click reads the item the row currently shows rather than
        /// the one it was created for.
        /// </summary>
        public int position;
        public MidaToTextView title;
        public MidaToTextView additionalLine;
        public MidaToFavoriteLayout star;
        public SvgImageView starView;
        public Shared.Models.Pulse.CollectionType ItemType;
        public int Id;

        public SvgImageView starImageViewChecked;
        public SvgImageView starImageViewUnchecked;
    }

    //
    // ListView source adapter
    //
    public class UniversalSelectAdapter : BaseAdapter<INamed>, ISelectableViewAdapter, IUpdateAll
    {
        /// <summary>
        /// Receives the item Id, the requested favourite state (the inverse of the current one) and
        /// the item's collection type; the adapter never changes IsFavorite itself.
        /// </summary>
        public Action<int, bool, Shared.Models.Pulse.CollectionType> ItemFeatured;


        PreselectType preselType = PreselectType.IntId;

        string _alternativeId;
        INamed selectedItem;
        /// <summary>
        /// -1 means nothing is selected. Setters that find no match leave this value as it was.
        /// </summary>
        int _selectedListIndex = -1;

        LayoutInflater inflater;
        Context context;
        int selectedId;
        IList<INamed> objects;

        bool allowShowingStar = true;

        public PreselectType PreselectType {
            get { return preselType; }
            set { preselType = value; }
        }

        public MidaToUniversalSelectItem SelectedView { get; set; }

        /// <summary>
        /// The item is looked up only in AltId mode. In IntId mode the string is just stored, and
        /// UpdateAll still uses it as a fallback.
        /// </summary>
        public string AlternativeId
        {
            get => _alternativeId;
            set {
                _alternativeId = value;
                if (preselType == PreselectType.AltId)
                {
                    // With no match, selectedItem becomes null so no row draws as selected, but
                    // _selectedListIndex keeps its previous value.
                    selectedItem = objects.FirstOrDefault(named => named.AlternativeId == _alternativeId);
                    if (selectedItem != null)
                    {
                        _selectedListIndex = objects.IndexOf(selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Searches by Id in either preselect mode, so setting it in AltId mode replaces a
        /// selection made through AlternativeId.
        /// </summary>
        public int SelectedId {
            get { return selectedId; }
            set {
                selectedId = value;

                selectedItem = objects.FirstOrDefault(named => named.Id == selectedId);
                if (selectedItem != null)
                {
                    _selectedListIndex = objects.IndexOf(selectedItem);
                }
            }
        }

        public int SelectedListIndex
        {
            get { return _selectedListIndex; }
            set { _selectedListIndex = value; }
        }

        public bool AllowShowingStar
        {
            get { return allowShowingStar; }
            set { allowShowingStar = value; }
        }

        bool selectionEnabled = true;
        public bool SelectionEnabled
        {
            get { return selectionEnabled; }
            set { selectionEnabled = value; }
        }

        /// <summary>
        /// Only the list reference is kept, and UpdateAll replaces it. The layout must contain the
        /// text, second-line and star views, since GetView dereferences them without null checks.
        /// </summary>
        public UniversalSelectAdapter(Context context, IList<INamed> source, int layoutResource = Resource.Layout.listview_autopayments_item)
        {
            inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            this.context = context;
            objects = source;
            this.layoutResource = layoutResource;
        }

        int layoutResource;

        public static int ITEM_HEIGHT = 55;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            MidaToUniversalSelectItem item = convertView as MidaToUniversalSelectItem;

            UniversalSelectAdapterItemHolder holder = null;

            // This fresh holder is used only when a row is created; for a recycled row it is
            // replaced by the holder in the row's Tag.
            holder = new UniversalSelectAdapterItemHolder();

            INamed named = objects[position];

            var online = !ViewModelBase.IsOffline;
            // Shadows the field. A star appears only for a Project or SubProject when
            // AllowShowingStar is set and the item has either a positive Id or a non-empty
            // AlternativeId.
            var allowShowingStar = (named is Project || named is SubProject) && AllowShowingStar && (named.Id > 0 || !String.IsNullOrEmpty(named.AlternativeId));

            // The inflation, line limits, star setup and click wiring below run only when a row is
            // created; a recycled convertView skips straight to the binding after this branch.
            if (item == null)
            {
                item = new MidaToUniversalSelectItem(context, this);
                View theView = inflater.Inflate(layoutResource, null);

                MidaToTextView theString = theView.FindViewById<MidaToTextView>(Resource.Id.theView_text);
                MidaToFavoriteLayout star = theView.FindViewById<MidaToFavoriteLayout>(Resource.Id.theView_starLayout);
                SvgImageView starImageViewChecked = theView.FindViewById<SvgImageView>(Resource.Id.theView_star_checked);
                SvgImageView starImageViewUnchecked = theView.FindViewById<SvgImageView>(Resource.Id.theView_star_unchecked);
                var additionalLine = theView.FindViewById<MidaToTextView>(Resource.Id.theView_text_line2);

                holder.star = star;
                holder.starImageViewChecked = starImageViewChecked;
                holder.starImageViewUnchecked = starImageViewUnchecked;
                holder.additionalLine = additionalLine;

                if (star != null)
                {
                    star.Visibility = allowShowingStar ? ViewStates.Visible : ViewStates.Gone;
                    if (allowShowingStar)
                    {
                        star.Enabled = online;
                    }
                }
                if (named is ProjectBase)
                {
                    holder.additionalLine.Visibility = !String.IsNullOrEmpty(((ProjectBase)named).Number) ? ViewStates.Visible : ViewStates.Gone;
                }
                else
                {
                    holder.additionalLine.Visibility = ViewStates.Gone;
                }

                item.AddView(theView);
                // Only the listed types may wrap; every other type is forced to a single line.
                theString.SetSingleLine(!(named is ProjectBase || named is SubProject || named is Area || named is GoodsItem || named is Allowance || named is FormCategory || named is APIEndPoint));
                if (!(named is FormCategory))
                {
                    // FormCategory keeps the layout's own line limit. Goods items have no line limit, and the
                    // other wrapping types get at most 2 lines.
                    theString.SetMaxLines((named is ProjectBase || named is SubProject || named is Area || named is Allowance || named is APIEndPoint) ? 2 : ((named is GoodsItem) ? int.MaxValue : 1));
                }
                item.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

                holder.star.Clickable = true;

                // Removing before adding keeps a single Star_Click per star. The holder placed in
                // the star's Tag is how Star_Click finds the row.
                if (online)
                {
                    holder.star.Click -= Star_Click;
                    holder.star.Click += Star_Click;
                    star.Tag = holder;
                }
                else
                {
                    // Offline, the star gets DispatchTEvent false, is disabled, and has no
                    // Star_Click attached.
                    holder.star.DispatchTEvent = false;
                    holder.star.Enabled = false;
                }

                holder.title = theString;
                holder.star = star;
                item.Tag = holder;
            }
            else
            {
                holder = (UniversalSelectAdapterItemHolder)item.Tag;
            }

            item.Position = position;
            // Selection is matched by reference to selectedItem, which the setters and UpdateAll
            // take from the current list. SelectedView then points at the row drawn for that item.
            if (named == selectedItem)
            {
                item.ChangeState(UniversalSelectItemState.Selected);
                SelectedView = item;
            }
            else
            {
                item.ChangeState(UniversalSelectItemState.Normal);
            }

            holder.Id = named.Id;
            // Any item that is not a Project is tagged SubProjects, including other types whose
            // star stays hidden.
            holder.ItemType = named is Project ? Shared.Models.Pulse.CollectionType.Projects : Shared.Models.Pulse.CollectionType.SubProjects;
            holder.title.Text = named.Name;

            holder.position = position;
            ProjectBase project = named as ProjectBase;


            // The number line is rebound on every call because a recycled row may have shown
            // another project's number.
            if (project != null)
            {
                if (!String.IsNullOrEmpty(project.Number))
                {
                    holder.additionalLine.Text = project.Number;
                }
                holder.additionalLine.Visibility = String.IsNullOrEmpty(project.Number) ? ViewStates.Gone : ViewStates.Visible;
            }

            if (holder.star != null)
            {
                holder.star.Visibility = allowShowingStar ? ViewStates.Visible : ViewStates.Gone;
            }

            bool favorite = false;
            if (named is Project)
            {
                favorite = ((Project)named).IsFavorite;
            }
            else if (named is SubProject)
            {
                favorite = ((SubProject)named).IsFavorite;
            }
            // Exactly one of the two star images is visible: the checked one for a favourite, the
            // unchecked one otherwise. Non-project items count as not favourite.
            holder.starImageViewChecked.Visibility = favorite ? ViewStates.Visible : ViewStates.Gone;
            holder.starImageViewUnchecked.Visibility = favorite ? ViewStates.Gone : ViewStates.Visible;

            return item;
        }

        void Star_Click(object sender, EventArgs e)
        {
            FrameLayout layout = sender as FrameLayout;

            if (layout != null)
            {
                UniversalSelectAdapterItemHolder adapterItemHolder = layout.Tag as UniversalSelectAdapterItemHolder;

                if (adapterItemHolder != null)
                {
                    // Indexes the current list with the position stored at the row's last bind.
                    INamed named = objects[adapterItemHolder.position];
                    bool favorite = false;
                    var projectType = adapterItemHolder.ItemType;
                    if (named != null)
                    {
                        if (named is Project)
                        {
                            favorite = ((Project)named).IsFavorite;
                        }
                        else if (named is SubProject)
                        {
                            favorite = ((SubProject)named).IsFavorite;
                        }

                        // Passes !favorite as the requested new state. The row's icons change only
                        // when GetView binds the row again.
                        ItemFeatured?.Invoke(named.Id, !favorite, projectType);
                    }
                }
            }
        }

        #region implement abstract methods of BaseAdapter

        public override INamed this[int index]
        {
            get
            {
                return objects[index];
            }
        }

        public INamed GetItem(int position)
        {
            return objects[position];
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the item id, so ids are not tied to items across UpdateAll.
            return position;
        }

        public override int Count
        {

            get
            {
                return objects.Count;
            }
        }

        public virtual void UpdateAll(IList<INamed> collection)
        {
            // The selection is restored in the new collection by Id first, then by AlternativeId
            // (in AltId mode with an AlternativeId set, only by AlternativeId).
            // When neither matches, the old index is kept.
            selectedItem = (preselType == PreselectType.AltId && !String.IsNullOrEmpty(_alternativeId)) ? null : collection.FirstOrDefault(named => named.Id == selectedId);
            if (selectedItem == null)
            {
                if (!String.IsNullOrEmpty(_alternativeId))
                {
                    selectedItem = collection.FirstOrDefault(named => named.AlternativeId == _alternativeId);
                }
            }

            if (selectedItem != null)
            {
                _selectedListIndex = collection.IndexOf(selectedItem);
            }

            // The list is swapped only after the search, so _selectedListIndex already indexes the
            // new collection. NotifyDataSetChanged then makes the list rebind its rows.
            objects = collection;
            NotifyDataSetChanged();
        }

        #endregion
    }
}
