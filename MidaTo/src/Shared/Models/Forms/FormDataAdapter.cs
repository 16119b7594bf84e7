/*
 * Converts a filled-in field definition into a control model that carries the entered values.
 * These are text, checkbox states, the selected dropdown id, machine hours and kilometres, table
 * cell contents and attached images. Transform dispatches on control type like the layout adapter,
 * but it has no title case, so headline definitions yield null. GetBase sets the model Id to the
 * definition's data id and FormControlId to its definition id, the reverse of the layout adapter's
 * mapping.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Shared.Models.Forms
{
    public class FormDataAdapter
    {
        public FormDataAdapter()
        {
        }

        public FormControlBase Transform(DefinitionBase definition)
        {
            // Null for a null definition and for any type not listed, titles included.
            FormControlBase r = null;
            if (definition != null)
            {
                switch (definition.ContolType)
                {
                    case DefinitionType.SDCheckbox:
                        r = GetCheckbox(definition);
                        break;
                    case DefinitionType.SDCheckboxWithExtraDescription:
                        r = GetCheckbox(definition);
                        break;
                    case DefinitionType.SDCheckboxWithTextInput:
                        r = GetCheckbox(definition);
                        break;
                    case DefinitionType.SDDropdown:
                        r = GetDropDown(definition);
                        break;
                    case DefinitionType.SDMachine:
                        r = GetMachine(definition);
                        break;
                    case DefinitionType.SDMultilineTextInput:
                        r = GetFullWidthQuestion(definition);
                        break;
                    case DefinitionType.SDSingleLineText:
                        r = GetQuestion(definition);
                        break;
                    case DefinitionType.SDTable:
                        r = GetTable(definition);
                        break;
                    case DefinitionType.SDSignature:
                        r = GetSignature(definition);
                        break;
                }
            }
            return r;
        }

        /// <summary>
        /// Signatures carry only the base fields, including images when the definition holds any,
        /// plus an empty meta.
        /// </summary>
        private FormControlBase GetSignature(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();
            model.MetaData = meta;

            return new SignatureFormControl(model);
        }

        private FormControlBase GetTable(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var tableDef = definition as SDTable;
            // If the cast fails, no MetaData is set, but a table control is still returned.
            if (tableDef != null)
            {
                var meta = new FormControlMeta();
                model.MetaData = meta;

                // BuildTable and FillRowsData both run first, and the grid below is read from the
                // rows only after both calls.
                tableDef.BuildTable();
                tableDef.FillRowsData();
                // The grid is sized by the first row's item count. Rows with more items would
                // overflow the array index, and an empty Rows list gives an empty grid.
                meta.Rows = new string[tableDef.Rows.Count, tableDef.Rows.Count > 0 ? tableDef.Rows[0].Items.Count : 0];
                for (var i = 0; i < tableDef.Rows.Count; i++)
                {
                    for (var z = 0; z < tableDef.Rows[i].Items.Count; z++)
                    {
                        // Each item lands at [row, item index]; two rows with items ("a", "b") and
                        // ("c", "d") give Rows[0,1] = "b" and Rows[1,0] = "c".
                        meta.Rows[i, z] = tableDef.Rows[i].Items[z];
                    }
                }
            }

            return new TableFormControl(model);
        }

        private FormControlBase GetQuestion(DefinitionBase definition)
        {
            var model = GetBase(definition);
            // Only the entered text is copied; no MetaData is attached for text questions.
            var question = definition as SDSingleLineText;
            if (question != null)
            {
                model.TextBoxValue = question.Text;
            }
            return new QuestionFormControl(model);
        }
        private FormControlBase GetFullWidthQuestion(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var question = definition as SDMultilineTextInput;
            if (question != null)
            {
                model.TextBoxValue = question.Text;
            }
            return new QuestionFullWidthFormControl(model);
        }

        private FormControlBase GetMachine(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();

            var machine = definition as SDMachine;
            // Values are copied only when the cast succeeds; otherwise the meta stays empty.
            if (machine != null)
            {
                meta.Kilometers = machine.Km;
                meta.Hours = machine.Hours;
            }

            model.MetaData = meta;
            return new MachineTimeDistanceFormControl(model);
        }

        private FormControlBase GetDropDown(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();

            var sdDropdown = definition as SDDropdown;
            if (sdDropdown != null && sdDropdown.SDSelectedOption != null)
            {
                // The selected option's Id is stored as text, so Id 7 becomes "7"; with no
                // selection SelectedValue stays unset.
                meta.SelectedValue = sdDropdown.SDSelectedOption.Id.ToString();
            }

            model.MetaData = meta;
            return new DropdownFormControl(model);
        }

        private FormControlBase GetCheckbox(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();

            var sdCheckbox = definition as SDCheckbox;
            if (sdCheckbox != null)
            {
                // A value is added only where its label is non-null, mirroring the label array
                // built by FormControlAdapter so that index i in both refers to the same checkbox.
                // For example, labels ("Yes", null, "No") with values (true, true, false) give
                // [true, false].
                var checkBoxValues = new List<bool>();
                if (sdCheckbox.CheckBox1Label != null)
                {
                    checkBoxValues.Add(sdCheckbox.CheckBox1Value);
                }
                if (sdCheckbox.CheckBox2Label != null)
                {
                    checkBoxValues.Add(sdCheckbox.CheckBox2Value);
                }
                if (sdCheckbox.CheckBox3Label != null)
                {
                    checkBoxValues.Add(sdCheckbox.CheckBox3Value);
                }
                meta.CheckboxValues = checkBoxValues.ToArray();
                meta.ShowComment = sdCheckbox.ShowComment;
            }

            var sdCheckboxes = definition as SDCheckboxWithExtraDescription;
            if (sdCheckboxes != null)
            {
                meta.Description = sdCheckboxes.Instruction;
                meta.CheckboxValues = new[] {sdCheckboxes.CheckBoxValue};
            }

            var textInput = definition as SDCheckboxWithTextInput;
            if (textInput != null)
            {
                // For the text-input variant, the typed text goes into CommentText alongside the
                // single checkbox state.
                meta.CommentText = textInput.Text;
                meta.CheckboxValues = new[] { textInput.CheckBoxValue };
            }

            model.MetaData = meta;
            return new CheckBoxFormControl(model);
        }
        
        public FormControlBase GetBase(DefinitionBase def)
        {
            if (def == null)
                return null;

            var model = new FormControlBase();
            model.Id = def.DataId;
            model.FormControlId = def.DefinitionId;
            // Images are attached only for definitions that implement IImageContainer; other
            // definitions leave Images untouched.
            if (def is IImageContainer)
            {
                model.Images = (def as IImageContainer).Images;
            }
            return model;
        }
    }
}
