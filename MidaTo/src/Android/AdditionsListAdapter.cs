/*
 * Shows a list of named items as Addition rows, each with a checkbox, a name and an optional
 * comment box. It reports the user's edits to its owner through events and never changes the items
 * itself. GetView builds a holder once for each recycled row and wires its handlers there. Every
 * later bind refreshes the holder's Position, text, checked state and comment visibility, so the
 * shared handlers always act on the row currently shown. The comment title width is measured once
 * and reused, and UpdateAll swaps in a new list and redraws.
 */
using System;
using System.Collections.Generic;
using global::Android.Graphics;
using global::Android.Text;
using global::Android.Views;
using global::Android.Views.InputMethods;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.WorkHours;

namespace MidaTo.Android
{
	public class AdditionsListAdapter : BaseAdapter
	{
		/// <summary>
		/// The comment box the user last touched; SetFocusToCurrentFocusedEditText gives focus back
		/// to it, for example after a redraw.
		/// </summary>
		private EditText currentFocusedEditText;
		private int focusHolderPosition;
		private IList<INamed> list;
		private LayoutInflater inflater;
		private Color greyColor;
		/// <summary>
		/// Zero means not measured yet. The first inflated row sets it, and every later row reuses
		/// it as a fixed title width.
		/// </summary>
		private int commentWidth = 0;

		public event EventHandler<CommentChangedEventArgs> CommentChanged;
		public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
		public event Action<int> ItemClick;
		public event Action<EditText> OnRequestTextEditFocus;

		public AdditionsListAdapter(LayoutInflater inflater, IList<INamed> list)
		{
			this.inflater = inflater;
			this.list = list;
			this.greyColor = Color.Rgb(244, 244, 244);
		}

		/// <summary>
		/// Measures text with the view's own typeface and size and rounds up to whole pixels.
		/// </summary>
		private static int CalculateStringWidth(TextView textView, string text, Typeface typeFace)
		{
			Paint paint = textView.Paint;
			paint.SetTypeface(textView.Typeface);
			paint.TextSize = textView.TextSize;
			float result = paint.MeasureText(text);
			// Rounds fractional widths up so the title is not clipped: 57.2 becomes 58, while 57.0
			// stays 57.
			if (result > (int) result) { result += 1; }
			return (int) result;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			// Every list entry must be an Addition; any other INamed type fails this cast.
			Addition item = (Addition)list[position];
			AdditionsListItemHolder holder;

			if (convertView == null)
			{
				convertView = inflater.Inflate(Resource.Layout.MobileAdditionsItemLayout, null);

				holder = new AdditionsListItemHolder
				{
					NameTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.additions_text_view),
					CommentTitleTextView = convertView.FindViewById<MidaToTextView>(Resource.Id.additions_comment_title_text_view),
					CommentEditText = convertView.FindViewById<MidaToEditText>(Resource.Id.additions_comment_edit_text),
					CommentLayout = convertView.FindViewById<LinearLayout>(Resource.Id.additions_comment_layout),
					CheckBox = convertView.FindViewById<CheckBox>(Resource.Id.additions_checkbox)
				};
				if (commentWidth == 0) {
					// The measured text includes the asterisk, so the widest title, the one for a
					// required comment, fits and all rows line up.
					commentWidth = AdditionsListAdapter.CalculateStringWidth(holder.CommentTitleTextView, $"{LocalizationManager.Translate("Comment")}{"*"}", FontsManager.LoadByName("arial"));
				}
				// These Tags let the shared handlers find the row's holder, and through it the
				// row's current position.
				holder.CommentEditText.Tag = holder;
				holder.CheckBox.Tag = holder;
				holder.CommentTitleTextView.SetWidth(commentWidth);
				// Handlers are attached only when a row is first inflated, so recycled rows do not
				// collect duplicate subscriptions.
				holder.CheckBox.CheckedChange += CheckBoxCheckedChange;
				holder.CommentEditText.AfterTextChanged += CommentEditTextAfterTextChanged;
				holder.CommentEditText.Hint = LocalizationManager.Translate("Enter");
				holder.CommentLayout.Visibility = ViewStates.Gone;

				// A touch records this box as current, makes it focusable, shows the cursor and
				// the keyboard, and lets the owner request focus too. Handled stays false so the
				// default touch handling still places the cursor.
				holder.CommentEditText.Touch += delegate(object sender, View.TouchEventArgs args)
				{
					currentFocusedEditText = holder.CommentEditText;
					args.Handled = false;
					focusHolderPosition = holder.Position;
					holder.CommentEditText.FocusableInTouchMode = true;
					holder.CommentEditText.RequestFocus();

					holder.CommentEditText.SetCursorVisible(true);
					OnRequestTextEditFocus?.Invoke(holder.CommentEditText);
					KeyboardManager.ShowSoftKeyboard(holder.CommentEditText, ShowFlags.Implicit);
				};
				// Position is read when the click happens, so a recycled row reports the item it
				// shows now.
				convertView.Click += delegate { ItemClick?.Invoke(holder.Position); };
				convertView.Tag = holder;
			}
			else
			{
				holder = (AdditionsListItemHolder) convertView.Tag;
			}

