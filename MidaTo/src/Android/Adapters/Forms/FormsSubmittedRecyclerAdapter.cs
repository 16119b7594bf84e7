/*
 * Lists submitted forms in an EndlessRecyclerAdapter, binding rows of the default view type to
 * FormsViewHolder and leaving every other view type to the base class. A row click travels from
 * the holder's itemView Click through Item_Click_Internal to OnItemClicked, carrying the holder's
 * current adapter position. OnBindViewHolder fills the default rows and then always calls the base
 * bind.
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
	public class FormsSubmittedRecyclerAdapter : EndlessRecyclerAdapter<Form, RecyclerView.ViewHolder>
	{
        public event Action<int> OnItemClicked;

		public FormsSubmittedRecyclerAdapter(IList<Form> forms)
		{
			DataSource = forms;
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			// Only default-type rows use the form layout; other view types are created by the base
			// class.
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

		/// <summary>
		/// Relays the holder's click to subscribers, passing the position as reported by the
		/// holder.
		/// </summary>
		void Item_Click_Internal(int position) {
            OnItemClicked?.Invoke(position);
        }

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// Binding runs only for default-type positions, whose holders were created as
			// FormsViewHolder above.
			if (GetItemViewType(position) == DefaultViewType)
			{
				var item = DataSource[position];

				var viewHolder = holder as FormsViewHolder;

				// Day, month, hour and minute are zero-padded to two digits; the "00" year format
				// pads to at least two digits, so a four-digit year is written in full.
				var date = $"{item.FilledOutDate.Day:00}.{item.FilledOutDate.Month:00}.{item.FilledOutDate.Year:00} {item.FilledOutDate.Hour:00}:{item.FilledOutDate.Minute:00}";

                viewHolder.TxtItemCaption.Text = item.Name;
                // An empty or missing subject hides the view; the visible branch sets it back,
                // because holders are recycled.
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
				viewHolder.TxtItemDate.Text = TimeHelper.DisplayDateFormatWithTime(item.FilledOutDate);
				viewHolder.TxtItemSubmittedBy.Text = item.FilledOutBy;

				// Instance and sub-instance names are each hidden when empty and shown otherwise,
				// for the same recycling reason.
				if (String.IsNullOrEmpty(item.InstanceName))
				{
					viewHolder.TxtItemInstance.Visibility = ViewStates.Gone;
				}
				else
				{
					viewHolder.TxtItemInstance.Text = item.InstanceName;
					viewHolder.TxtItemInstance.Visibility = ViewStates.Visible;
				}

				if (String.IsNullOrEmpty(item.SubInstanceName))
				{
					viewHolder.TxtItemSubInstance.Visibility = ViewStates.Gone;
				}
				else
				{
					viewHolder.TxtItemSubInstance.Text = item.SubInstanceName;
					viewHolder.TxtItemSubInstance.Visibility = ViewStates.Visible;
				}

				viewHolder.TxtItemMainSerialNum.Text = item.SerialNumberDisplay;
				viewHolder.TxtItemInstanceNum.Text = item.InstanceNumberDisplay;
			}

			// Runs for every position after the row is filled, including the non-default types.
			base.OnBindViewHolder(holder, position);
		}

		/// <summary>
		/// Caches the view lookups once per holder, so binding only assigns text and visibility.
		/// </summary>
		internal class FormsViewHolder : RecyclerView.ViewHolder
		{
			public readonly MidaToTextView TxtItemCaption;
			public readonly MidaToTextView TxtItemSubject;
			public readonly MidaToTextView TxtItemDescription;
			public readonly MidaToTextView TxtItemDate;
			public readonly MidaToTextView TxtItemSubmittedBy;
			public readonly MidaToTextView TxtItemInstance;
			public readonly MidaToTextView TxtItemSubInstance;
			public readonly MidaToTextView TxtItemMainSerialNum;
			public readonly MidaToTextView TxtItemInstanceNum;

			/// <summary>
			/// The JNI constructor used when the runtime wraps an existing Java object; it leaves
			/// the view fields unset.
			/// </summary>
			public FormsViewHolder(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public FormsViewHolder(View itemView, Action<int> onClick) : base(itemView)
			{
				this.TxtItemCaption = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormCaption);
				this.TxtItemSubject = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormSubject);
				this.TxtItemDescription = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormDescription);
				this.TxtItemDate = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormDateTime);
				this.TxtItemSubmittedBy = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormSubmittedBy);
				this.TxtItemMainSerialNum = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormMasterSerialNum);
				this.TxtItemInstanceNum = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormInstanceNumber);
				this.TxtItemInstance = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormInstance);
				this.TxtItemSubInstance = itemView.FindViewById<MidaToTextView>(Resource.Id.temporaryFormSubinstance);

				// AdapterPosition is read at click time rather than bound once, so the reported
				// position follows later inserts and removals; it can be RecyclerView.NO_POSITION
				// (-1) while an update is pending.
				itemView.Click += (sender, args) => onClick(this.AdapterPosition);
			}
		}
	}
}
