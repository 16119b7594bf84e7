/*
 * Serializes a Form into JSON text by appending property names and values through the inherited
 * writer into a StringBuilder. Write picks one of two layouts: when the form has Elements it hands
 * each one to FormWriterHelper.WriteControl, otherwise it emits nine fixed arrays, FormData1 to
 * FormData9, with each entry written as one object whose fields come in a set order. Entries of
 * FormData2 to FormData8 also get a Pictures array built by WritePictures. The writer and the
 * fallback buffer come from EntityWriterBase, and OverrideWriter can replace the writer before
 * Write runs. No enclosing object is started or closed here, so the output is a run of properties
 * meant to sit inside an object opened and closed around the call.
 */
using System;
using System.Text;
using MidaTo.Shared.Models.Forms;
using MidaTo.Shared.Models.Forms.Controls;
using Newtonsoft.Json.Linq;

namespace MidaTo.Shared.EntityWriters
{
	/// <summary>
	/// Uses the writer and sb members inherited from EntityWriterBase; this class sets writer only
	/// through OverrideWriter and never sets sb.
	/// </summary>
	public class OfflineFormDataWriter : EntityWriterBase
	{
		/// <summary>
		/// The form to serialize, set once by the constructor and read on every Write call.
		/// </summary>
		private Form item;

		/// <summary>
		/// The ref only affects the read at construction: the field keeps the object the caller's
		/// variable pointed to then, so reassigning that variable later does not change what this
		/// writer serializes.
		/// </summary>
		public OfflineFormDataWriter(ref Form form)
		{
			this.item = form;
		}

