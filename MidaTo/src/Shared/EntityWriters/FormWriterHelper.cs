/*
 * Writes the answers of form controls as JSON objects into a builder and CustomJsonWriter that the
 * caller supplies by reference. WriteControl is the entry point: it writes the shared identifiers
 * through WriteBase, then picks one type-specific writer by ControlType. Most of those writers
 * nest their data in a "Settings" object, while the question controls write a flat "TextBoxValue".
 * Each type-specific writer casts the control with as, so the control's class must match its
 * ControlType or the first member access throws. Pictures are included only while the static
 * application state is offline.
 */
using System.Globalization;
using System.Text;
using MidaTo.Shared.Models;
using Newtonsoft.Json;
using MidaTo.Shared.Models.Forms.ControlsV2;
using MidaTo.Shared.Models.Machines;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.EntityWriters
{
	public static class FormWriterHelper
	{
		/// <summary>
		/// Description and Headline controls produce no output at all, not even an empty object, so
		/// the caller's surrounding array simply has fewer entries. Any other type gets an object
		/// opened here and closed below, and a type with no case gets only the base fields.
		/// </summary>
		public static void WriteControl(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			if (control.ControlType == FormControlType.Description || control.ControlType == FormControlType.Headline)
				return;

			writer.StartObject(ref sb);
			if (control != null)
			{
				WriteBase(control, ref sb, ref writer);

				switch (control.ControlType)
				{
					case FormControlType.Checkbox:
					case FormControlType.Radio:
						WriteCheckbox(control, ref sb, ref writer);
						break;

					case FormControlType.Datetime:
						WriteDatetime(control, ref sb, ref writer);
						break;

					case FormControlType.Dropdown:
						WriteDropDown(control, ref sb, ref writer);
						break;

					case FormControlType.Machine:
						WriteMachine(control, ref sb, ref writer);
						break;

					case FormControlType.MachinesList:
						WriteMachinesList(control, ref sb, ref writer);
						break;

					case FormControlType.ProjectsList:
						WriteProjectsList(control, ref sb, ref writer);
						break;

					case FormControlType.Question:
						WriteQuestion(control, ref sb, ref writer);
						break;

					case FormControlType.QuestionFullWidth:
						WriteQuestionFullWidth(control, ref sb, ref writer);
						break;

					case FormControlType.Signature:
						WriteSignature(control, ref sb, ref writer);
						break;

					case FormControlType.Table:
						WriteTable(control, ref sb, ref writer);
						break;

					case FormControlType.EmployeeList:
						WriteEmployeeList(control, ref sb, ref writer);
						break;

					default:
						break;
				}
			}
			writer.EndObject(ref sb);
		}

		/// <summary>
		/// Writes three identifiers: the control's saved data id goes out as "Id", while the
		/// control's own Id goes out as "FormControlId".
		/// </summary>
		public static void WriteBase(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Id");
			writer.WriteValue(ref sb, control.FormControlDataId);
			writer.WritePropertyName(ref sb, "FormControlId");
			writer.WriteValue(ref sb, control.Id);
			writer.WritePropertyName(ref sb, "FormDataId");
			writer.WriteValue(ref sb, control.FormDataId);

			//Pictures from base Control class
			if(ViewModelBase.AppState == Models.ApplicationState.Offline)
			{
				// ViewModelBase.AppState is read at write time, so the same control serializes
				// with or without Pictures depending on the current state.
				WritePictures(control, ref sb, ref writer);
			}
		}

		/// <summary>
		/// Writes a Pictures array with one object per image, in list order. Each of the four
		/// location readings is null when missing, and the Url is written as is; an empty image
		/// list gives an empty array.
		/// </summary>
		public static void WritePictures(IImageContainer control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			//Send picture links as well!
			writer.WritePropertyName(ref sb, "Pictures");
			writer.StartArray(ref sb);
			for (int i = 0; i < control.Images.Count; i++)
			{

				writer.StartObject(ref sb);
				writer.WritePropertyName(ref sb, "Accuracy");
				if (control.Images[i].Accuracy != null)
				{
					writer.WriteValue(ref sb, control.Images[i].Accuracy.Value);
				}
				else
				{
					writer.WriteNull(ref sb);
				}

				writer.WritePropertyName(ref sb, "Altitude");
				if (control.Images[i].Altitude != null)
				{
					writer.WriteValue(ref sb, control.Images[i].Altitude.Value);
				}
				else
				{
					writer.WriteNull(ref sb);
				}

				writer.WritePropertyName(ref sb, "Latitude");
				if (control.Images[i].Latitude != null)
				{
					writer.WriteValue(ref sb, control.Images[i].Latitude.Value);
				}
				else
				{
					writer.WriteNull(ref sb);
				}

				writer.WritePropertyName(ref sb, "Longitude");
				if (control.Images[i].Longitude != null)
				{
					writer.WriteValue(ref sb, control.Images[i].Longitude.Value);
				}
				else
				{
					writer.WriteNull(ref sb);
				}

				writer.WritePropertyName(ref sb, "Url");
				writer.WriteValue(ref sb, control.Images[i].Url);
				writer.EndObject(ref sb);
			}
			writer.EndArray(ref sb);
		}

		/// <summary>
		/// Settings is normally an object, but online with SignatureId 0 it is written as an empty
		/// string and the method returns early. Offline, the object is written even when
		/// SignatureId is 0.
		/// </summary>
		public static void WriteSignature(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			//Settings Json object
			writer.WritePropertyName(ref sb, "Settings");

			//Settings for object
			var sigControl = control as SignatureFormControl;

			//If no saved signature and online = write empty settings
			if (sigControl.SignatureId == 0 && ViewModelBase.AppState == Models.ApplicationState.Online)
			{
				writer.WriteValue(ref sb, string.Empty);
				return;
			}

			writer.StartObject(ref sb);

			writer.WritePropertyName(ref sb, "Name");
			if (!string.IsNullOrEmpty(sigControl.Name))
			{
				writer.WriteValue(ref sb, sigControl.Name);
			}
			else
			{
				writer.WriteNull(ref sb);
			}

			writer.WritePropertyName(ref sb, "Email");
			// Email is always null here, whatever the control holds.
			writer.WriteNull(ref sb);

			writer.WritePropertyName(ref sb, "SignatureId");
			writer.WriteValue(ref sb, sigControl.SignatureId);

			writer.WritePropertyName(ref sb, "Url");
			if (!string.IsNullOrEmpty(sigControl.Url))
			{
				writer.WriteValue(ref sb, sigControl.Url);
			}
			else
			{
				writer.WriteNull(ref sb);
			}

			writer.EndObject(ref sb);
		}

		/// <summary>
		/// Writes Settings.Rows as an array of arrays, one inner array per row starting from index
		/// 1, so the row at index 0 is never written and four rows give three inner arrays.
		/// Disabled cells are skipped, so an inner array can hold fewer values than its row has
		/// cells.
		/// </summary>
		public static void WriteTable(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			//Settings for object
			var tableControl = control as TableFormControl;

			//Settings Json object
			writer.WritePropertyName(ref sb, "Settings");
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "Rows");
			writer.StartArray(ref sb);

			for (int r = 1; r < tableControl.Rows.Count; r++)
			{
				writer.StartArray(ref sb);
				for (int c = 0; c < tableControl.Rows[r].Cells.Count; c++)
				{
					TableCellControl cell = tableControl.Rows[r].Cells[c];
					if (cell.IsEnabled)
					{
						writer.WriteValue(ref sb, cell.Value);
					}
				}
				writer.EndArray(ref sb);
			}

			writer.EndArray(ref sb);
			writer.EndObject(ref sb);
		}

		/// <summary>
		/// The text goes directly under TextBoxValue with no Settings object; null or empty text
		/// becomes JSON null.
		/// </summary>
		public static void WriteQuestion(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "TextBoxValue");

			if (string.IsNullOrEmpty((control as QuestionFormControl).Value))
			{
				writer.WriteNull(ref sb);
			}
			else
			{
				writer.WriteValue(ref sb, (control as QuestionFormControl).Value);
			}
		}

		/// <summary>
		/// Same shape as WriteQuestion, for the full-width control class.
		/// </summary>
		public static void WriteQuestionFullWidth(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "TextBoxValue");

			if (string.IsNullOrEmpty((control as QuestionFullWidthFormControl).Value))
			{
				writer.WriteNull(ref sb);
			}
			else
			{
				writer.WriteValue(ref sb, (control as QuestionFullWidthFormControl).Value);
			}
		}

		public static void WriteMachine(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Settings");
			writer.StartObject(ref sb);
			var machineControl = control as MachineTimeDistanceFormControl;

			writer.WritePropertyName(ref sb, "Kilometers");
			// double.MinValue marks an unset reading and is sent as null. Values are sent as
			// strings in the invariant culture's format, e.g. 12.5 becomes "12.5".
			if (machineControl.ValueDistance == double.MinValue)
			{
				writer.WriteNull(ref sb);
			}
			else
			{
				writer.WriteValue(ref sb, machineControl.ValueDistance.ToString(CultureInfo.InvariantCulture));
			}

			writer.WritePropertyName(ref sb, "Hours");
			if (machineControl.ValueTime == double.MinValue)
			{
				writer.WriteNull(ref sb);
			}
			else
			{
				writer.WriteValue(ref sb, machineControl.ValueTime.ToString(CultureInfo.InvariantCulture));
			}
			writer.EndObject(ref sb);
		}

		/// <summary>
		/// The selected item's Id is sent as a string, so 7 becomes "7"; with no selection the
		/// value is null.
		/// </summary>
		public static void WriteDropDown(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Settings");
			writer.StartObject(ref sb);
			var ddControl = control as DropdownFormControl;

			writer.WritePropertyName(ref sb, "SelectedValue");
			if (ddControl.SelectedItem == null)
				writer.WriteNull(ref sb);
			else
				writer.WriteValue(ref sb, ddControl.SelectedItem.Id.ToString());

			writer.EndObject(ref sb);
		}

		public static void WriteCheckbox(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Settings");
			writer.StartObject(ref sb);
			var cbControl = control as CheckBoxFormControl;

			// CombiText sends every BoolControls state, in order, as CheckboxValues. Other types
			// send only the first state as IsChecked, so BoolControls must hold at least one
			// entry.
			if (cbControl.CheckboxType == CheckboxType.CombiText)
			{
				writer.WritePropertyName(ref sb, "CheckboxValues");
				writer.StartArray(ref sb);

				foreach (var boolControl in cbControl.BoolControls)
				{
					writer.WriteValue(ref sb, boolControl.IsChecked);
				}
				writer.EndArray(ref sb);
			}
			else
			{
				writer.WritePropertyName(ref sb, "IsChecked");
				writer.WriteValue(ref sb, cbControl.BoolControls[0].IsChecked);
			}

			// The comment goes out only when ShowComment is set, under "Text" for CombiText and
			// "CommentText" otherwise, with empty text sent as null.
			if (cbControl.ShowComment)
			{
				var commentPropertyName = cbControl.CheckboxType == CheckboxType.CombiText ? "Text" : "CommentText";
				writer.WritePropertyName(ref sb, commentPropertyName);
				if (string.IsNullOrEmpty(cbControl.Comment))
					writer.WriteNull(ref sb);
				else
					writer.WriteValue(ref sb, cbControl.Comment);
			}

			writer.EndObject(ref sb);
		}

		public static void WriteMachinesList(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Settings");

			writer.StartObject(ref sb);

			var mlFormControl = control as MachinesMultiListFormsControl;

			writer.WritePropertyName(ref sb, "SelectedMachineId");

			// SelectedMachineId falls back to the first item when no machine is set. It is written
			// as a string, or as "" when there is neither.
			Machine defaultMachine = mlFormControl.Machine;
			var items = mlFormControl.Items;

			if (defaultMachine == null && items != null && items.Count > 0)
				defaultMachine = items[0];
			
			writer.WriteValue(ref sb, defaultMachine == null ? "" : defaultMachine.Id.ToString());

			writer.WritePropertyName(ref sb, "SelectedMachines");
			writer.StartArray(ref sb);
			// Every item is listed by its numeric Id; a null or empty list gives an empty array.
			if (items != null && items.Count > 0)
			{
				for (int i = 0; i < items.Count; i++)
				{
					writer.WriteValue(ref sb, items[i].Id);
				}
			}
			writer.EndArray(ref sb);

			writer.EndObject(ref sb);
		}

		public static void WriteProjectsList(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Settings");

			writer.StartObject(ref sb);

			var mlFormControl = control as ProjectsListFormControl;

			// Ids are sent as strings, with "" rather than null when nothing is selected.
			writer.WritePropertyName(ref sb, "SelectedProjectId");
			writer.WriteValue(ref sb, mlFormControl.Project == null ? "" : mlFormControl.Project.Id.ToString());

			writer.WritePropertyName(ref sb, "SelectedSubProjectId");
			writer.WriteValue(ref sb, mlFormControl.SubProject == null ? "" : mlFormControl.SubProject.Id.ToString());

			writer.EndObject(ref sb);
		}


		public static void WriteDatetime(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			var dtControl = control as DateTimePickerFormControl;
			writer.WritePropertyName(ref sb, "Settings");
			writer.StartObject(ref sb);
			writer.WritePropertyName(ref sb, "DateValue");

			// Only the date part is kept and the time is forced to midnight, so day 9 of month 3
			// ends in "-03-09T00:00:00".
			if (dtControl.DateValue != null)
			{
				var value = dtControl.DateValue.Value;
				var dateTimeValue = string.Format("{0:0000}-{1:00}-{2:00}T{3:00}:{4:00}:{5:00}", value.Year, value.Month, value.Day, 0, 0, 0);
				writer.WriteValue(ref sb, dateTimeValue);
			}
			else
			{
				writer.WriteNull(ref sb);
			}

			writer.WritePropertyName(ref sb, "TimeValue");
			// TimeValue keeps hours and minutes and always sends zero seconds, so 14:35:50 becomes
			// "14:35:00".
			if (dtControl.TimeValue != null)
			{
				var value = dtControl.TimeValue.Value;
				var dateTimeValue = string.Format("{0:00}:{1:00}:{2:00}", value.Hours, value.Minutes, 0);
				writer.WriteValue(ref sb, dateTimeValue);
			}
			else
			{
				writer.WriteNull(ref sb);
			}

			writer.EndObject(ref sb);
		}

		/// <summary>
		/// Every item in the list is sent by AlternativeId under SelectedEmployee, with no check
		/// for a selection flag.
		/// </summary>
		public static void WriteEmployeeList(FormControlBase control, ref StringBuilder sb, ref CustomJsonWriter writer)
		{
			writer.WritePropertyName(ref sb, "Settings");
			writer.StartObject(ref sb);
			var mlControl = control as EmployeeListFormControl;

			writer.WritePropertyName(ref sb, "SelectedEmployee");
			writer.StartArray(ref sb);
			for (int i = 0; i < mlControl.Items.Count; i++)
			{
				writer.WriteValue(ref sb, mlControl.Items[i].AlternativeId);
			}
			writer.EndArray(ref sb);
			writer.EndObject(ref sb);
		}
	}
}
