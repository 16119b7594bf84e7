/*
 * A time entry page lets the user type a from time and a to time, optionally pick a break, and see
 * the worked sum. Typed digits are parsed through HourStringHelper when the user commits or leaves
 * a field, stored in FromTime and ToTime, and followed by CalculateSum. The optional
 * AutoBreakCallback proposes a break length for each new time until the user picks a break from
 * the popup. FocusOn records which field is being edited, and touches, editor actions and
 * HideSoftInput all go through OnFocusClick to commit that field first. Save returns the edited
 * values through ResultCallback, while close and back return the values captured in Initialize.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using global::Android.App;
using global::Android.OS;
using global::Android.Text;
using global::Android.Text.Style;
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Shared;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Models;
using MidaTo.Android.Managers;

namespace MidaTo.Android
{
	public class UniversalRegistrationTimePage : BasePage, View.IOnTouchListener
	{
		public TimeSpan? FromTime { get; set; }
		public TimeSpan? ToTime { get; set; }

		/// <summary>
		/// Holds the last result of CalculateSum; Save reads it to reject a negative total.
		/// </summary>
		TimeSpan sum;
		public RegistrationTimePageFocus FocusOn;
		/// <summary>
		/// Snapshot of the times taken when the page opened, with -1 second meaning unset; close
		/// and back pass these to ResultCallback instead of the edited values.
		/// </summary>
		TimeSpan fromTime;
		TimeSpan toTime;
		TimeSpan breakLengthTime;
		/// <summary>
		/// Set once the user picks a break from the popup. From then on, typed times no longer ask
		/// AutoBreakCallback for a break, and Save passes the flag to ResultCallback.
		/// </summary>
		bool breakRecalculationLocked;
		ObservableCollection<WorkhourDayBreak> breaksCollection;
		public TimeSpan BreakLengthTime { get; set; }
		public bool UseBreak { get; set; }
		View breakSeparator;
		MidaToLinearLayoutAutoFocus breakLengthSection;
		MidaToEditText fromTextView;
		MidaToEditText toTextView;
		MidaToTextView breakLengthTextView;
		MidaToTextView sumValueTextView;
		MidaToButton saveButton;
		FrameLayout closeButton;
		SelectorListPopup breakSelectPopup;
		ScrollView scrollView;
		GlobalLayoutListener _layoutListener;
		public ResultRegistrationTimeCallback ResultCallback { get; set; }
		public RegistrationTimeAutoBreakCallback AutoBreakCallback { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.universalregistrationtime_layout, null);
			fromTextView = view.FindViewById<MidaToEditText>(Resource.Id.FromTextView);
			fromTextView.Hint = LocalizationManager.Translate("NotSet");
			toTextView = view.FindViewById<MidaToEditText>(Resource.Id.ToTextView);
			toTextView.Hint = LocalizationManager.Translate("NotSet");
			breakSeparator = view.FindViewById<View>(Resource.Id.BreakSeparator);
			breakLengthTextView = view.FindViewById<MidaToTextView>(Resource.Id.BreakLengthTextView);
			sumValueTextView = view.FindViewById<MidaToTextView>(Resource.Id.SumValueTextView);
			breakLengthSection = view.FindViewById<MidaToLinearLayoutAutoFocus>(Resource.Id.BreakLengthSection);
			saveButton = view.FindViewById<MidaToButton>(Resource.Id.SaveButton);
			closeButton = view.FindViewById<FrameLayout>(Resource.Id.CloseButton);

			scrollView = view.FindViewById<ScrollView>(Resource.Id.ScrollView);
			// When breaks are not used, the break section is hidden, and AssignEvents also skips
			// its click handler.
			if (!UseBreak)
			{
				breakLengthSection.Visibility = ViewStates.Gone;
				breakSeparator.Visibility = ViewStates.Gone;
			}

			view.SetOnTouchListener(this);
			fromTextView.SetOnTouchListener(this);
			toTextView.SetOnTouchListener(this);

			_layoutListener = new GlobalLayoutListener(view, scrollView, saveButton, toTextView);

			Initialize();
			return view;
		}

		protected void Initialize()
		{
			Activity.Window.SetSoftInputMode(SoftInput.AdjustResize);

			fromTime = FromTime.HasValue ? FromTime.Value : TimeSpan.FromSeconds(-1);
			toTime = ToTime.HasValue ? ToTime.Value : TimeSpan.FromSeconds(-1);
			breakLengthTime = BreakLengthTime;
			if (FromTime.HasValue)
			{
				fromTextView.Text = TimeHelper.DisplayFormat(FromTime.Value);
			}
			if (ToTime.HasValue)
			{
				toTextView.Text = TimeHelper.DisplayTimeFormatTotalHours(ToTime.Value);
			}
			breakLengthTextView.Text = TimeHelper.DisplayFormat(BreakLengthTime);

			CalculateSum();
		}

		protected override void AssignEvents()
		{
			fromTextView.AfterTextChanged += HoursEditTextAfterTextChanged;
			toTextView.AfterTextChanged += HoursEditTextAfterTextChanged;
			if (UseBreak)
			{
				breakLengthSection.Click += BreakLengthTextViewOnClick;
			}
			saveButton.Click += SaveButtonOnClick;
			closeButton.Click += CloseButtonOnClick;
			fromTextView.EditorAction += TextViewOnEditorAction;
			toTextView.EditorAction += TextViewOnEditorAction;

			View.ViewTreeObserver.AddOnGlobalLayoutListener(_layoutListener);
		}

		protected override void UnassignEvents()
		{
			fromTextView.AfterTextChanged -= HoursEditTextAfterTextChanged;
			toTextView.AfterTextChanged -= HoursEditTextAfterTextChanged;
			breakLengthSection.Click -= BreakLengthTextViewOnClick;
			saveButton.Click -= SaveButtonOnClick;
			closeButton.Click -= CloseButtonOnClick;
			fromTextView.EditorAction -= TextViewOnEditorAction;
			toTextView.EditorAction -= TextViewOnEditorAction;

			View.ViewTreeObserver.RemoveOnGlobalLayoutListener(_layoutListener);
		}

		void SetFocusToView()
		{
			switch (FocusOn)
			{
				case RegistrationTimePageFocus.None:
					break;
				case RegistrationTimePageFocus.From:
					AddFocusToEditText(fromTextView);
					break;
				case RegistrationTimePageFocus.To:
					AddFocusToEditText(toTextView);
					break;
				case RegistrationTimePageFocus.Break:
					RequestBreakLength();
					break;
			}
		}

		void TextViewOnEditorAction(object sender, TextView.EditorActionEventArgs editorActionEventArgs)
		{
			// Only Next and Done are handled. Next from the from field jumps to the to field; on
			// the to field, the value is validated and the keyboard is hidden only if the value
			// parses.
			if (editorActionEventArgs.ActionId != global::Android.Views.InputMethods.ImeAction.Next &&
				editorActionEventArgs.ActionId != global::Android.Views.InputMethods.ImeAction.Done)
			{
				return;
			}

			if (sender == fromTextView)
			{
				OnFocusClick(toTextView);
			}
			else if (OnFocusClick())
			{
				HideSoftInput();
			}
		}

		bool OnFocusClick(MidaToEditText textField = null)
		{
			// Commits the field being edited before focus moves. An empty field clears its time,
			// while unparsable text refocuses the field, shows an alert and returns false so the
			// caller does not move on. The break has no text field, so it is skipped here.
			if (FocusOn != RegistrationTimePageFocus.None && FocusOn != RegistrationTimePageFocus.Break)
			{
				var file = FocusOn == RegistrationTimePageFocus.From ? fromTextView : toTextView;
				if (string.IsNullOrWhiteSpace(file.Text))
				{
					if (file == fromTextView)
					{
						FromTime = null;
					}
					else
					{
						ToTime = null;
					}
					CalculateSum();
				}

				else if (!ConvertStringToDatetime(file))
				{
					AddFocusToEditText(file);
					AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("AlertKeyboardTimeParsingError"), LocalizationManager.Translate("Ok"));
					return false;
				}
			}

			// With no target field, the call only validates; Save relies on the returned result.
			if (textField == null)
			{
				return true;
			}

			if (textField == fromTextView)
			{
				FocusOn = RegistrationTimePageFocus.From;
			}
			if (textField == toTextView)
			{
				FocusOn = RegistrationTimePageFocus.To;
			}

			textField.RequestFocus();
			return true;
		}

		public override void NavigationAnimationEnd(bool enter)
		{
			base.NavigationAnimationEnd(enter);
			if (enter)
			{
				// Focus is set 100 ms after the enter animation ends, and only when entering the
				// page.
				View?.PostDelayed(() =>
				{
					SetFocusToView();
				}, 100);
			}
		}

		void CloseButtonOnClick(object sender, EventArgs e)
		{
			closeButton.PostDelayed(() =>
			{
				// Clearing AutoBreakCallback first stops any further break suggestions;
				// ResultCallback then receives the opening snapshot with false for the lock flag.
				AutoBreakCallback = null;
				if (ResultCallback != null)
				{
					ResultCallback(fromTime, toTime, breakLengthTime, false);
				}
				Close();
			}, 200);
		}

		void SaveButtonOnClick(object sender, EventArgs e)
		{
			Save();
		}

		public override Task<bool> Backward(bool showCancelDialog = true)
		{
			AutoBreakCallback = null;
			if (ResultCallback != null)
			{
				ResultCallback(fromTime, toTime, breakLengthTime, false);
			}

			// The cancel dialog is never shown, because false is passed whatever the argument.
			return base.Backward(false);
		}

		public override void OnPause()
		{
			base.OnPause();
			HideSoftInput();
		}

		void BreakLengthTextViewOnClick(object sender, EventArgs e)
		{
			HideSoftInput();
			RequestBreakLength();
		}

		void AddFocusToEditText(EditText editText)
		{
			// Clears focus from any other focused view, focuses this field and forces the keyboard
			// open for it.
			var focusedView = Activity.Window.CurrentFocus;
			if (focusedView != null && focusedView != editText && focusedView.IsFocused)
			{
				focusedView.ClearFocus();
			}
			if (!editText.IsFocused)
			{
				editText.RequestFocus();
			}
			var imm = (global::Android.Views.InputMethods.InputMethodManager)Context.GetSystemService(global::Android.Content.Context.InputMethodService);
			imm.ShowSoftInput(editText, global::Android.Views.InputMethods.ShowFlags.Forced);
		}

		bool ConvertStringToDatetime(EditText textField)
		{
			// Colons are stripped so that "08:45" and "0845" parse alike. A result of exactly one
			// day, from "2400", stands for midnight.
			var text = textField.Text.Replace(":", "");
			var defaultDateTime = new TimeSpan(1, 0, 0, 0);
			var result = true;
			var numTime = HourStringHelper.ConvertStringToDatetime(text);
			if (!numTime.HasValue)
			{
				// A failed parse empties the field and clears the matching time, then still
				// recalculates the sum and returns false.
				textField.Text = "";
				if (textField == fromTextView)
				{
					FromTime = null;
				}
				else
				{
					ToTime = null;
				}
				result = false;
			}
			else
			{
				textField.Text = HourStringHelper.TimespanToTimeStringFormat(numTime.Value);
				if (numTime == defaultDateTime)
				{
					// One day formats as "00:00", so the from field shows 00:00 and stores zero,
					// while the to field shows 24:00 and keeps the full day, letting a shift end
					// at midnight.
					textField.Text = textField == fromTextView ? "00:00" : "24:00";
				}
				if (textField == fromTextView)
				{
					// An unchanged value returns at once, skipping both the break suggestion and
					// the sum; a stored zero counts as equal to a parsed 24:00.
					if (FromTime == numTime || (FromTime == TimeSpan.Zero && numTime == defaultDateTime))
					{
						return true;
					}
					FromTime = numTime == defaultDateTime ? TimeSpan.Zero : new TimeSpan(numTime.Value.Ticks);
				}
				else
				{
					if (ToTime == numTime)
					{
						return true;
					}
					ToTime = new TimeSpan(numTime.Value.Ticks);
				}
			}

			// A suggestion applies only to a parsed, changed value, and suggestions stop once a
			// break has been picked by hand.
			if (AutoBreakCallback != null && numTime.HasValue && !breakRecalculationLocked)
			{
				if (textField == fromTextView)
				{
					BreakLengthTime = AutoBreakCallback(numTime.Value, RegistrationTimePageFocus.From);
				}
				else if (textField == toTextView)
				{
					BreakLengthTime = AutoBreakCallback(numTime.Value, RegistrationTimePageFocus.To);
				}
				breakLengthTextView.Text = TimeHelper.DisplayFormat(BreakLengthTime);
			}

			CalculateSum();

			return result;
		}

		static void HoursEditTextAfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			var text = (MidaToEditText)sender;
			var value = text.Text;
			if (value.Length < 4)
			{
				return;
			}
			// Caps the length after each edit: five characters with a colon at index 2, as in
			// "08:45", or four without one, as in "0845". An extra character is removed from the
			// end and the caret moved there, so "08:455" becomes "08:45".
			if ((e.Editable.Length() > 5 && value[2] == ':') || (e.Editable.Length() > 4 && value[2] != ':'))
			{
				text.Text = value.Remove(value.Length - 1);
				text.SetSelection(text.Text.Length);
			}
		}

		public bool OnTouch(View view, MotionEvent e)
		{
			if (e.Action != MotionEventActions.Down)
			{
				return false;
			}
			// A tap on the field already being edited is left to default handling. A tap on the
			// other field commits the current one and moves focus, and a tap anywhere else hides
			// the keyboard.
			if ((view is EditText))
			{
				if ((FocusOn == RegistrationTimePageFocus.To && view as MidaToEditText == toTextView) || (FocusOn == RegistrationTimePageFocus.From && view as MidaToEditText == fromTextView))
				{
					return false;
				}
				OnFocusClick(view as MidaToEditText);
				return true;
			}
			HideSoftInput(view);
			return true;
		}

		void HideSoftInput(View view = null)
		{
			// Commits the edited field before dropping focus, then moves focus to the close button
			// so that no text field keeps it.
			OnFocusClick();
			FocusOn = RegistrationTimePageFocus.None;
			if (view == null)
			{
				view = Activity.Window.CurrentFocus;
			}
			if (view != null)
			{
				var imm = (global::Android.Views.InputMethods.InputMethodManager)global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.InputMethodService);
				if (imm.IsActive)
				{
					imm.HideSoftInputFromWindow(view.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.None);
				}
				view.ClearFocus();
			}
			closeButton.Focusable = true;
			closeButton.FocusableInTouchMode = true;
			closeButton.RequestFocus();
		}

		public void RequestBreakLength()
		{
			// The popup is built only once. If the cache yields no breaks, the method returns
			// without showing a popup, and the next call tries again.
			if (breakSelectPopup == null)
			{
				breaksCollection = new ObservableCollection<WorkhourDayBreak>();
				SuggestionCache.Instance.GetBreaks(ref breaksCollection);
				if (breaksCollection == null)
				{
					return;
				}
				breakSelectPopup = new SelectorListPopup(Activity);
				breakSelectPopup.Adapter = new BreakSelectAdapter(Activity, breaksCollection);
				breakSelectPopup.ItemSelected = (position) =>
				{
					// A manual pick turns off automatic break suggestions for as long as this page
					// instance lives.
					breakRecalculationLocked = true;
					breakLengthTextView.Text = breaksCollection[position].Name;
					BreakLengthTime = breaksCollection[position].Value;

					CalculateSum();
				};
			}

			breakSelectPopup.Adapter.SelectedTime = BreakLengthTime;
			breakSelectPopup.Initialize();
			breakSelectPopup.ShowAsDropDown(MainPage.MenuView, 0, 0);
		}

		void Save()
		{
			if (!OnFocusClick())
			{
				return;
			}

			if (!FromTime.HasValue || !ToTime.HasValue)
			{
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("FillMissingInformation"), LocalizationManager.Translate("Ok"));
				return;
			}

			// A break longer than the span makes the sum negative; for example, a 45 minute break
			// on a 30 minute span.
			if (sum.TotalMinutes < 0d)
			{
				AlertManager.Show(LocalizationManager.Translate("AlertInformation"), LocalizationManager.Translate("WHError44"), LocalizationManager.Translate("Ok"));
				return;
			}

			if (ResultCallback != null)
			{
				ResultCallback(FromTime.Value, ToTime.Value, BreakLengthTime, breakRecalculationLocked);
			}
			Close();
		}

		void Close()
		{
			NavigationManager.Backward(false, 1);
		}

		protected void CalculateSum()
		{
			if (!FromTime.HasValue || !ToTime.HasValue)
			{
				sumValueTextView.Text = string.Format(LocalizationManager.Translate("Sum"), TimeHelper.DisplayTimeRegistrationFormat(TimeSpan.Zero));

				return;
			}

			var to = ToTime.Value;
			// A to time at or before a nonzero from time is read as the next day: 22:00 to 06:00
			// becomes 22:00 to 30:00, giving 8 hours, and 08:00 to 08:00 gives 24 hours. A from
			// time of zero never wraps, so 00:00 to 00:00 gives 0.
			if (to <= FromTime.Value && FromTime.Value != TimeSpan.Zero)
				to = ToTime.Value.Add(new TimeSpan(1, 0, 0, 0));

			sum = to.Subtract(FromTime.Value);
			if (sum < TimeSpan.Zero)
			{
				sum = sum.Add(new TimeSpan(1, 0, 0, 0));
			}

			// The break is subtracted only when breaks are in use and the break is positive; 8
			// hours with a 30 minute break gives 7 hours 30 minutes.
			if (UseBreak && BreakLengthTime.TotalMinutes > 0d)
			{
				sum = sum.Subtract(BreakLengthTime);
			}

			sumValueTextView.Text = string.Format(LocalizationManager.Translate("Sum"), TimeHelper.DisplayTimeRegistrationFormat(sum));
		}
	}
}
