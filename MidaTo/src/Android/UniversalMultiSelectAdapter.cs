/*
 * Adapts a list of named items to reusable multi-select rows of a fixed height, binding each row's
 * selection state, title and position from its model. The list is held by reference and replaced
 * wholesale by UpdateAll, which then tells the list view to rebind.
 */
namespace MidaTo.Android
{
    using global::Android.Content;
    using global::Android.Views;
    using global::Android.Widget;
    using MidaTo.Shared.Enums;
    using MidaTo.Shared.Models;
    using System.Collections.Generic;

    public class UniversalMultiSelectAdapter : BaseAdapter<INamed>
    {
        /// <summary>
        /// Row height in dp, converted to pixels for each new row; it is static and public, so
        /// changing it affects the new rows of every adapter.
        /// </summary>
        public static int ITEM_HEIGHT = 55;

        public SelectionBehavior SelectionBehavior { get; set; }

        LayoutInflater inflater;
        Context context;         

        IList<INamed> objects;

        /* Overridden properties. */
        public override int Count
        {
            get
            {
                return this.objects.Count;
            }
        }

        public override INamed this[int index]
        {
            get
            {
                return this.objects[index];
            }
        }

        public INamed GetItem(int position)
        {
            return this.objects[position];
        }

        public UniversalMultiSelectAdapter(Context context, IList<INamed> source)
        {
            this.inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            this.context = context;
            // The caller's list is kept, not copied, so outside changes appear after
            // NotifyDataSetChanged.
            this.objects = source;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled row of another type casts to null, and a new row is built instead.
            var view = convertView as MidaToUniversalMultiSelectItem;
            var model = this.objects[position];

            if (view == null)
            {
                view = new MidaToUniversalMultiSelectItem(context);
                view.LayoutParameters = new AbsListView.LayoutParams(AbsListView.LayoutParams.MatchParent, ValueConverterManager.DpToPx(ITEM_HEIGHT));
                // Subscribed only when the row is created, so a recycled row never gets a second
                // handler.
                view.SelectChanged += View_SelectChanged;
            }

            view.IsSelected = model.LogicAttributeIsSelected;
            view.Title = model.Name;
            // Position is rewritten on every bind because a recycled row may have shown another
            // index.
            view.Position = position;

            return view;
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so ids do not stay tied to items across UpdateAll.
            return position;
        }

        public virtual void UpdateAll(IList<INamed> collection)
        {
            this.objects = collection;
            this.NotifyDataSetChanged();
        }

        protected void View_SelectChanged(object sender, bool e)
        {
        }
    }
}
