/*
 * Holds the SDProgressView found by ID in the row view, looked up once when the holder is created.
 */
using AndroidX.RecyclerView.Widget;
using global::Android.Views;
using global::Android.Widget;

namespace MidaTo.Android
{
	public class LoadMoreViewHolder : RecyclerView.ViewHolder
	{
        public SDProgressView ProgressBar { get; private set; }

		public LoadMoreViewHolder(View view) : base(view)
		{
            ProgressBar = view.FindViewById<SDProgressView>(Resource.Id.sdProgressView);
		}
	}
}
