/*
 * Converts a stored field definition into the control model that lays out an empty form field.
 * That model carries the label, ordering and required flag, plus type-specific layout data such as
 * column labels, dropdown options or checkbox labels. Transform switches on the definition's
 * control type and hands it to one Get method. Each Get method starts from GetBase, attaches a
 * FormControlMeta where it needs one, and wraps the model in a concrete control type. Here the
 * base model's Id is the definition id and FormDataId is the data id.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.DTO;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using System.Collections.Generic;
using System.Linq;

namespace MidaTo.Shared.Models.Forms
{
    public class FormControlAdapter
    {
        public FormControlAdapter()
        {
        }

        public FormControlBase Transform(DefinitionBase definition)
        {
            // Stays null for a null definition or for any control type not listed below.
            FormControlBase r = null;
            if (definition != null)
            {
                switch (definition.ContolType)
                {
                    case DefinitionType.SDTitle:
                        r = GetHeadline(definition);
                        break;
                    case DefinitionType.SDCheckbox:
                        r = GetCheckbox(definition);
                        break;
                    // All three checkbox variants go through one method, which tells them apart by
                    // trying a cast to each subtype.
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

        private FormControlBase GetSignature(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();
            model.Required = (definition as SDSignature).Required;
            model.MetaData = meta;
            return new SignatureFormControl(model);
        }

        private FormControlBase GetTable(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();

            var tableDef = definition as SDTable;
            // When the definition lists no rows but has a positive RowCount, that many empty rows
            // are added to the definition itself before BuildTable runs, so this call changes the
            // passed-in object.
            if (tableDef.Rows.Count == 0 && tableDef.RowCount > 0)
            {
                for (var i = 0; i < tableDef.RowCount; i++)
                {
                    tableDef.Rows.Add(new SDRow());
                }
            }
            tableDef.BuildTable();

            // Column labels come from the first row's cells, and the counts are stored as strings.
            // For example, 3 rows whose first row has cells "Part" and "Qty" give ColumnCount "2",
            // RowCount "3" and Columns ["Part", "Qty"]. With no rows these meta fields are left
            // unset.
            if (tableDef.Rows.Count > 0)
            {
                var columns = tableDef.Rows[0].Cells;

                meta.ColumnCount = columns.Count.ToString();
                meta.RowCount = tableDef.Rows.Count.ToString();

                meta.Columns = new string[columns.Count];
                for (var i = 0; i < columns.Count; i++)
                {
                    meta.Columns[i] = columns[i].Label;
                }
            }

            model.MetaData = meta;
            return new TableFormControl(model);
        }

        private FormControlBase GetQuestion(DefinitionBase definition)
        {
            var model = GetBase(definition);
            model.MetaData = new FormControlMeta();
            model.Required = (definition as SDSingleLineText).Required;

            return new QuestionFormControl(model);
        }
        private FormControlBase GetFullWidthQuestion(DefinitionBase definition)
        {
            var model = GetBase(definition);
            model.MetaData = new FormControlMeta();
            model.Required = (definition as SDMultilineTextInput).Required;

            return new QuestionFullWidthFormControl(model);
        }

        private FormControlBase GetMachine(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();

            var machine = definition as SDMachine;
            // If the cast fails, the control still gets a meta, just without hour and kilometre
            // labels.
            if (machine != null)
            {
                meta.LabelHours = machine.LabelHours;
                meta.LabelKilometers = machine.LabelKm;
            }

            model.MetaData = meta;
            return new MachineTimeDistanceFormControl(model);
        }

        private FormControlBase GetDropDown(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();

            var sdDropdown = definition as SDDropdown;
            if (sdDropdown != null)
            {
                // Each option takes the item's Name as Label and its Id as Rank, the same Id that
                // FormDataAdapter writes out as SelectedValue.
                meta.Options =
                    sdDropdown.Collection.Select(x => new IntControl() {Label = x.Name, Rank = x.Id}).ToList();
            }

            model.Required = sdDropdown.Required;

            model.MetaData = meta;
            return new DropdownFormControl(model);
        }

        private FormControlBase GetCheckbox(DefinitionBase definition)
        {
            var model = GetBase(definition);
            var meta = new FormControlMeta();
            // CheckboxList is the default type and is kept when only the plain checkbox cast
            // succeeds.
            var checkboxType = CheckboxType.CheckboxList;

            var sdCheckbox = definition as SDCheckbox;
            if (sdCheckbox != null)
            {
                var checkboxes = new List<string>();
                // Null labels are skipped, so the array holds zero to three entries; labels "Yes",
                // null, "No" give ["Yes", "No"].
                if (sdCheckbox.CheckBox1Label != null)
                {
                    checkboxes.Add(sdCheckbox.CheckBox1Label);
                }
                if (sdCheckbox.CheckBox2Label != null)
                {
                    checkboxes.Add(sdCheckbox.CheckBox2Label);
                }
                if (sdCheckbox.CheckBox3Label != null)
                {
                    checkboxes.Add(sdCheckbox.CheckBox3Label);
                }
                meta.Checkboxes = checkboxes.ToArray();
                meta.ShowComment = sdCheckbox.ShowComment;
            }

            // These checks run one after another, so if a definition matched more than one cast,
            // the later block overwrites the checkboxes, comment flag and type set earlier.
            var sdCheckboxes = definition as SDCheckboxWithExtraDescription;
            if (sdCheckboxes != null)
            {
                // The instruction variant shows a single checkbox with its instruction as the
                // description and no comment field.
                meta.Checkboxes = new[] {sdCheckboxes.CheckBoxLabel};
                meta.ShowDescription = true;
                meta.Description = sdCheckboxes.Instruction;
                meta.ShowComment = false;
                checkboxType = CheckboxType.CombiInstruction;
            }

            var textInput = definition as SDCheckboxWithTextInput;
            if (textInput != null)
            {
                // The text-input variant shows a single checkbox with a comment field for free
                // text, and it is the only checkbox variant whose required flag is copied.
                meta.Checkboxes = new[] { textInput.CheckBoxLabel };
                meta.ShowComment = true;
                checkboxType = CheckboxType.CombiText;
                model.Required = textInput.Required;
            }

            model.MetaData = meta;
            return new CheckBoxFormControl(model)
            {
                CheckboxType = checkboxType,
            };
        }

        /// <summary>
        /// Headlines need only the base fields; no MetaData is attached.
        /// </summary>
        private FormControlBase GetHeadline(DefinitionBase definition)
        {
            var model = GetBase(definition);
            return new HeadlineFormControl(model);
        }

        /// <summary>
        /// Copies the fields common to every control, with DefinitionId becoming the model Id and
        /// DataId becoming FormDataId. Each Get method sets Required itself where it applies.
        /// </summary>
        public FormControlBase GetBase(DefinitionBase def)
        {
            if (def == null)
                return null;

            return new FormControlBase()
            {
                Id = def.DefinitionId,
                FormDataId = def.DataId,
                Label = def.Label,
                Ordinal = def.Ordinal,
                Information = def.Information,
            };
        }
    }
}