			// Must be set before the rebinding below, because the handlers fired by setting
			// Checked and Text read it.
			holder.Position = position;
			holder.NameTextView.Text = item.Name;
			holder.NameTextView.SetTypeface(null, (item.IsSelected) ? TypefaceStyle.Bold : TypefaceStyle.Normal);
			// When a recycled row's previous state differs, this raises CheckBoxCheckedChange and
			// so CheckedChanged during binding.
			holder.CheckBox.Checked = item.IsSelected;
			// Setting Text raises AfterTextChanged, but an unfocused box reports nothing, so
			// binding sends no false CommentChanged.
			holder.CommentEditText.Text = item.Comment;
			holder.CommentTitleTextView.Text = LocalizationManager.Translate("Comment");

			// The comment section is visible only for a selected item whose comment is required,
			// and such items get an asterisk on the title.
			if (item.IsCommentRequired) 
			{
				if (item.IsSelected)
				{
					holder.CommentLayout.Visibility = ViewStates.Visible;
				}
				else
				{
					holder.CommentLayout.Visibility = ViewStates.Gone;
				}
				// The title was reset just above, so asterisks do not pile up on recycled rows.
				holder.CommentTitleTextView.Text += "*";
			}
			else
			{
				holder.CommentLayout.Visibility = ViewStates.Gone;
			}

			convertView.SetBackgroundColor((item.IsSelected) ? greyColor : Color.White);
			return convertView;
		}

		public override int Count => list.Count;

		/// <summary>
		/// Returns no item; callers reach items through the list they supplied.
		/// </summary>
		public override Java.Lang.Object GetItem(int position) => null;

		public override long GetItemId(int position) => position;

		public void SetFocusToCurrentFocusedEditText()
		{
			if (currentFocusedEditText != null)
			{
				currentFocusedEditText.SetCursorVisible(true);
				currentFocusedEditText.RequestFocus();
			}
		}

		protected void CommentEditTextAfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			MidaToEditText editText = (MidaToEditText) sender;
			// Only the box the user is typing in reports changes.
			if (editText.IsFocused)
			{
				int position = ((AdditionsListItemHolder) editText.Tag).Position;
				OnCommentChanged(editText.Text, position);
			}
		}

		protected void CheckBoxCheckedChange(object sender, CheckBox.CheckedChangeEventArgs e)
		{
			int position = ((AdditionsListItemHolder) ((CheckBox) sender).Tag).Position;
			OnCheckedChanged(e.IsChecked, position);
			var linearLayout = sender as CheckBox;
			// Expects the checkbox's parent to be a LinearLayout whose first child is the name
			// text, which is set to bold at once, before any redraw.
			var parent = linearLayout.Parent as LinearLayout;
			var child = parent.GetChildAt(0);
			if (child != null && child is MidaToTextView) {
				var cheboxTextView = child as MidaToTextView;
				cheboxTextView.SetTypeface(null, e.IsChecked ? TypefaceStyle.Bold : TypefaceStyle.Normal);
			}
		}

		protected void OnCommentChanged(string comment, int position)
		{
			CommentChanged?.Invoke(this, new CommentChangedEventArgs(comment, position));
		}

		protected void OnCheckedChanged(bool isCheck, int position)
		{
			CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(isCheck, position));
		}

		public virtual void UpdateAll(IList<INamed> collection)
		{
			// Only the reference is replaced; events keep reporting positions into the new list.
			list = collection;
			NotifyDataSetChanged();
		}
	}

	public class AdditionsListItemHolder : Java.Lang.Object
	{
		public MidaToTextView NameTextView;
		public MidaToTextView CommentTitleTextView;
		public MidaToEditText CommentEditText;
		public CheckBox CheckBox;
		public LinearLayout CommentLayout;
		public int Position;
	}

	public class CommentChangedEventArgs : EventArgs
	{
		private string comment;
		private int position;

		public string Comment => comment;

		public int Position => position;

		public CommentChangedEventArgs(string comment, int position)
		{
			this.comment = comment;
			this.position = position;
		}
	}

	public class CheckedChangedEventArgs : EventArgs
	{
		private bool isChecked;
		private int position;

		public bool IsChecked => isChecked;

		public int Position => position;

		public CheckedChangedEventArgs(bool isChecked, int position)
		{
			this.isChecked = isChecked;
			this.position = position;
		}
	}
}
