/*
 * Holds the settings and saved values for every kind of form control in one JSON-mapped object:
 * option lists, checkbox labels and states, table layout and cells, project, machine and employee
 * selections, date and time, and signature data. Each control reads only the fields its kind uses.
 * Clone gives each array and list new storage, so changing the clone's Checkboxes, Rows or
 * selections leaves the source as it was.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Forms.ControlsV2 {
    public class FormControlMeta : IEquatable<FormControlMeta>, ICloneable {
        /// <summary>
        /// Checkbox labels, one per item; CheckBoxFormControl.Init uses this before CheckboxLabel.
        /// </summary>
        public string[] Checkboxes;
        /// <summary>
        /// Checked states by position, applied only when their count matches the number of labels.
        /// </summary>
        public bool[] CheckboxValues;
        string inputTypeProxy;
        private List<int> selectedMachines;
		private List<string> selectedEmployees;

		public FormControlMeta () {

		}

        public List<IntControl> Options
        {
            get;
            set;
        }

		public string LabelHours {
			get;
			set;
		}

		public string LabelKilometers {
			get;
			set;
		}

        /// <summary>
        /// Stored in lower case; a null value is ignored and the previous value is kept.
        /// </summary>
        [JsonProperty("InputType")]
        public string InputTypeProxy
        {
            get
            {
                return inputTypeProxy;
            }
            set
            {
                if (value != null)
                {
                    inputTypeProxy = value.ToLower();
                    this.SetInputType();
                }
            }
        }

        public bool ShowComment
        {
            get;
            set;
        }

        public bool ShowDescription
        {
            get;
            set;
        }

        public string RowCount
        {
            get;
            set;
        }

        public string ColumnCount
        {
            get;
            set;
        }


        /// <summary>
        /// This JSON name starts in lower case, unlike the other mapped fields.
        /// </summary>
        [JsonProperty("isFirstColumnEnabled")]
        public bool IsFirstColumnEnabled
        {
            get;
            set;
        }

        public string[] Columns
        {
            get;
            set;
        }

        public string[] FirstColumnValues
        {

            get;
            set;
        }


        public string CheckboxLabel
        {
            get;
            set;
        }

        /// <summary>
        /// Mapped to the JSON name Instruction; a non-null value makes a single checkbox a
        /// CombiInstruction control.
        /// </summary>
        [JsonProperty("Instruction")]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Checked state used when a checkbox control has exactly one item and no CheckboxValues.
        /// </summary>
        public bool IsChecked
        {
            get;
            set;
        }

        /// <summary>
        /// Free text for a single-checkbox control; when non-empty it overrides CommentText as the
        /// comment.
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        public string ProjectsLabel
        {
            get;
            set;
        }

        public string SubProjectsLabel
        {
            get;
            set;
        }

        public string MachinesLabel
        {
            get;
            set;
        }

        public string EmployeeLabel
        {
            get;
            set;
        }

        public string Kilometers
        {
            get;
            set;
        }

        public string Hours
        {
            get;
            set;
        }

        public string CommentText
        {
            get;
            set;
        }

        /// <summary>
        /// Option rank as text, parsed back to an int by DropdownFormControl.InitData.
        /// </summary>
        public string SelectedValue
        {
            get;
            set;
        }

        /// <summary>
        /// Table cells as a rectangular grid indexed [row, column].
        /// </summary>
        public string[,] Rows
        {
            get;
            set;
        }

        [JsonProperty("ColumnsOptions")]
        public List<ColumnSizeOptionInfo> ColumnOptions
        {
            get;
            set;
        }

        public string SelectedProjectId
        {
            get;
            set;
        }

        public string SelectedSubProjectId
        {
            get;
            set;
        }

        public string SelectedMachineId
        {
            get;
            set;
        }

        public List<int> SelectedMachines
        {
            get
            {
                return selectedMachines;
            }

            set
            {
                selectedMachines = value;
            }
        }

		public DateTime? DateValue
		{
			get;
			set;
		}

		public TimeSpan? TimeValue
		{
			get;
			set;
		}

		public string Name
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

		public int SignatureId {
			get;
			set;
		}

		/// <summary>
		/// Mapped to the singular JSON name SelectedEmployee.
		/// </summary>
		[JsonProperty("SelectedEmployee")]
		public List<string> SelectedEmployees {
			get{
				return selectedEmployees;
			}
			set {
				selectedEmployees = value;
			}
		}

		void SetInputType () {
        }

        public bool Equals(FormControlMeta other)
        {
            if (other == null) 
            {
                return false;
            }

            return true;
        }

        public object Clone()
        {
            FormControlMeta clone = new FormControlMeta();
            // Each option becomes a new IntControl with the same label and rank.
            if (this.Options != null) {
				clone.Options = new List<IntControl>();
				if (this.Options.Count > 0) {
					for (int i = 0; i < this.Options.Count; i++) {
						clone.Options.Add(new IntControl() { Label = this.Options[i].Label, Rank = this.Options[i].Rank });
					}
				}
			}
			clone.LabelHours = this.LabelHours;
			clone.LabelKilometers = this.LabelKilometers;
			// Goes through the property, which lower-cases the value again and calls SetInputType;
			// when empty it is skipped, so the clone keeps null.
			if (!string.IsNullOrEmpty(this.inputTypeProxy))
            {
				clone.InputTypeProxy = this.InputTypeProxy;
            }
			clone.ShowComment = this.ShowComment;
			clone.ShowDescription = this.ShowDescription;
			clone.Description = this.Description;
			clone.CheckboxLabel = this.CheckboxLabel;
			clone.IsChecked = this.IsChecked;
			clone.Text = this.Text;
			if (Checkboxes != null) {
				clone.Checkboxes = new string[Checkboxes.Length];
				if (Checkboxes.Length != 0)
				{
					for (int i = 0; i < this.Checkboxes.Length; i++)
					{
						clone.Checkboxes[i] = this.Checkboxes[i];
					}
				}
			}

			if (this.CheckboxValues != null) {
				clone.CheckboxValues = new bool[CheckboxValues.Length];
				if (this.CheckboxValues.Length != 0) {
					for (int i = 0; i < this.CheckboxValues.Length; i++) {
						clone.CheckboxValues[i] = this.CheckboxValues[i];
					}
				}
			}

			clone.RowCount = this.RowCount;
			clone.ColumnCount = this.ColumnCount;

			if (this.Columns != null) {
				clone.Columns = new string[Columns.Length];
				if (this.Columns.Length != 0) {
					for (int i = 0; i < this.Columns.Length; i++) {
						clone.Columns[i] = this.Columns[i];
					}
				}
			}

			clone.IsFirstColumnEnabled = this.IsFirstColumnEnabled;
			if (this.FirstColumnValues != null) {
				clone.FirstColumnValues = new string[this.FirstColumnValues.Length];
				if (this.FirstColumnValues.Length != 0) {
					for (int i = 0; i < this.FirstColumnValues.Length; i++) {
						clone.FirstColumnValues[i] = this.FirstColumnValues[i];
					}
				}
			}

			// The list is new, but its elements are added as they are rather than rebuilt like
			// Options.
			if (this.ColumnOptions != null) {
				clone.ColumnOptions = new List<ColumnSizeOptionInfo>();
				for (int i = 0; i < this.ColumnOptions.Count; i++) {
					clone.ColumnOptions.Add(this.ColumnOptions[i]);
				}
			}


			clone.Kilometers = this.Kilometers;
			clone.Hours = this.Hours;
						
			clone.CommentText = this.CommentText;
						
			clone.SelectedValue = this.SelectedValue;
            // A grid with zero rows isn't copied and stays null in the clone. A 3 by 2 grid copies
            // all six cells into a new array of the same shape.
            if (this.Rows != null && this.Rows.GetLength(0) > 0) {
				clone.Rows = new string[this.Rows.GetLength(0), this.Rows.GetLength(1)];
				try {
					for (int i = 0; i < this.Rows.GetLength(0); i++) {
						for (int j = 0; j < this.Rows.GetLength(1); j++) {
							clone.Rows[i, j] = this.Rows[i, j];
						}
					}
				} catch (IndexOutOfRangeException) {
				}
			}

			// Base
			clone.ProjectsLabel = this.ProjectsLabel;
			clone.SubProjectsLabel = this.SubProjectsLabel;
			clone.SelectedProjectId = this.SelectedProjectId;
			clone.SelectedSubProjectId = this.SelectedSubProjectId;
			clone.MachinesLabel = this.MachinesLabel;
			clone.SelectedMachineId = this.SelectedMachineId;
			clone.EmployeeLabel = this.EmployeeLabel;
			// Employee and machine ids go into fresh lists, so the clone's selections can change
			// on their own.
			if (this.selectedEmployees != null) {
				clone.selectedEmployees = new List<string>();
				for (int i = 0; i < this.selectedEmployees.Count; i++) {
					clone.selectedEmployees.Add(this.selectedEmployees[i]);
				}
			}
			if (this.selectedMachines != null) {
				clone.selectedMachines = new List<int>();
				for (int i = 0; i < this.selectedMachines.Count; i++) {
					clone.selectedMachines.Add(this.selectedMachines[i]);
				}
			}
			return clone;
        }
	}
}
