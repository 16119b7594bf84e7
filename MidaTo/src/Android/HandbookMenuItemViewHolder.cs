/*
 * Holds the two text views of a handbook menu row, looked up once from the inflated row so that
 * binding need not search the view tree.
 */
using System;
using AndroidX.RecyclerView.Widget;
using global::Android.Views;

namespace MidaTo.Android {
    public class HandbookMenuItemViewHolder : RecyclerView.ViewHolder {
        /// <summary>
        /// Used when the runtime wraps an existing Java object; both properties then stay null.
        /// </summary>
        public HandbookMenuItemViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) {
        }

        public HandbookMenuItemViewHolder(View itemView) : base(itemView) {
            NameTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.name_data);
            TitleTextView = itemView.FindViewById<MidaToTextView>(Resource.Id.name_main_text);
        }

        public MidaToTextView NameTextView {
            get; set;
        }

        public MidaToTextView TitleTextView {
            get; set;
        }
    }
}
