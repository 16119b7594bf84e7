/*
 * Lists temporarily saved forms in an EndlessRecyclerAdapter, showing caption, optional subject
 * and a fill-out line on default-type rows. Other view types are created and bound by the base
 * class. A row click passes the holder's adapter position through Item_Click_Internal to
 * OnItemClicked.
 */
using System;
using System.Collections.Generic;
using global::Android.Views;
using AndroidX.RecyclerView.Widget;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models.Forms;
using MidaTo.Android.Adapters.Recycler;

namespace MidaTo.Android.Adapters.Forms
{
	public class FormsTemporarySavedRecyclerAdapter : EndlessRecyclerAdapter<Form, RecyclerView.ViewHolder>
	{
        public event Action<int> OnItemClicked;

		public FormsTemporarySavedRecyclerAdapter(IList<Form> forms)
		{
			DataSource = forms;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Non-default view types fall through to the base adapter's holders.
			if (viewType == DefaultViewType)
			{
				var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.adapter_item_temporarty_saved_forms, parent, false);
				return new FormsViewHolder(view, Item_Click_Internal);
			}
			else
			{
				return base.OnCreateViewHolder(parent, viewType);
			}
		}

		void Item_Click_Internal(int position) {
            OnItemClicked?.Invoke(position);
        }

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// Only default-type positions hold a FormsViewHolder; the as-cast relies on this
			// check.
			if (GetItemViewType(position) == DefaultViewType)
			{
				var item = DataSource[position];

				var viewHolder = holder as FormsViewHolder;

				// Zero-pads day, month, hour and minute to two digits; the year is padded to at
				// least two, so four-digit years appear in full.
				var date = $"{item.FilledOutDate.Day:00}.{item.FilledOutDate.Month:00}.{item.FilledOutDate.Year:00} {item.FilledOutDate.Hour:00}:{item.FilledOutDate.Minute:00}";

                viewHolder.TxtItemCaption.Text = item.Name;
                // The subject view is hidden for a missing or empty subject and made visible again
                // otherwise, because holders are reused.
                if (!String.IsNullOrEmpty(item.Subject))
                {
                    viewHolder.TxtItemSubject.Text = item.Subject;
                    viewHolder.TxtItemSubject.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.TxtItemSubject.Visibility = ViewStates.Gone;
                }
				viewHolder.TxtItemDescription.Text = $"{date} - {item.FilledOutBy}";
			}

			// The base bind runs for every position after the default rows are filled.
			base.OnBindViewHolder(holder, position);
		}

		public class FormsViewHolder : RecyclerView.ViewHolder
		{
			public readonly MidaToTextView TxtItemCaption;

			public readonly MidaToTextView TxtItemDescription;

			public readonly MidaToTextView TxtItemSubject;

			public FormsViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public FormsViewHolder(View itemView, Action<int> onClick) : base(itemView)
			{
				this.TxtItemCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormCaption);
				this.TxtItemDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormDescription);
				this.TxtItemSubject = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormSubject);
				// The position is read when the tap happens, so it reflects the holder's current
				// place in the adapter.
				itemView.Click += (sender, args) => onClick(this.AdapterPosition);
			}
		}
	}
}
