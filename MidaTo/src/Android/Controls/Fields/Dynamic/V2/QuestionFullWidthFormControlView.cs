/*
 * Renders a full-width question field that writes every edit back into its
 * QuestionFullWidthFormControl model. The base constructor inflates the full-width question layout
 * through InitializeContainer, which hooks TextChanged and caps the title at 500 characters. The
 * constructor then applies the model, picks the keyboard from the model's input type and sets the
 * hint last, using the regular font when the field is empty. SetSource fills the text before
 * InputValueCallback exists, so only changes made after construction reach the model. Unlike the
 * regular question view, the String keyboard keeps whatever input type the layout defines.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using global::Android.App;
using global::Android.Content;
using global::Android.Graphics;
using global::Android.Runtime;
using global::Android.Text;
using global::Android.Text.Method;
using global::Android.Views;
using global::Android.Widget;

using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.ViewModels;


namespace MidaTo.Android.Controls.Fields.Dynamic.V2
{
	public class QuestionFullWidthFormControlView : FormControlBaseView
	{
		#region Fields

		MidaToEditText valueEditText;

		#endregion

		#region Properties

		public string Value
		{
			get { return valueEditText.Text; }
			set
			{
				// Values are shown in bold; the Hint setter switches to the regular face only
				// while the field is empty.
				valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
				valueEditText.Text = value;
			}
		}
		
		public string Hint
		{
			get { return valueEditText.Hint; }
			set
			{
				if (String.IsNullOrEmpty(Value))
				{
					valueEditText.SetTypeface(FontsManager.arial, TypefaceStyle.Normal);
				}

				valueEditText.Hint = value;
			}
		}

		KeyboardTypes keyboardType;

		public KeyboardTypes KeyboardType
		{
			get
			{
				return keyboardType;
			}
			set
			{
				keyboardType = value;

				// String keeps the layout's input type and only sets a sentence-capitalising
				// listener; Decimal adds the decimal digits filter before switching to the numeric
				// keyboard; Integer restricts keys to digits.
				switch (keyboardType)
				{
					case KeyboardTypes.String:
						valueEditText.KeyListener = TextKeyListener.GetInstance(true, TextKeyListener.Capitalize.Sentences);
						valueEditText.TransformationMethod = null;
						break;
					case KeyboardTypes.Decimal:
                        valueEditText.AddInputFilter(new Filters.DecimalDigitsInputFilter(100, 2, true));
						valueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
						break;
					case KeyboardTypes.Integer:
						valueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
						valueEditText.TransformationMethod = new NumericKeyboardTransformationMethod();
						valueEditText.SetTypeface(FontsManager.arialBold, TypefaceStyle.Normal);
						valueEditText.KeyListener = global::Android.Text.Method.DigitsKeyListener.GetInstance("0123456789");
						break;
					default:
						break;
				}
			}
		}

		#endregion

		#region Life Cycle

		public QuestionFullWidthFormControlView(Context context, MidaTo.Shared.Models.Forms.ControlsV2.QuestionFullWidthFormControl source) : base(context)
		{
			SetSource(source);

			SetKeyboardType(source.InputType);

			// The "Enter" hint appears only for a required field on a form that is not yet
			// submitted.
			Hint = source.Required && !source.IsParentSubmitted ? LocalizationManager.Translate("Enter") : string.Empty;
		}

		protected override void InitializeContainer(int id)
		{
			base.InitializeContainer(Resource.Layout.QuestionFullWidthFormControl);

			valueEditText = FindViewById<MidaToEditText>(Resource.Id.value);
			valueEditText.TextChanged += ValueEditText_TextChanged;
			
			// Existing title filters are kept and the 500-character cap is appended to them.
			var titleFilters = titleTextView.GetFilters().ToList();

			if (titleFilters == null)
			{
				titleFilters = new List<IInputFilter>();
			}

			titleFilters.Add(new InputFilterLengthFilter(500));
			titleTextView.SetFilters(titleFilters.ToArray());
		}

		#endregion

		#region Events

		public Action<string> InputValueCallback;

		protected virtual void OnInputValueCallback(string result)
		{
			InputValueCallback?.Invoke(result);
		}

		private void ValueEditText_TextChanged(object sender, global::Android.Text.TextChangedEventArgs e)
		{
			// Sends the full current text on each change.
			OnInputValueCallback(valueEditText.Text);
		}

		#endregion

		void SetSource(MidaTo.Shared.Models.Forms.ControlsV2.QuestionFullWidthFormControl source)
		{
			SetModel(source);

			Value = source.Value;

			// After this assignment each edit replaces source.Value with the whole text.
			InputValueCallback = (result) =>
			{
				source.Value = result;
			};
		}

		void SetKeyboardType(MidaTo.Shared.Models.Forms.FormsInputType inputType)
		{
			// Text and Numeric are the only mapped types; anything else is treated as String.
			switch (inputType)
			{
				case MidaTo.Shared.Models.Forms.FormsInputType.Text:
					KeyboardType = KeyboardTypes.String;
					break;
				case MidaTo.Shared.Models.Forms.FormsInputType.Numeric:
					KeyboardType = KeyboardTypes.Decimal;
					break;
				default:
					KeyboardType = KeyboardTypes.String;
					break;
			}
		}
	}
}
