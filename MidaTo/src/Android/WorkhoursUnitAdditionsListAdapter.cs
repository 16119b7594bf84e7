/*
 * A list adapter for unit additions, where each item is cast to UnitAddition. It uses two row
 * layouts, a simple one and one with a comment field, chosen by IsCommentRequired. Each row has a
 * checkbox. A selected row is highlighted and shows a container with its input fields. Selection
 * changes go through ViewModel.SetSelected, while comment and quantity edits are written straight
 * into the item. Rows are reused through a holder kept in Tag, and every bind detaches the
 * handlers before writing values so that binding does not trigger them.
 */
using System;
using System.Collections.Generic;
using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Android
{
	/// <summary>
	/// Workhours unit additions list adapter.
	/// </summary>
	public class WorkhoursUnitAdditionsListAdapter : MonoAdapter<INamed>
	{
		/// <summary>
		/// Width of the widest of three translated labels, measured in Arial at 16 sp and rounded
		/// up. For example, widths of 61.2, 70.4 and 78.9 give 79. Label columns and the quantity
		/// field use this width so rows line up.
		/// </summary>
		private int maxLabelWidth;

		/// <summary>
		/// View type values must fall between 0 and ViewTypeCount minus 1, so these two match the
		/// count of 2.
		/// </summary>
		private const int UNIT_ADDITION_SIMPLE_TYPE = 0;
		private const int UNIT_ADDITION_WITH_COMMENT_TYPE = 1;

		public WorkHoursViewModel ViewModel { get; }

		public WorkhoursUnitAdditionsListAdapter(
			Context context,
			IList<INamed> objects,
			WorkHoursViewModel viewModel
		) : base(context, objects)
		{
			var amount = LocalizationManager.Translate("Quantity");
			var comment = LocalizationManager.Translate("Comment");
			var commentWithStar = LocalizationManager.Translate("CommentWithStar");

			var paint = new Paint();
			paint.SetTypeface(FontsManager.arial);
			paint.TextSize = ValueConverterManager.SpToPx(16);
			maxLabelWidth = (int)Math.Ceiling(
				Math.Max(
					Math.Max(paint.MeasureText(amount), paint.MeasureText(comment)),
					paint.MeasureText(commentWithStar)
				)
			);

            ViewModel = viewModel;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var holder = default(UnitAdditionsListItemHolder); 

			var type = GetItemViewType(position);
			if (convertView == null)
			{
				// A new row is inflated for its type. A reused convertView already has the right
				// layout because the list reuses rows per view type.
				switch (type)
				{
					case UNIT_ADDITION_SIMPLE_TYPE:
						convertView = inflater.Inflate(Resource.Layout.Row_UnitAddition, null);
						break;
					case UNIT_ADDITION_WITH_COMMENT_TYPE:
						convertView = inflater.Inflate(Resource.Layout.Row_UnitAdditionWithComment, null);
						break;
				}
				
				holder = new UnitAdditionsListItemHolder();
				holder.contentLinearLayout = convertView.FindViewById<LinearLayout>(Resource.Id.contentLinearLayout);

				holder.nameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.nameTextViewSelect);

				holder.selectCheckBox = convertView.FindViewById<CheckBox>(Resource.Id.selectCheckBox);

				holder.containerLinearLayout = convertView.FindViewById<LinearLayout>(Resource.Id.containerLinearLayout);

				holder.commentEditText = convertView.FindViewById<MidaToEditText>(Resource.Id.commentEditText);
				holder.quantityEditText = convertView.FindViewById<MidaToEditText>(Resource.Id.quantityEditText);

				// Lookups in this block may return null depending on the layout, which is why each
				// one is checked before use.
				var commentHintTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.commentHintTextView);
				if (commentHintTextView != null)
				{
					commentHintTextView.LayoutParameters = new LinearLayout.LayoutParams(maxLabelWidth, ValueConverterManager.DpToPx(55));
				}

				var quantityHintTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.quantityHintTextView);
				if (quantityHintTextView != null)
                {
					quantityHintTextView.LayoutParameters = new LinearLayout.LayoutParams(maxLabelWidth, ValueConverterManager.DpToPx(55));
				}

				if (holder.commentEditText != null)
				{
					// The holder is put in each input's Tag so the shared handlers can get the row
					// position from the sender.
					holder.commentEditText.Tag = holder;
				}
				
				if (holder.quantityEditText != null)
				{
					holder.quantityEditText.SetWidth(maxLabelWidth);
					holder.quantityEditText.Tag = holder;
				}

				holder.selectCheckBox.Tag = holder;

				convertView.Tag = holder;
			}
			else
			{
                holder = (UnitAdditionsListItemHolder)convertView.Tag;
			}

			// Set on every bind because a reused row may now show a different item.
			holder.position = position;
			UpdateView(holder);
			return convertView;
		}

		private void UpdateView(UnitAdditionsListItemHolder holder)
		{
			var unitAddition = (UnitAddition)objects[holder.position];

			// Setting Checked raises CheckedChange. Without detaching first, binding would call
			// SetSelected with the item's own value and rebind the row again.
			holder.selectCheckBox.CheckedChange -= SelectCheckBox_CheckedChange;
			holder.selectCheckBox.Checked = unitAddition.IsSelected;
			holder.selectCheckBox.CheckedChange += SelectCheckBox_CheckedChange;

			holder.nameTextView.Text = unitAddition.Name;

			if (holder.commentEditText != null)
			{
				holder.commentEditText.TextChanged -= CommentEditText_TextChanged;
				holder.commentEditText.Text = unitAddition.Comment;
				holder.commentEditText.TextChanged += CommentEditText_TextChanged;
			}

			if (holder.quantityEditText != null)
			{
				KeyboardManager.HideKeyboardOnTouch(holder.quantityEditText);

				holder.quantityEditText.TextChanged -= QuantityEditText_TextChanged;
				// An amount of 0 or less leaves the field blank rather than showing "0".
				holder.quantityEditText.Text = unitAddition.Amount > 0 ? NumbersManager.Convert(unitAddition.Amount) : null;
				holder.quantityEditText.TextChanged += QuantityEditText_TextChanged;
			}

			SelectedState(holder, unitAddition.IsSelected);
		}

		/// <summary>
		/// A selected row gets a light gray background, a bold dark name and a visible container.
		/// An unselected row gets a transparent background, a regular gray name and a hidden
		/// container.
		/// </summary>
		private void SelectedState(UnitAdditionsListItemHolder holder, bool isSelected)
		{
			if (isSelected)
			{
				holder.contentLinearLayout.SetBackgroundColor(Color.Rgb(244, 244, 244));
				holder.nameTextView.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
				holder.nameTextView.SetTextColor(Color.Rgb(30, 30, 30));

				if (holder.containerLinearLayout != null)
				{
					holder.containerLinearLayout.Visibility = ViewStates.Visible;
				}
			}
			else
			{
				holder.contentLinearLayout.SetBackgroundColor(Color.Transparent);
				holder.nameTextView.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
				holder.nameTextView.SetTextColor(Color.Rgb(121, 120, 121));
				if (holder.containerLinearLayout != null)
				{
					holder.containerLinearLayout.Visibility = ViewStates.Gone;
				}
			}
		}

		void SelectCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			// Casts the context to Activity, so the adapter must be created with an Activity
			// context.
			KeyboardManager.HideEditor((Activity)context);

            var holder = (UnitAdditionsListItemHolder)((View)sender).Tag;

			// The change goes through the view model by position, and the row is then rebound from
			// the item.
			ViewModel.SetSelected(holder.position, e.IsChecked);

			UpdateView(holder);
		}

		void CommentEditText_TextChanged(object sender, TextChangedEventArgs e)
		{
			var commentEditText = (MidaToEditText)sender;
            // The comment is stored on the item directly, without going through the view model.
            var holder = (UnitAdditionsListItemHolder)commentEditText.Tag;
			((UnitAddition)objects[holder.position]).Comment = commentEditText.Text;
		}

		void QuantityEditText_TextChanged(object sender, TextChangedEventArgs e)
		{
			var quantityEditText = (MidaToEditText)sender;
			// The text is parsed with NumbersManager.Convert<double> and stored on the item on
			// every keystroke.
			var holder = (UnitAdditionsListItemHolder)quantityEditText.Tag;
			((UnitAddition)objects[holder.position]).Amount = NumbersManager.Convert<double>(quantityEditText.Text);
		}

		public override int ViewTypeCount => 2;

		public override int GetItemViewType(int position)
		{
			var unitAddition = (UnitAddition)objects[position];
			// The item's IsCommentRequired flag decides the layout, so items with the same flag
			// share recycled rows.
			return unitAddition.IsCommentRequired ? UNIT_ADDITION_WITH_COMMENT_TYPE : UNIT_ADDITION_SIMPLE_TYPE;
		}
	}

	/// <summary>
	/// Holder for unit addition list items.
	/// </summary>
	public class UnitAdditionsListItemHolder : Java.Lang.Object
	{
		/// <summary>
		/// Adapter index of the item currently bound to the row. The holder derives from
		/// Java.Lang.Object so it can be stored in a view's Tag.
		/// </summary>
		public int position;
		public MidaToTextView nameTextView;
		public CheckBox selectCheckBox;
		public LinearLayout contentLinearLayout;
		public LinearLayout containerLinearLayout;
		public MidaToEditText commentEditText;
		public MidaToEditText quantityEditText;
	}
}
