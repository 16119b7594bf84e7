/*
 * Shows a list of DocumentNodeCompact entries in a RecyclerView and raises ItemSelected with the
 * tapped node. Each node's Level is its view type, which picks the row layout; binding writes the
 * node's Cipher and Title into the holder, and UpdateAll swaps the whole list.
 */
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared;

namespace MidaTo.Android {
    public class HandbookRecyclerAdapter : RecyclerView.Adapter {
        // event handler for when row is clicked
        public event HandbookMenuCellSelect ItemSelected;

        List<DocumentNodeCompact> items;
        RecyclerView recyclerView;

        public HandbookRecyclerAdapter(List<DocumentNodeCompact> items, RecyclerView recyclerView) {
            this.items = items;
            this.recyclerView = recyclerView;
        }

        /// <summary>
        /// Level doubles as the view type, so OnCreateViewHolder receives it to choose a layout.
        /// </summary>
        public override int GetItemViewType(int position) {
            return items[position].Level;
        }

        // Replace the contents of a view (invoked by the layout manager)
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position) {
            if (holder is HandbookMenuItemViewHolder viewHolder) {
                DocumentNodeCompact item = items[position];
                viewHolder.NameTextView.Text = item.Cipher;
                viewHolder.TitleTextView.Text = item.Title;
            }
        }

        // Create new views (invoked by the layout manager)
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType) {
            View view = null;
            // Level 2 gets the sub-cell layout; level 1 and every other value, including 0, fall
            // back to the main cell.
            switch (viewType) {
                case 1:
                    view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.handbook_menu_cell, parent, false);
                    break;
                case 2:
                    view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.handbook_menu_sub_cell, parent, false);
                    break;
                default:
                    view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.handbook_menu_cell, parent, false);
                    break;
            }
            // The click handler is attached once per created view; the row's position is looked up
            // at click time, so a recycled view never reports a stale index.
            view.Click += ViewOnClick;
            return new HandbookMenuItemViewHolder(view);
        }

        void ViewOnClick(object sender, EventArgs eventArgs) {
            int position = recyclerView.GetChildAdapterPosition((View)sender);
            ItemSelected?.Invoke(items[position]);
        }

        public override int ItemCount => items.Count;

        /// <summary>
        /// Replaces the list reference rather than copying it, then redraws every row.
        /// </summary>
        public void UpdateAll(List<DocumentNodeCompact> updatedItems) {
            items = updatedItems;
            NotifyDataSetChanged();
        }
    }
}
