/*
 * Renders a text or numeric question field whose edits flow straight back into its
 * QuestionFormControl model. The base constructor inflates the question layout through
 * InitializeContainer, which also hooks TextChanged and caps the title at 500 characters. The
 * constructor then applies the model, chooses the keyboard from the model's input type and sets
 * the hint last. SetSource fills the text before assigning InputValueCallback, so the initial fill
 * is not written back to the model while every later change is.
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
	public class QuestionFormControlView : FormControlBaseView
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
				// Entered values use the bold face; the Hint setter switches to the regular face
				// only while the field is empty.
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

				// String allows free text with sentence capitalisation and clears any numeric
				// transformation; Decimal uses the numeric keyboard with a decimal digits filter;
				// Integer accepts digits only through its key listener even though the input type
				// still carries the decimal flag.
				switch (keyboardType)
				{
					case KeyboardTypes.String:
						valueEditText.InputType = InputTypes.ClassText;
						valueEditText.KeyListener = TextKeyListener.GetInstance(true, TextKeyListener.Capitalize.Sentences);
						valueEditText.TransformationMethod = null;
						break;
					case KeyboardTypes.Decimal:
						valueEditText.InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                        valueEditText.AddInputFilter(new Filters.DecimalDigitsInputFilter(100, 2, true));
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

		public QuestionFormControlView(Context context, MidaTo.Shared.Models.Forms.ControlsV2.QuestionFormControl source) : base(context)
		{
			SetSource(source);

			SetKeyboardType(source.InputType);

			// Only a required field on a form that is not yet submitted shows the "Enter" hint;
			// every other case gets an empty hint.
			Hint = source.Required && !source.IsParentSubmitted ? LocalizationManager.Translate("Enter") : string.Empty;
		}

		protected override void InitializeContainer(int id)
		{
            base.InitializeContainer(Resource.Layout.QuestionFormControl);

            valueEditText = FindViewById<MidaToEditText>(Resource.Id.value);
			valueEditText.TextChanged += ValueEditText_TextChanged;

			// Keeps any filters already on the title and appends the length cap instead of
			// replacing them.
			var titleFilters = titleTextView.GetFilters().ToList();

			if (titleFilters == null)
			{
				titleFilters = new List<IInputFilter>();
			}

			// Cuts the title at 500 characters.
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
			// Forwards the whole current text, not just the changed part, so the model always
			// holds the full value.
			OnInputValueCallback(valueEditText.Text);
		}

		#endregion

		void SetSource(MidaTo.Shared.Models.Forms.ControlsV2.QuestionFormControl source)
		{
			SetModel(source);

			Value = source.Value;

			// From here on every keystroke overwrites source.Value with the field's current text.
			InputValueCallback = (result) =>
			{
				source.Value = result;
			};
		}

		void SetKeyboardType(MidaTo.Shared.Models.Forms.FormsInputType inputType)
		{
			// Only Text and Numeric are mapped; any other input type falls back to String, and
			// Integer is never chosen here.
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
