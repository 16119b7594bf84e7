/*
 * Binds Machine items to rows with a name, two tappable field selectors and a delete icon, and
 * passes taps on as events that carry the row position. A delete runs two chained 200 ms
 * animations on the visible row: a fade out, then a collapse to zero height. After that the item
 * is removed, either through DeleteCallback or directly from the list, then DeleteItem is raised
 * and the list redraws. The removing flag blocks new deletes until the collapse ends. Update
 * replaces the list and ignores null.
 */
using System;
using System.Collections.Generic;
using global::Android.Animation;
using global::Android.Views;
using global::Android.Widget;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using MidaTo.Shared.Models.Machines;
using XamSvg;

namespace MidaTo.Android
{
	public class MachineHoursEditAdapter : BaseAdapter
	{
		private LayoutInflater inflater;
		private List<Machine> list;
		private ListView currentListView;
		/// <summary>
		/// True from the start of a delete animation to its end; DeleteClick ignores taps in
		/// between.
		/// </summary>
		private bool removing;

		public event EventHandler<int> MachineSelected;
		public event EventHandler<int> HoursSelected;
		public event EventHandler<int> DeleteItem;

		/// <summary>
		/// When set, the owner removes the item itself; otherwise the adapter removes it from its
		/// own list.
		/// </summary>
		public Action<int> DeleteCallback { get; set; } = null;

		public MachineHoursEditAdapter(LayoutInflater inflater, List<Machine> list, ListView currentListView)
		{
			this.inflater = inflater;
			this.list = list;
			this.currentListView = currentListView;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView;
			MachineHoursAdapterViewHolder holder = null;
			if (view != null)
			{
				holder = (MachineHoursAdapterViewHolder) view.Tag;
			}

			if (view == null)
			{
				view = inflater.Inflate(Resource.Layout.MachineHoursItem, null);

				holder = new MachineHoursAdapterViewHolder();
				holder.name = view.FindViewById<MidaToTextView>(Resource.Id.machine_hours_item_name);
				holder.machineName = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machine_hours_item_fieldselect_machine);
				holder.hoursName = view.FindViewById<MidaToFieldSelectView>(Resource.Id.machine_hours_item_fieldselect_hours);
				holder.deleteIcon = view.FindViewById<SvgImageView>(Resource.Id.machine_hours_item_delete_icon);

				holder.deleteIcon.Click += DeleteClick;
				holder.machineName.RowClicked += MachineSection_Click;
				// Field Tags hold the holder, so click handlers read the row's current position.
				holder.machineName.Tag = holder;
				holder.hoursName.RowClicked += HoursSection_Click;
				holder.hoursName.Tag = holder;
				view.Tag = holder;
			}

			Machine machine = list[position];

			holder.name.Text = machine.LocalName;

			holder.machineName.ValueHint = LocalizationManager.Translate("Select");
			if (!string.IsNullOrEmpty(machine.Name))
			{
				holder.machineName.Value = machine.Name;
			}
			else
			{
				holder.machineName.Value = string.Empty;
			}
			holder.hoursName.Value = machine.DisplayDrivingTime;

			// The icon stores its position in its Tag, and DeleteClick reads it back through a
			// string conversion.
			holder.deleteIcon.Tag = position;
			holder.position = position;

			return view;
		}

		public void Update(List<Machine> newList)
		{
			if (newList == null)
			{
				return;
			}
			list = newList;
			NotifyDataSetChanged();
		}

		protected void DeleteClick(object sender, EventArgs e)
		{
			if (removing)
			{
				return;
			}

			Remove(NumbersManager.Convert<int>(((SvgImageView) sender).Tag.ToString()));
		}

		protected void MachineSection_Click(object sender, EventArgs e)
		{
			MachineSelected?.Invoke(this, ((MachineHoursAdapterViewHolder) ((MidaToFieldSelectView) sender).Tag).position);
		}

		protected void HoursSection_Click(object sender, EventArgs e)
		{
			MachineHoursAdapterViewHolder holder = (MachineHoursAdapterViewHolder) ((MidaToFieldSelectView) sender).Tag;
			// Passes the hours field view, not the adapter, as the event sender.
			HoursSelected?.Invoke(holder.hoursName, holder.position);
		}

		public void Remove(int position)
		{
			// GetChildAt counts only the visible children, so the first visible position is
			// subtracted: item 7 with 5 first visible is child 2. A row that is off screen gives
			// null, and nothing is removed.
			int firstListItemPosition = currentListView.FirstVisiblePosition;
			View item = currentListView.GetChildAt(position - firstListItemPosition);
			if (item != null)
			{
				removing = true;
				ValueAnimator anim = ValueAnimator.OfFloat(1f, 0f);
				anim.SetDuration(200);
				anim.Update += delegate (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs)
					{
						item.Alpha = (float) animatorUpdateEventArgs.Animation.AnimatedValue;
					};
				anim.AnimationEnd += delegate
					{
						// Height is read after the fade and restored at the end, so the recycled
						// view gets its size back.
						int originalHeight = item.Height;
						ValueAnimator animator = ValueAnimator.OfInt(originalHeight, 0);
						animator.SetDuration(200);
						animator.Update += delegate (object o, ValueAnimator.AnimatorUpdateEventArgs animatorUpdateEventArgs)
							{
								item.LayoutParameters.Height = (int) animatorUpdateEventArgs.Animation.AnimatedValue;
								item.RequestLayout();
							};
						animator.AnimationEnd += delegate
							{
								// Checks bounds because the list may have changed during the 400
								// ms of animation.
								if (list.Count > position)
								{
									if (DeleteCallback != null) {
										DeleteCallback(position);
									} else {
										list.RemoveAt(position);
									}
									OnDeleteItem(position);
								}

								item.LayoutParameters.Height = originalHeight;
								item.Alpha = 1f;
								// Redraws after restoring height and alpha, so the recycled view
								// shows the next item at full size.
								NotifyDataSetChanged();
								removing = false;
							};
						animator.Start();
					};
				anim.Start();
			}
		}

		public override Java.Lang.Object GetItem(int position) => null;

		public override long GetItemId(int position) => position;

		public override int Count => list.Count;

		protected void OnDeleteItem(int position) { DeleteItem?.Invoke(this, position); }
	}

	public class MachineHoursAdapterViewHolder : Java.Lang.Object
	{
		public MidaToTextView name;
		public MidaToFieldSelectView machineName;
		public MidaToFieldSelectView hoursName;
		public SvgImageView deleteIcon;
		public int position;
	}
}
