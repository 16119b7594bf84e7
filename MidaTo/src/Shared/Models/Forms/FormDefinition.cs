/*
 * Describes a form template and turns its controls into one ordered list of typed form controls.
 * Data comes either through JSON deserialization or from a FormDefinitionDTO whose Emails and
 * Elements are JSON strings. Initialize then either rebuilds each entry of Elements as its
 * concrete control type through InitElement or, when Elements is empty, gathers the legacy
 * Definition1–Definition10 lists, orders them, converts them with FormControlAdapter and adds the
 * results. Version becomes Two once Elements holds controls; otherwise it stays One.
 */
using Newtonsoft.Json;
using MidaTo.Shared.Models.Forms.Controls;
using MidaTo.Shared.Models.Forms.ControlsV2;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MidaTo.Shared.Models.Forms
{
    public class FormDefinition : BindableBase, INamed, IEquatable<INamed>, IComparable<INamed>
    {
        public int Id
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }

        public string Description { get; set; }

        public string Headline { get; set; }

        public DateTime Date { get; set; }

        public string DocumentNumber { get; set; }

        public string PreparedBy { get; set; }

        public string ApprovedBy { get; set; }

        public string ApprovedDate { get; set; }

        public bool Archived { get; set; }

        public int Revision { get; set; }

        public int FormDefinitionCategoryId { get; set; }

        public bool ToBeProcessed { get; set; }

        [JsonProperty("SendEmailToProjectManager")]
        public bool ToBeEmailedPerson1 { get; set; }

        [JsonProperty("SendEmailToEmployer")]
        public bool ToBeEmailedPerson2 { get; set; }

        /// <summary>
        /// Should only be set through the JsonConvert deserializer to avoid null as a valid value
        /// </summary>
        [JsonProperty("ShowToAll")]
        public bool? ShowToAllProxy
        {
            get { return showToAllProxy; }
            // A null from the JSON is kept in the proxy but exposed as ShowToAll false, so
            // ShowToAll is always a plain bool; true and false pass through unchanged.
            set
            {
                SetProperty(ref showToAllProxy, value, nameof(ShowToAllProxy), true);

                if (showToAllProxy != null)
                {
                    ShowToAll = showToAllProxy.Value;
                }
                else
                {
                    ShowToAll = false;
                }
            }
        }

        /// <summary>
        /// Use this instance of a bool value representing the state of ShowToAll
        /// </summary>
        [JsonIgnore]
        public bool ShowToAll { get; set; }

        public string AlternativeId
        {
            get { return alternativeId; }
            set { SetProperty(ref alternativeId, value); }
        }

        public bool? AllowGPStracking { get; set; }

        public bool LogicAttributeIsSelected
        {
            get { return logicAttributeIsSelected; }
            set { SetProperty(ref logicAttributeIsSelected, value); }
        }

        public bool ShowSubjectField { get; set; }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public bool TemporarilySaved { get; set; }

        public bool AvailableOffline { get; set; }
        /// <summary>
        /// Starts as One and is raised to Two only by Initialize.
        /// </summary>
        public FormVersion Version => version;

        /// <summary>
        /// Legacy control lists split by type. Initialize reads every public property whose name
        /// starts with "Definition", so any new property with such a name would be picked up there
        /// too and must hold DefinitionBase items.
        /// </summary>
        public List<SDTitle> Definition1 { get; set; }
        public List<SDSingleLineText> Definition2 { get; set; }
        public List<SDCheckbox> Definition3 { get; set; }
        public List<SDDropdown> Definition4 { get; set; }
        public List<SDTable> Definition5 { get; set; }
        public List<SDCheckboxWithTextInput> Definition6 { get; set; }
        public List<SDCheckboxWithExtraDescription> Definition7 { get; set; }
        public List<SDMultilineTextInput> Definition8 { get; set; }
        public List<SDMachine> Definition9 { get; set; }
        public List<SDSignature> Definition10 { get; set; }

        /// <summary>
        /// The parameterless constructor sets this to an empty list, and Initialize replaces its
        /// entries with concrete control types.
        /// </summary>
        public List<FormControlBase> Elements { get; set; }
        public List<string> Emails { get; set; }

        public long LongId { get; set; }

        FormVersion version = FormVersion.One;

        private string alternativeId;
        private int id;
        private bool logicAttributeIsSelected;
        private string name;
        private bool? showToAllProxy;

        public FormDefinition()
        {
            Elements = new List<FormControlBase>();
        }

        /// <summary>
        /// Chains to the parameterless constructor, then overwrites Elements with the deserialized
        /// DTO value; ShowToAll is set through ShowToAllProxy, so a null there becomes false.
        /// </summary>
        public FormDefinition(Models.DTO.FormDefinitionDTO definition) : this()
        {
            Id = definition.Id;
            Name = definition.Name;
            Description = definition.Description;
            Headline = definition.Headline;
            Date = definition.Date;
            DocumentNumber = definition.DocumentNumber;
            PreparedBy = definition.PreparedBy;
            ApprovedBy = definition.ApprovedBy;
            ApprovedDate = definition.ApprovedDate;
            Archived = definition.Archived;
            Revision = definition.Revision;
            FormDefinitionCategoryId = definition.FormDefinitionCategoryId;
            ShowToAllProxy = definition.ShowToAll;
            AllowGPStracking = definition.AllowGPStracking;
            ShowSubjectField = definition.ShowSubjectField;
            // definition.Emails and definition.Elements hold JSON arrays as text.
            Emails = JsonConvert.DeserializeObject<List<string>>(definition.Emails);
            Elements = JsonConvert.DeserializeObject<List<FormControlBase>>(definition.Elements);
        }

        /// <summary>
        /// Ordering and equality use Id alone, so two definitions with the same Id but different
        /// names compare as equal.
        /// </summary>
        public int CompareTo(INamed other)
        {
            return id.CompareTo(other.Id);
        }

        public bool Equals(INamed other)
        {
            if (id != other.Id) return false;
            return true;
        }

        /// <summary>
        /// If Elements already has entries, each one is replaced in place by its typed control;
        /// otherwise the legacy lists are merged and converted into Elements.
        /// </summary>
        public void Initialize()
        {
            if (Elements != null && Elements.Count > 0)
            {
                for (var i = 0; i < Elements.Count; i++)
                {
                    var x = Elements[i];
                    var elem = InitElement(ref x);

                    if (elem == null)
                    {
                        // InitElement returns null for a ControlType it does not map. The entry is
                        // removed and i decremented so that the element that moved into slot i is
                        // not skipped. Example: with three entries where the second is unmapped,
                        // it is removed at i = 1, i goes back to 0, and the loop then handles the
                        // former third entry at index 1.
                        Elements.RemoveAt(i);
                        i--;
                        continue;
                    }

                    Elements[i] = elem;
                }

                version = FormVersion.Two;
            }
            else
            {
                var subs = new List<DefinitionBase>();
                // Uses reflection to collect the items of every non-null Definition list into one
                // flat list.
                subs.AddRange((IEnumerable<DefinitionBase>)typeof(FormDefinition)
                    .GetProperties().Where(x => x.Name.StartsWith("Definition")).ToArray()
                    .Select(x => (IEnumerable<DefinitionBase>)x.GetValue(this)).ToList()
                    .Where(x => x != null).SelectMany(x => x));
                // Sorting by Ordinal interleaves items from the different lists; for instance, a
                // checkbox with Ordinal 2 lands between a title with Ordinal 1 and a text field
                // with Ordinal 3.
                List<DefinitionBase> definitions = subs.OrderBy(x => x.Ordinal).ToList();
                FormControlAdapter adapter = new FormControlAdapter();
                for (int i = 0; i < definitions.Count; i++)
                {
                    var x = definitions[i];
                    var elem = adapter.Transform(x);
                    // As in the branch above, an unmapped old-style element is dropped.
                    if (elem != null)
                    {
                        Elements.Add(InitElement(ref elem));
                    }
                }

                // Version stays One when nothing was added to Elements.
                if (Elements != null && Elements.Count > 0)
                {
                    version = FormVersion.Two;
                }
            }
        }

        /// <summary>
        /// Wraps elem in the control class that matches its ControlType and calls Init on the new
        /// control. An unlisted ControlType leaves control null, so Init is skipped and null is
        /// returned.
        /// </summary>
        FormControlBase InitElement(ref FormControlBase elem)
        {
            FormControlBase control = null;
            switch (elem.ControlType)
            {
                case FormControlType.Headline:
                    control = new HeadlineFormControl(elem);
                    break;

                case FormControlType.Description:
                    control = new DescriptionFormControl(elem);
                    break;

                case FormControlType.Question:
                    control = new QuestionFormControl(elem);
                    break;

                case FormControlType.QuestionFullWidth:
                    control = new QuestionFullWidthFormControl(elem);
                    break;

                case FormControlType.Checkbox:
                    control = new CheckBoxFormControl(elem);
                    break;

                case FormControlType.Dropdown:
                    control = new DropdownFormControl(elem);
                    break;

                case FormControlType.Datetime:
                    var dt = DateTimeOption.DateTime;
                    // TypeProxy is compared lower-cased: "Time" gives Time, "DATE" gives Date, and
                    // "datetime" or any other text gives DateTime. TypeProxy must not be null
                    // here, because ToLower is called on it.
                    switch (elem.TypeProxy.ToLower())
                    {
                        case "datetime":
                            break;

                        case "time":
                            dt = DateTimeOption.Time;
                            break;

                        case "date":
                            dt = DateTimeOption.Date;
                            break;

                        default:
                            dt = DateTimeOption.DateTime;
                            break;
                    }
                    control = new DateTimePickerFormControl(elem, dt);
                    break;

                case FormControlType.Table:
                    control = new TableFormControl(elem);
                    break;

                case FormControlType.Radio:
                    control = new RadioButtonFormControl(elem);
                    break;

                case FormControlType.Signature:
                    control = new SignatureFormControl(elem);
                    break;

                case FormControlType.ProjectsList:
                    control = new ProjectsListFormControl(elem);
                    break;

                case FormControlType.Machine:
                    control = new MachineTimeDistanceFormControl(elem);
                    break;

                case FormControlType.MachinesList:
                    control = new MachinesMultiListFormsControl(elem);
                    break;
                case FormControlType.EmployeeList:
                    control = new EmployeeListFormControl(elem);
                    break;
            }

            control?.Init();

            return control;
        }
    }
}
