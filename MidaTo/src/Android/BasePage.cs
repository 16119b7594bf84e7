/*
 * Base fragment for app pages that remembers the scroll position of every ListView and
 * RecyclerView on a page and puts it back when the page is shown again. OnPause captures the
 * positions into a static dictionary keyed by the page's runtime type. They are also copied into
 * the instance-state bundle on save. OnViewCreated and OnStart reapply them by matching each saved
 * record to a view by its id. Subclasses wire their handlers through AssignEvents and
 * UnassignEvents, which the resume and pause callbacks call. ListScrollPositionData is the
 * parcelable record, and GenericParcelableCreator lets Android rebuild it from a parcel.
 */
using global::Android.Graphics;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Views.Animations;
using global::Android.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using MidaTo.Android.Managers;
using MidaTo.Android.Widgets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using ViewList = global::Android.Views.View;

namespace MidaTo.Android
{
    public abstract class BasePage : Fragment, IBackward, IScrollPositionsSavable
    {
        private const string LIST_POSITIONS_KEY = "ListsPositions";

        // keeps scroll state of all pages if they still exist in backstack
        private static readonly Dictionary<Type, List<IParcelable>> positionsParcelDict = new Dictionary<Type, List<IParcelable>>();

        // keeps scroll state of single page
        private List<IParcelable> positionsParcel;
        /// <summary>
        /// When false, OnPause stores nothing and OnStart skips restoring.
        /// ResetSavedListsScrollPositions is what sets it.
        /// </summary>
        protected bool AllowSaveScrollPositions = true;
        public static Color disabledTextFieldsColor = new Color(102, 102, 102);
        public static Color headerColor = new Color(54, 54, 54);

        /// <summary>
        /// When true, OnStart and the backstack branch of OnViewCreated skip restoring. A restore
        /// from a saved-instance bundle ignores this flag.
        /// </summary>
        protected bool BlockScrollToSavedPosition;
        public Object Parameter; // data parameter for restore after return from backstack

        protected bool isDestroyed = false;

        protected abstract void AssignEvents();
        protected abstract void UnassignEvents();

        /// <summary>
        /// Reads as true only while MainPage.View exists and is disabled. Setting it toggles that
        /// view's Enabled flag and does nothing while the view is null. OnResume clears it.
        /// </summary>
        public bool IsInProgress
        {
            get => MainPage.View != null && !MainPage.View.Enabled;
            set
            {
                if (MainPage.View != null) MainPage.View.Enabled = !value;
            }
        }
        public static void ResetAllSavedScrollPositions()
        {
            positionsParcelDict.Clear();
        }

        /// <summary>
        /// The key is a page class, so this drops the saved positions shared by every instance of
        /// that class, not just this one.
        /// </summary>
        public void RemoveFromSavedScrollPositions(Type type)
        {
            positionsParcelDict.Remove(type);
        }

        /// <summary>
        /// Leaving the page drops its saved positions and turns saving off, so the OnPause that
        /// follows does not store them again. The default result is true.
        /// </summary>
        public virtual Task<bool> Backward(bool showCancelDialog = true)
        {
            ResetSavedListsScrollPositions();
            return Task.FromResult(true);
        }

        /// <summary>
        /// Loads nextAnim when the base returns no animation. While an animation runs, the view is
        /// drawn on a hardware layer. When it ends, the layer is dropped, ProgressManager.End runs
        /// and NavigationAnimationEnd is called. Without an animation, NavigationAnimationEnd runs
        /// at once and ProgressManager.End is not called.
        /// </summary>
        public override Animation OnCreateAnimation(int transit, bool enter, int nextAnim)
        {
            var animation = base.OnCreateAnimation(transit, enter, nextAnim);
            if (animation == null && nextAnim != 0)
            {
                animation = AnimationUtils.LoadAnimation(Activity, nextAnim);
            }

            var currentView = View;
            if (animation != null)
            {
                currentView.SetLayerType(LayerType.Hardware, null);
                animation.AnimationEnd += (sender, e) =>
                    {
                        currentView.SetLayerType(LayerType.None, null);
                        ProgressManager.End();
                        NavigationAnimationEnd(enter);
                    };
            }
            else
            {
                NavigationAnimationEnd(enter);
            }

            return animation;
        }

        public virtual void NavigationAnimationEnd(bool enter)
        {
        }

