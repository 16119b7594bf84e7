/*
 * Fills list rows for external approvers with name, company and a contact line, and gives each row
 * three click targets. The row, its edit frame and its delete frame each carry an ApproverItemTag
 * holding an operation and the position. OnClick turns the tapped tag into ApproverSelect,
 * ApproverEdit or ApproverDelete with that position.
 */
using System;
using System.Collections.Generic;
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using R = MidaTo.Android.Resource;
using MidaTo.Shared;
using MidaTo.Shared.Models.ExternalHours;

namespace MidaTo.Android.Adapters.ExternalHours
{
    /// <summary>
    /// Pairs an operation with a row position on a view's Tag, so one listener can tell which
    /// control was tapped.
    /// </summary>
    public class ApproverItemTag : Java.Lang.Object
	{
		public ApproverOp Operation { get; set; }

		public int Position { get; set; }
	}

	public class ExternalHoursSelectApproverAdapter : MonoAdapter<ExternalApprover>, View.IOnClickListener
	{
		public event OnApproverAction ApproverEdit;
		public event OnApproverAction ApproverDelete;
		public event OnApproverAction ApproverSelect;
		public ExternalHoursSelectApproverAdapter(Context context, IList<ExternalApprover> objects) : base(context, objects)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView;

			if (view == null)
			{
				view = inflater.Inflate(R.Layout.adapter_item_external_single_approver, null);
			}

			view.FindViewById<MidaToTextView>(R.Id.swh_approverItem_name).Text = objects[position].Name;
			view.FindViewById<MidaToTextView>(R.Id.swh_approverItem_company).Text = objects[position].Company;
			// Combines prefix and mobile number, separated by a space, followed by " / " and the
			// email.
			view.FindViewById<MidaToTextView>(R.Id.swh_approverItem_number_mail).Text = $"{objects[position].Prefix} {objects[position].MobileNumber} / {objects[position].Email}";

			var editFrame = view.FindViewById<FrameLayout>(R.Id.swh_approverItem_edit_fl_bg);
			var deleteFrame = view.FindViewById<FrameLayout>(Resource.Id.swh_approverItem_delete_fl_bg);

			// Tags are replaced on every bind, since a recycled view may now show another
			// position.
			editFrame.Tag = new ApproverItemTag { Operation = ApproverOp.Edit, Position = position };
			deleteFrame.Tag = new ApproverItemTag { Operation = ApproverOp.Delete, Position = position };
			view.Tag = new ApproverItemTag { Operation = ApproverOp.Select, Position = position };

			editFrame.SetOnClickListener(this);
			deleteFrame.SetOnClickListener(this);
			view.SetOnClickListener(this);
			return view;
		}

		public void OnClick(View v)
		{
			// Every view given this listener in GetView carries an ApproverItemTag.
			var tag = (ApproverItemTag)v.Tag;

			switch (tag.Operation)
			{
				case ApproverOp.Edit:
					ApproverEdit?.Invoke(tag.Position);
					break;
				case ApproverOp.Delete:
					ApproverDelete?.Invoke(tag.Position);
					break;
				case ApproverOp.Select:
					ApproverSelect?.Invoke(tag.Position);
					break;
			}
		}
	}
}
