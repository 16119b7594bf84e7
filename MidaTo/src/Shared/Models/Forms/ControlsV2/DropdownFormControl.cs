/*
 * Models a dropdown whose options come from metaData.Options, with an optional case-insensitive
 * search filter and a selection restored from saved data. Init must run before InitData, because
 * InitData looks up the saved option among the items Init created.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class DropdownFormControl: FormControlBase {
		const string VELG = "velg";

		protected ObservableList<FormControlDropDownOption> items;

		int selectedIndex = 0;
		FormControlDropDownOption selectedItem;

		string searchTerm;
		private string lastContextAwareSearchTerm;

		public ObservableList<FormControlDropDownOption> Items {
			get{
				// With a search term, the getter builds a new filtered list on every call. It
				// matches names by substring ignoring case, so "ab" matches "Slab", and edits to
				// the returned list don't reach items.
				if (!String.IsNullOrEmpty(searchTerm)) {
					return new ObservableList<FormControlDropDownOption>(items.Where(t => t.Name.ToLower().Contains(searchTerm.ToLower())).ToList());
				} else {
					return items;
				}
			}
			protected set{
				items = value;
			}

		}

		public int SelectedIndex {
			get{
				return selectedIndex;
			}
			set {
				selectedIndex = value;
			}
		}

		public FormControlDropDownOption SelectedItem {
			get{
				return selectedItem;
			}
			set {
				selectedItem = value;
			}
		}


		public string SearchTerm{
			get { return searchTerm; }
			set {
				// A value that differs only in case from the last one is ignored: after "Abc",
				// setting "aBC" leaves SearchTerm as "Abc".
				if (String.Compare(lastContextAwareSearchTerm, value, true) != 0) {
					SetProperty(ref searchTerm, value);
					lastContextAwareSearchTerm = searchTerm = value;
				}
			}
		}

		public DropdownFormControl (FormControlBase elem) : base(elem) {
			this.Items = new ObservableList<FormControlDropDownOption>();
		}

		public override FormControlType ControlType {
			get{
				return FormControlType.Dropdown;
			}
		}

		public override void Init () {
			for (int i = 0; i < this.metaData.Options.Count; i++) {
				var item = this.metaData.Options[i];
				FormControlDropDownOption option = new FormControlDropDownOption();
				option.Name = item.Label;
				option.Id = item.Rank;
				// An option with rank 1 whose label equals VELG ignoring case is left out of the
				// list.
				if (option.Id == 1 && option.Name.ToLower() == VELG) {
					continue;
				}
				this.Items.Add(option);
			}
		}

		public override void InitData (FormControlBase data, bool lockForEdit = false) {
			base.InitData(data);
			int selectedValue = 0;
			// SelectedValue holds an option rank as text. An unknown rank gives index -1 and a
			// null item, while a missing or non-numeric value leaves the selection untouched.
			if (data.MetaData.SelectedValue != null && int.TryParse(data.MetaData.SelectedValue, out selectedValue)) {
				var selectedItem = this.Items.FirstOrDefault(x => x.Id == selectedValue);

				this.SelectedIndex = selectedItem != null ? this.Items.IndexOf(selectedItem) : -1;
				this.SelectedItem = selectedItem;
			}
		}

		public override bool Valid() {

			return SelectedItem != null;
		}

		public override FormControlBase Clone () {
			var result = new DropdownFormControl(this);
			// Options are copied from the unfiltered field, but SelectedItem still points to the
			// source's option object. Equals compares it by reference, so it sees the clone as
			// equal.
			for (int i = 0; i < this.items.Count; i++) {
				result.Items.Add(new FormControlDropDownOption() { Id = this.items[i].Id, Name = this.items[i].Name });
			}
			result.isParentSubmitted = this.isParentSubmitted;
			result.SelectedIndex = this.SelectedIndex;
			result.SelectedItem = this.SelectedItem;
			return result;
		}

		public override bool Equals (FormControlBase other) {
			bool baseCheck = base.Equals(other);
			if (baseCheck) {
				DropdownFormControl c = other as DropdownFormControl;
				if (SelectedIndex != c.SelectedIndex) {
					return false;
				}
				if (SelectedItem != c.SelectedItem) {
					return false;
				}
			} else {
				return false;
			}
			return true;
		}
	}
}