		/// <summary>
		/// Appends to the builder and returns its whole text, so anything already in the builder
		/// before the call appears at the start of the result.
		/// </summary>
		public override string Write(ref StringBuilder stringBuilder)
		{
			// A null argument falls back to the inherited buffer; nothing here clears either
			// buffer, so repeated calls keep appending and each result includes the earlier
			// output.
			var builder = stringBuilder ?? this.sb;
			var i = 0;

			// The two layouts are exclusive: one element is enough to skip all nine FormData
			// arrays, and an empty Elements list writes all nine even when every one is empty, as
			// "FormData1": [] and so on.
			if (item.Elements.Count > 0)
			{
				writer.WritePropertyName(ref builder, "Elements");
				writer.StartArray(ref builder);
				for (int k = 0; k < item.Elements.Count; k++)
				{
					// The same builder and writer are passed by ref, so the helper's output lands
					// in the same text between this array's brackets.
					FormWriterHelper.WriteControl(item.Elements[k], ref builder, ref writer);
				}
				writer.EndArray(ref builder);
			}
			else {

				// From here the nine arrays are written in a fixed order, and inside each object
				// the properties also follow a fixed order that differs from array to array.
				writer.WritePropertyName(ref builder, "FormData1");
				writer.StartArray(ref builder);
				// The counter declared at the top is shared by all nine loops, so it is reset
				// before each one.
				i = 0;
				for (; i < item.FormData1.Count; i++)
				{
					// FormData1 entries get no Pictures, and their strings go to WriteValue as
					// they are, with no empty-to-null conversion.
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData1[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData1[i].Information);
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData1[i].DataId);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData1[i].Type);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData1[i].DefinitionId);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData1[i].Ordinal);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData2");
				writer.StartArray(ref builder);
				i = 0;
				for (; i < item.FormData2.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Text");
					// Empty and null Text both become JSON null, so a reader of the output cannot
					// tell them apart; for example, Text "" is written as "Text": null.
					if (string.IsNullOrEmpty(item.FormData2[i].Text))
					{
						writer.WriteNull(ref builder);
					}
					else
					{
						writer.WriteValue(ref builder, item.FormData2[i].Text);
					}
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData2[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData2[i].Information);
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData2[i].DataId);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData2[i].Type);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData2[i].DefinitionId);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData2[i].Ordinal);
					// Pictures is added inside the entry's object, after Ordinal and before the
					// object closes.
					WritePictures(ref builder, item.FormData2[i]);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData3");
				writer.StartArray(ref builder);
				i = 0;
				// Each FormData3 entry carries three checkbox values with their three labels, then
				// a Comment that is written as null when empty.
				for (; i < item.FormData3.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData3[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData3[i].Information);
					writer.WritePropertyName(ref builder, "CheckBox1Value");
					writer.WriteValue(ref builder, item.FormData3[i].CheckBox1Value);
					writer.WritePropertyName(ref builder, "CheckBox2Value");
					writer.WriteValue(ref builder, item.FormData3[i].CheckBox2Value);
					writer.WritePropertyName(ref builder, "CheckBox3Value");
					writer.WriteValue(ref builder, item.FormData3[i].CheckBox3Value);
					writer.WritePropertyName(ref builder, "CheckBox1Label");
					writer.WriteValue(ref builder, item.FormData3[i].CheckBox1Label);
					writer.WritePropertyName(ref builder, "CheckBox2Label");
					writer.WriteValue(ref builder, item.FormData3[i].CheckBox2Label);
					writer.WritePropertyName(ref builder, "CheckBox3Label");
					writer.WriteValue(ref builder, item.FormData3[i].CheckBox3Label);
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData3[i].DataId);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData3[i].Type);
					writer.WritePropertyName(ref builder, "ShowComment");
					writer.WriteValue(ref builder, item.FormData3[i].ShowComment);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData3[i].Ordinal);
					writer.WritePropertyName(ref builder, "Comment");
					if (string.IsNullOrEmpty(item.FormData3[i].Comment))
					{
						writer.WriteNull(ref builder);
					}
					else
					{
						writer.WriteValue(ref builder, item.FormData3[i].Comment);
					}
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData3[i].DefinitionId);
					// Here Pictures comes after DefinitionId, the last property of the entry.
					WritePictures(ref builder, item.FormData3[i]);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData4");
				writer.StartArray(ref builder);
				i = 0;
				// FormData4 entries hold a nested Options array, so every entry opens and closes
				// an inner array before its scalar fields.
				for (; i < item.FormData4.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Required");
					writer.WriteValue(ref builder, item.FormData4[i].Required);
					writer.WritePropertyName(ref builder, "Options");
					writer.StartArray(ref builder);
					// Each option becomes an object with Label, Ordinal, Id and Name; an entry
					// with no options still gets "Options": [].
					for (int j = 0; j < item.FormData4[i].Options.Count; j++)
					{
						writer.StartObject(ref builder);
						writer.WritePropertyName(ref builder, "Label");
						writer.WriteValue(ref builder, item.FormData4[i].Options[j].Label);
						writer.WritePropertyName(ref builder, "Ordinal");
						writer.WriteValue(ref builder, item.FormData4[i].Options[j].Ordinal);
						writer.WritePropertyName(ref builder, "Id");
						writer.WriteValue(ref builder, item.FormData4[i].Options[j].Id);
						writer.WritePropertyName(ref builder, "Name");
						writer.WriteValue(ref builder, item.FormData4[i].Options[j].Name);
						writer.EndObject(ref builder);
					}
					writer.EndArray(ref builder);
					// Pictures is written between Options and Label, so in this array it sits in
					// the middle of the object rather than at the end.
					WritePictures(ref builder, item.FormData4[i]);
					writer.WritePropertyName(ref builder, "Label");
					// Unlike FormData1 and FormData2, this array's Label and Information are
					// checked, so empty strings become null.
					if (!string.IsNullOrEmpty(item.FormData4[i].Label))
					{
						writer.WriteValue(ref builder, item.FormData4[i].Label);
					}
					else
					{
						writer.WriteNull(ref builder);
					}
					writer.WritePropertyName(ref builder, "Information");
					if (!string.IsNullOrEmpty(item.FormData4[i].Information))
					{
						writer.WriteValue(ref builder, item.FormData4[i].Information);
					}
					else
					{
						writer.WriteNull(ref builder);
					}
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData4[i].Type);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData4[i].Ordinal);
					// The nullable SelectedOptionId is written under the shorter name
					// SelectedOption, as its underlying value when set and as null otherwise.
					writer.WritePropertyName(ref builder, "SelectedOption");
					if (item.FormData4[i].SelectedOptionId != null)
					{
						writer.WriteValue(ref builder, item.FormData4[i].SelectedOptionId.Value);
					}
					else
					{
						writer.WriteNull(ref builder);
					}
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData4[i].DataId);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData4[i].DefinitionId);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData5");
				writer.StartArray(ref builder);
				i = 0;
				// FormData5 entries are tables: a Rows array, Pictures, a RowCount, seven column
				// labels, and then the scalar fields.
				for (; i < item.FormData5.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Rows");
					writer.StartArray(ref builder);

					// FillRowsData runs before Rows is read, and both the row loop and RowCount
					// below depend on the Rows it leaves behind.
					item.FormData5[i].FillRowsData();

					int index = 0;
					index = 0;

					// Each row writes DataId, DefinitionId and Ordinal, then Text1 to Text7, each
					// turned into null when empty.
					for (; index < item.FormData5[i].Rows.Count; index++)
					{
						writer.StartObject(ref builder);
						writer.WritePropertyName(ref builder, "DataId");
						writer.WriteValue(ref builder, item.FormData5[i].Rows[index].DataId);
						writer.WritePropertyName(ref builder, "DefinitionId");
						writer.WriteValue(ref builder, item.FormData5[i].Rows[index].DefinitionId);
						writer.WritePropertyName(ref builder, "Ordinal");
						writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Ordinal);
						writer.WritePropertyName(ref builder, "Text1");
						// For example, a row with Text1 "" and Text2 "A" is written as "Text1":
						// null, "Text2": "A".
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text1))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text1);
						}
						writer.WritePropertyName(ref builder, "Text2");
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text2))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text2);
						}
						writer.WritePropertyName(ref builder, "Text3");
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text3))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text3);
						}
						writer.WritePropertyName(ref builder, "Text4");
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text4))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text4);
						}
						writer.WritePropertyName(ref builder, "Text5");
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text5))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text5);
						}
						writer.WritePropertyName(ref builder, "Text6");
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text6))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text6);
						}
						writer.WritePropertyName(ref builder, "Text7");
						if (string.IsNullOrEmpty(item.FormData5[i].Rows[index].Text7))
						{
							writer.WriteNull(ref builder);
						}
						else
						{
							writer.WriteValue(ref builder, item.FormData5[i].Rows[index].Text7);
						}
						writer.EndObject(ref builder);
					}
					writer.EndArray(ref builder);
					WritePictures(ref builder, item.FormData5[i]);
					writer.WritePropertyName(ref builder, "RowCount");
					// RowCount is read after the loop from the same Rows list, so it equals the
					// length of the Rows array just written; three rows give "RowCount": 3.
					writer.WriteValue(ref builder, item.FormData5[i].Rows.Count);
					// j runs 1 to 7 and maps ColumnHeaderN to LabelN; for example, j = 3 reads
					// ColumnHeader3 and writes it as "Label3".
					for (int j = 1; j < 8; j++)
					{
						writer.WritePropertyName(ref builder, "Label" + j.ToString());

						// The lookup uses the entry's runtime type, and GetProperty returns null
						// when no public property has that name, so GetValue then throws
						// NullReferenceException; the type must expose ColumnHeader1 to
						// ColumnHeader7.
						var value = item.FormData5[i].GetType().GetProperty("ColumnHeader" + j.ToString()).GetValue(item.FormData5[i]);
						string stringValue = null;
						// Non-string header values are written as their ToString text, and a null
						// value or an empty string is written as JSON null.
						if (value != null)
						{
							stringValue = value.ToString();
						}

						if (!string.IsNullOrEmpty(stringValue))
						{
							writer.WriteValue(ref builder, stringValue);
						}
						else
						{
							writer.WriteNull(ref builder);
						}
					}
					// Information is null-checked here too, so an empty string becomes null.
					writer.WritePropertyName(ref builder, "Information");
					var information = item.FormData5[i].Information;
					if (!string.IsNullOrEmpty(information))
					{
						writer.WriteValue(ref builder, information);
					}
					else
					{
						writer.WriteNull(ref builder);
					}
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData5[i].DefinitionId);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData5[i].Type);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData5[i].Ordinal);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData6");
				writer.StartArray(ref builder);
				i = 0;
				// FormData6 entries combine one checkbox with a Text field that is written as null
				// when empty, and their Pictures come last.
				for (; i < item.FormData6.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "CheckBoxValue");
					writer.WriteValue(ref builder, item.FormData6[i].CheckBoxValue);
					writer.WritePropertyName(ref builder, "CheckBoxLabel");
					writer.WriteValue(ref builder, item.FormData6[i].CheckBoxLabel);
					writer.WritePropertyName(ref builder, "Text");
					if (string.IsNullOrEmpty(item.FormData6[i].Text))
					{
						writer.WriteNull(ref builder);
					}
					else
					{
						writer.WriteValue(ref builder, item.FormData6[i].Text);
					}
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData6[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData6[i].Information);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData6[i].Type);
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData6[i].DataId);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData6[i].Ordinal);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData6[i].DefinitionId);
					WritePictures(ref builder, item.FormData6[i]);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData7");
				writer.StartArray(ref builder);
				i = 0;
				// FormData7 entries are written with every string taken as it is, then their
				// Pictures.
				for (; i < item.FormData7.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Instruction");
					writer.WriteValue(ref builder, item.FormData7[i].Instruction);
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData7[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData7[i].Information);
					writer.WritePropertyName(ref builder, "CheckBoxLabel");
					writer.WriteValue(ref builder, item.FormData7[i].CheckBoxLabel);
					writer.WritePropertyName(ref builder, "CheckBoxValue");
					writer.WriteValue(ref builder, item.FormData7[i].CheckBoxValue);
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData7[i].DataId);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData7[i].DefinitionId);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData7[i].Ordinal);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData7[i].Type);
					WritePictures(ref builder, item.FormData7[i]);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData8");
				writer.StartArray(ref builder);
				i = 0;
				// FormData8 uses the same shape and order as FormData2: Text as null when empty,
				// then the plain fields, then Pictures.
				for (; i < item.FormData8.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "Text");
					if (string.IsNullOrEmpty(item.FormData8[i].Text))
					{
						writer.WriteNull(ref builder);
					}
					else
					{
						writer.WriteValue(ref builder, item.FormData8[i].Text);
					}
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData8[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData8[i].Information);
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData8[i].DataId);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData8[i].Type);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData8[i].DefinitionId);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData8[i].Ordinal);
					WritePictures(ref builder, item.FormData8[i]);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);

				writer.WritePropertyName(ref builder, "FormData9");
				writer.StartArray(ref builder);
				i = 0;
				// FormData9 entries write Hours and Km as strings, each null when empty, and they
				// get no Pictures array.
				for (; i < item.FormData9.Count; i++)
				{
					writer.StartObject(ref builder);
					writer.WritePropertyName(ref builder, "LabelHours");
					writer.WriteValue(ref builder, item.FormData9[i].LabelHours);
					writer.WritePropertyName(ref builder, "Hours");
					if (string.IsNullOrEmpty(item.FormData9[i].Hours))
					{
						writer.WriteNull(ref builder);
					}
					else
					{
						writer.WriteValue(ref builder, item.FormData9[i].Hours);
					}
					writer.WritePropertyName(ref builder, "LabelKm");
					writer.WriteValue(ref builder, item.FormData9[i].LabelKm);
					writer.WritePropertyName(ref builder, "Km");
					if (string.IsNullOrEmpty(item.FormData9[i].Km))
					{
						writer.WriteNull(ref builder);
					}
					else
					{
						writer.WriteValue(ref builder, item.FormData9[i].Km);
					}
					writer.WritePropertyName(ref builder, "DataId");
					writer.WriteValue(ref builder, item.FormData9[i].DataId);
					writer.WritePropertyName(ref builder, "DefinitionId");
					writer.WriteValue(ref builder, item.FormData9[i].DefinitionId);
					writer.WritePropertyName(ref builder, "Type");
					writer.WriteValue(ref builder, item.FormData9[i].Type);
					writer.WritePropertyName(ref builder, "Ordinal");
					writer.WriteValue(ref builder, item.FormData9[i].Ordinal);
					writer.WritePropertyName(ref builder, "Label");
					writer.WriteValue(ref builder, item.FormData9[i].Label);
					writer.WritePropertyName(ref builder, "Information");
					writer.WriteValue(ref builder, item.FormData9[i].Information);
					writer.EndObject(ref builder);
				}
				writer.EndArray(ref builder);
			}
			// The return covers the whole builder, not just what this call added.
			return builder.ToString();
		}

		/// <summary>
		/// Writes a Pictures property with one object per image in the entry's Images list,
		/// appended into the object the caller has open.
		/// </summary>
		private void WritePictures(ref StringBuilder builder, DefinitionWithImages formDefinition)
		{
			writer.WritePropertyName(ref builder, "Pictures");
			writer.StartArray(ref builder);
			// An empty Images list still writes "Pictures": [], so every entry that calls this has
			// the property.
			for (int i = 0; i < formDefinition.Images.Count; i++)
			{
				writer.StartObject(ref builder);
				writer.WritePropertyName(ref builder, "Accuracy");
				// Accuracy, Altitude, Latitude and Longitude are nullable: each is written as its
				// value when set and as JSON null otherwise, so the property is always present.
				if (formDefinition.Images[i].Accuracy != null)
				{
					writer.WriteValue(ref builder, formDefinition.Images[i].Accuracy.Value);
				}
				else
				{
					writer.WriteNull(ref builder);
				}
				writer.WritePropertyName(ref builder, "Altitude");
				if (formDefinition.Images[i].Altitude != null)
				{
					writer.WriteValue(ref builder, formDefinition.Images[i].Altitude.Value);
				}
				else
				{
					writer.WriteNull(ref builder);
				}
				writer.WritePropertyName(ref builder, "Latitude");
				if (formDefinition.Images[i].Latitude != null)
				{
					writer.WriteValue(ref builder, formDefinition.Images[i].Latitude.Value);
				}
				else
				{
					writer.WriteNull(ref builder);
				}
				writer.WritePropertyName(ref builder, "Longitude");
				if (formDefinition.Images[i].Longitude != null)
				{
					writer.WriteValue(ref builder, formDefinition.Images[i].Longitude.Value);
				}
				else
				{
					writer.WriteNull(ref builder);
				}
				writer.WritePropertyName(ref builder, "Url");
				// Url is passed to WriteValue as it is, with no empty-to-null conversion.
				writer.WriteValue(ref builder, formDefinition.Images[i].Url);
				writer.EndObject(ref builder);
			}
			writer.EndArray(ref builder);
		}

		/// <summary>
		/// Replaces the inherited writer for all later calls on this instance; it must run before
		/// Write, since Write and WritePictures read the writer field each time they emit a token.
		/// </summary>
		internal void OverrideWriter(ref CustomJsonWriter writer)
		{
			this.writer = writer;
		}
	}
}