        public override void OnStart()
        {
            base.OnStart();

            // Reloads the entry for this page type, because another instance of the same class may
            // have replaced it while this one was stopped.
            positionsParcelDict.TryGetValue(GetType(), out positionsParcel);

            if (positionsParcel != null && AllowSaveScrollPositions && !BlockScrollToSavedPosition)
            {
                RestoreScrollsPositions(positionsParcel);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Unassigning first keeps handlers from being attached twice if a subclass left them
            // attached.
            UnassignEvents();
            AssignEvents();
            IsInProgress = false;
        }

        public override void OnPause()
        {
            if (AllowSaveScrollPositions)
            {
                // Saving runs before base.OnPause, while View is still there for the list search.
                SaveScrollsPositions();
            }

            base.OnPause();

            UnassignEvents();
        }

        public override void OnDestroy()
        {
            isDestroyed = true;
            base.OnDestroy();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            // Writes only a list captured in an earlier OnPause or taken from the dictionary.
            // Otherwise nothing is added to the bundle.
            if (positionsParcel != null)
            {
                outState.PutParcelableArrayList(LIST_POSITIONS_KEY, positionsParcel);
            }

            base.OnSaveInstanceState(outState);
        }

        public override void OnViewCreated(ViewList view, Bundle savedInstanceState)
        {
            positionsParcelDict.TryGetValue(GetType(), out positionsParcel);

            // A bundle means the fragment was recreated, so its own saved state wins over the
            // shared dictionary and BlockScrollToSavedPosition is not checked.
            if (savedInstanceState != null)
            {
                // restore scroll state from bundle
                var scrollStateData = savedInstanceState.GetParcelableArrayList(LIST_POSITIONS_KEY);
                if (scrollStateData != null)
                {
                    RestoreScrollsPositions(scrollStateData);
                }
            }
            else if (positionsParcel != null && positionsParcel.Count > 0 && !BlockScrollToSavedPosition)
            {
                // restore scroll state "manually" if page returned from backstack
                RestoreScrollsPositions(positionsParcel);
            }

            base.OnViewCreated(view, savedInstanceState);
        }

        protected void ChangeState(bool isAvailable, ViewList section)
        {
            section.Visibility = isAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Removes this page type's entry. With the default argument it also disables saving, so
        /// later pauses store nothing until AllowSaveScrollPositions is set again.
        /// </summary>
        public void ResetSavedListsScrollPositions(bool allowSave = false)
        {
            var type = GetType();
            positionsParcelDict.Remove(type);
            AllowSaveScrollPositions = allowSave;
        }

        private void SaveScrollsPositions()
        {
            // A page with no lists leaves both positionsParcel and the dictionary entry as they
            // were.
            var listViewsAndRecyclers = UIHelper.GetAllListViewsAndRecyclerViews(View);
            if (listViewsAndRecyclers.Count > 0)
            {
                positionsParcel = new List<IParcelable>();
                foreach (var listViewAndRecycler in listViewsAndRecyclers)
                {
                    if (listViewAndRecycler is ListView listView)
                    {
                        positionsParcel.Add(GetListScrollPosition(listView));
                    }
                    else if (listViewAndRecycler is RecyclerView recycler)
                    {
                        positionsParcel.Add(GetRecyclerScrollPosition(recycler));
                    }
                }

                // Remove then Add replaces the entry, since Add alone throws on an existing key.
                positionsParcelDict.Remove(GetType());
                positionsParcelDict.Add(GetType(), positionsParcel);
            }
        }

        /// <summary>
        /// Records are matched to views by id, so their order does not matter. Ids not found in the
        /// current layout are skipped, and any found view that is not a ListView is cast to
        /// RecyclerView.
        /// </summary>
        private void RestoreScrollsPositions(IList scrollStates)
        {
            foreach (var obj in scrollStates)
            {
                var data = obj as ListScrollPositionData;
                var viewById = View.FindViewById(data.Id);
                if (viewById != null)
                {
                    if (viewById is ListView listView)
                    {
                        SetListViewScrollPosition(listView, data);
                    }
                    else
                    {
                        var recycler = (RecyclerView)viewById;
                        SetRecyclerScrollPosition(recycler, data);
                    }
                }
            }
        }

        private void SetRecyclerScrollPosition(RecyclerView recycler, ListScrollPositionData data)
        {
            var containsShowMoreButton = recycler.GetTag(Resource.Id.show_more_data_button_id);

            // Returns if the adapter is missing or empty, if the show-more tag is set, or if the
            // count equals neither TotalItems nor TotalItems + 1. With TotalItems 20, a count of
            // 20 or 21 scrolls and a count of 22 returns.
            if (recycler.GetAdapter() == null ||
                recycler.GetAdapter().ItemCount == 0 ||
                (recycler.GetAdapter().ItemCount != data.TotalItems &&
                recycler.GetAdapter().ItemCount != data.TotalItems + 1 ||
                containsShowMoreButton != null)) return;


            var layoutManager = recycler.GetLayoutManager();
            // Only a LinearLayoutManager offers ScrollToPositionWithOffset. Other managers are
            // left as they are.
            if (!(layoutManager is LinearLayoutManager linearLayoutManager)) return;

            linearLayoutManager.ScrollToPositionWithOffset(data.ItemIndex, data.Position);
        }

        private void SetListViewScrollPosition(ListView list, ListScrollPositionData data)
        {
            // A ListView is restored only when its item count matches the saved count exactly.
            if (list.Adapter == null || list.Adapter.Count == 0 || list.Adapter.Count != data.TotalItems) return;
            list.SetSelectionFromTop(data.ItemIndex, data.Position);
        }

        private ListScrollPositionData GetListScrollPosition(ListView list)
        {
            // Position holds the first visible child's pixel top relative to the list, e.g. -35
            // when that row is scrolled 35 pixels out of view. SetSelectionFromTop replays it.
            var firstVisiblePosition = list.FirstVisiblePosition;
            var v = list.GetChildAt(0);
            var y = v == null ? 0 : v.Top;
            var itemsCount = list.Adapter == null ? 0 : list.Adapter.Count;
            return new ListScrollPositionData(list.Id, y, firstVisiblePosition, itemsCount);
        }

        private ListScrollPositionData GetRecyclerScrollPosition(RecyclerView recycler)
        {
            var layoutManager = recycler.GetLayoutManager();

            // Any other layout manager yields a record of zeros that still carries the view id.
            if (!(layoutManager is LinearLayoutManager linearLayoutManager))
                return new ListScrollPositionData(recycler.Id, 0, 0, 0);

            var firstVisiblePosition = linearLayoutManager.FindFirstVisibleItemPosition();
            var v = linearLayoutManager.FindViewByPosition(firstVisiblePosition);
            // Subtracting the top padding makes the offset relative to the content area, which
            // matches how ScrollToPositionWithOffset applies it.
            var y = v == null ? 0 : v.Top - recycler.PaddingTop;
            var itemsCount = recycler.GetAdapter() == null ? 0 : recycler.GetAdapter().ItemCount;
            return new ListScrollPositionData(recycler.Id, y, firstVisiblePosition, itemsCount);
        }

        public virtual void NotifySettingsChanged()
        {
        }
    }


    /// <summary>
    /// Parcelable scroll record. Id is the view id, Position is the pixel offset of the first
    /// visible item, ItemIndex is its adapter index and TotalItems is the item count at save time.
    /// </summary>
    public sealed class ListScrollPositionData : Java.Lang.Object, IParcelable
    {
        public int Id { get; set; }
        public int Position { get; set; }
        public int ItemIndex { get; set; }
        public int TotalItems { get; set; }
        /// <summary>
        /// Exposed as the static CREATOR field that Android looks up to unparcel this type.
        /// </summary>
        [Java.Interop.ExportField("CREATOR")]
        public static GenericParcelableCreator<ListScrollPositionData> GetCreator() => _creator;
        private static readonly GenericParcelableCreator<ListScrollPositionData> _creator =
            new GenericParcelableCreator<ListScrollPositionData>((parcel) => { return new ListScrollPositionData(parcel); });

        public ListScrollPositionData() { }

        public ListScrollPositionData(int id, int position, int itemIndex = 0, int totalItems = 0)
        {
            Id = id;
            Position = position;
            ItemIndex = itemIndex;
            TotalItems = totalItems;
        }

        /// <summary>
        /// Reads the fields in the same order WriteToParcel writes them. Changing one order without
        /// the other mixes up the values.
        /// </summary>
        ListScrollPositionData(Parcel parcel)
        {
            Id = parcel.ReadInt();
            Position = parcel.ReadInt();
            ItemIndex = parcel.ReadInt();
            TotalItems = parcel.ReadInt();
        }

        public int DescribeContents()
        {
            return 0;
        }

        public void WriteToParcel(Parcel dest, ParcelableWriteFlags flags)
        {
            dest.WriteInt(Id);
            dest.WriteInt(Position);
            dest.WriteInt(ItemIndex);
            dest.WriteInt(TotalItems);
        }
    }

    /// <summary>
    /// Wraps a delegate in the creator interface Android uses to rebuild parcelables.
    /// </summary>
    public sealed class GenericParcelableCreator<T> : Java.Lang.Object, IParcelableCreator
        where T : Java.Lang.Object, new()
    {
        readonly Func<Parcel, T> _createFunc;

        public GenericParcelableCreator(Func<Parcel, T> createFromParcelFunc)
        {
            _createFunc = createFromParcelFunc;
        }

        public Java.Lang.Object CreateFromParcel(Parcel source)
        {
            return _createFunc(source);
        }

        public Java.Lang.Object[] NewArray(int size)
        {
            // Returns an array of the requested size whose slots are all null.
            return new T[size];
        }
    }
}
