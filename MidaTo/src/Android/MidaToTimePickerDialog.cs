/*
 * Restricts a TimePickerDialog's minutes to multiples of MinutesInterval. It finds the minute
 * NumberPicker inside the dialog's view and replaces that picker's range and labels. The view
 * passed to SetView is kept, and Show and UpdateTime configure the picker from it. If no minute
 * picker is found, MinutesInterval falls back to 1. The picker then holds an index rather than a
 * minute, so UpdateTime divides the minute by the interval.
 */
using System;
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using Java.Lang;

namespace MidaTo.Android
{
	/// <summary>
	/// Midato time picker dialog.
	/// Android default dialog doesn't support minute interval.
	/// </summary>
	public class MidaToTimePickerDialog : TimePickerDialog
	{
		/// <summary>
		/// This value divides 60, so it must not be 0. For example, 15 gives four choices: 00, 15,
		/// 30 and 45.
		/// </summary>
		public int MinutesInterval = 1;

		private IOnTimeSetListener callback;
		private EventHandler<TimePickerDialog.TimeSetEventArgs> eventHandlerCallback;
		private View view;
		private NumberPicker minutesNumberPicker;

		public MidaToTimePickerDialog(
			Context context, 
			int theme, 
			IOnTimeSetListener callback, 
            int hourOfDay, 
			int minute, 
			bool is24HourView
		) : base(context, theme, callback, hourOfDay, minute, is24HourView)
		{
			this.callback = callback;
			Initialize();
		}

		public MidaToTimePickerDialog(
			Context context,
			int theme,
			EventHandler<TimePickerDialog.TimeSetEventArgs> callback,
			int hourOfDay,
			int minute,
			bool is24HourView
		) : base(context, theme, callback, hourOfDay, minute, is24HourView)
		{
			eventHandlerCallback = callback;
			Initialize();
		}

		public MidaToTimePickerDialog(
			Context context,
			IOnTimeSetListener callback,
			int hourOfDay,
			int minute,
			bool is24HourView
		) : base(context, callback, hourOfDay, minute, is24HourView)
		{
			this.callback = callback;
			Initialize();
		}

		public MidaToTimePickerDialog(
			Context context,
			EventHandler<TimePickerDialog.TimeSetEventArgs> callback,
			int hourOfDay,
			int minute,
			bool is24HourView
		) : base(context, callback, hourOfDay, minute, is24HourView)
		{
			eventHandlerCallback = callback;
			Initialize();
		}

		public MidaToTimePickerDialog(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		protected void Initialize()
		{
		}

		public override void OnClick(IDialogInterface dialog, int which)
		{
			// Clears focus from the kept view before the base handler reports the chosen time.
			if (view != null)
			{
				view.ClearFocus();
			}
			base.OnClick(dialog, which);
		}

		public override void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener)
		{
			base.SetOnKeyListener(onKeyListener);
		}

		public override void SetView(View view)
		{
			// Keeps the view so that Show and UpdateTime can search it for the minute picker.
			this.view = view; 
			base.SetView(view);
		}

		public override void Show()
		{ 
			SetupMinutePicker(view);
			base.Show();
		}

		public override void UpdateTime(int hourOfDay, int minutOfHour)
		{
			// The minute passed to base is 0, and the real minute is set afterwards as a picker
			// index. For example, 37 with an interval of 15 gives index 2, which is shown as "30".
			base.UpdateTime(hourOfDay, 0);
			SetupMinutePicker(view);
			((TimePicker)view).CurrentMinute = new Integer(minutOfHour / MinutesInterval);
		}

		/// <summary>
		/// The order of the two setters depends on the current label array. If the current array is
		/// shorter than needed, the labels are replaced before the maximum is raised. Otherwise the
		/// maximum is lowered before the labels are shortened. Either way the array covers the
		/// range between the two calls.
		/// </summary>
		private void SetupMinutePicker(View iView)
		{
			minutesNumberPicker = FindMinuteNumberPicker(iView as ViewGroup);
			if (minutesNumberPicker != null)
			{
				int displayingItems = 60 / MinutesInterval;
				minutesNumberPicker.MinValue = 0;
				var minutePickerDisplays = minutesNumberPicker.GetDisplayedValues();
				if (minutePickerDisplays != null && minutePickerDisplays.Length < displayingItems - 1)
				{
					minutesNumberPicker.SetDisplayedValues(GetDisplayedValues(displayingItems));
					minutesNumberPicker.MaxValue = displayingItems - 1; 
				}
				else
				{
					minutesNumberPicker.MaxValue = displayingItems - 1;
					minutesNumberPicker.SetDisplayedValues(GetDisplayedValues(displayingItems));
				}
			} 
			else 
			{
				MinutesInterval = 1;
			}
		}

		/// <summary>
		/// Builds zero-padded labels of i times the interval. For example, an interval of 20 gives
		/// "00", "20" and "40".
		/// </summary>
		private string[] GetDisplayedValues(int displayingItems)
		{
			string[] displayedValues = new string[displayingItems];
			for (int i = 0; i < displayingItems; i++) 
			{
				displayedValues[i] = (i * MinutesInterval).ToString("00");
			}
			return displayedValues;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		/// <summary>
		/// Searches the view tree depth first. A picker matches if its maximum is still 59, or if
		/// it has the same Id as the picker found earlier, whose maximum has since been reduced.
		/// </summary>
		private NumberPicker FindMinuteNumberPicker(ViewGroup viewGroup)
		{
			for (int i = 0; i < viewGroup.ChildCount; i++)
			{
				var child = viewGroup.GetChildAt(i);
				if (child is NumberPicker)
				{
					var numberPicker = (NumberPicker)child;
					if (numberPicker.MaxValue == 59 ||
						minutesNumberPicker != null && minutesNumberPicker.Id == numberPicker.Id)
					{
						return numberPicker;
					}
				} 
				if (child is ViewGroup)
				{
					var pickerFromChild = FindMinuteNumberPicker((ViewGroup)child);
					if (pickerFromChild != null)
					{
						return pickerFromChild;
					}
				}
			}
			return null;
		}
	}
}
