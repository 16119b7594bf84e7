/*
 * Models a form checkbox group as a list of BoolControl items built from the control's metadata.
 * Init reads metaData, which the base copy constructor cloned in. It creates one unchecked item
 * per label and picks a CheckboxType. InitData then applies saved checked states and comment text
 * to those items, so Init has to run first. Set goes through an overridable PreSet hook before
 * changing one item, and Clone and Equals work on the items by position.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class CheckBoxFormControl: FormControlBase {

		protected ObservableList<BoolControl> boolControls;

		protected bool showComment = false;
		protected bool showDescription = false;
		protected string comment = string.Empty;

		CheckboxType checkboxType;


		public CheckBoxFormControl(FormControlBase elem) : base(elem) {
			BoolControls = new ObservableList<BoolControl>();
		}

		public virtual bool ShowComment {
			get{
				return showComment;
			}

			set{
				showComment = value;
			}
		}

		public virtual string Comment {
			get{
				return comment;
			}

			set{
				comment = value;
			}
		}

		public virtual bool ShowDescription {
			get{
				return showDescription;
			}

			set {
				showDescription = value;
			}
		}

		public override FormControlType ControlType {
			get{
				return FormControlType.Checkbox;
			}
		}

		public ObservableList<BoolControl> BoolControls {
			get {
				return boolControls;
			}

            private set {
				boolControls = value;
			}
		}

		public CheckboxType CheckboxType {
			get {
				return checkboxType;
			}

			set {
				checkboxType = value;
			}
		}


		public override void Init() {
			ShowComment = metaData.ShowComment;
			ShowDescription = metaData.ShowDescription;
			Description = metaData.Description;
			// The list is rebuilt on each call, so calling Init twice doesn't duplicate items.
			boolControls = new ObservableList<BoolControl>();
			// A Checkboxes array takes precedence over CheckboxLabel; if neither is set the list
			// stays empty and checkboxType keeps its default value.
			if (metaData.Checkboxes != null) {
				for (int i = 0; i < metaData.Checkboxes.Length; i++) {
					var val = metaData.Checkboxes[i];
					var boolCtrl = new BoolControl() { Label = val, IsChecked = false };
					boolControls.Add(boolCtrl);
				}
				checkboxType = CheckboxType.CheckboxList;
			}else if (metaData.CheckboxLabel != null) {
				var boolCtrl = new BoolControl() { Label = metaData.CheckboxLabel, IsChecked = false };
				boolControls.Add(boolCtrl);
				// A single-label box with a description shows that description (CombiInstruction);
				// without one it shows a comment field (CombiText).
				if (metaData.Description != null) {
					ShowDescription = true;
					checkboxType = CheckboxType.CombiInstruction;
				} else {
					ShowComment = true;
					checkboxType = CheckboxType.CombiText;
				}
			}
		}

		public void Set(int index, bool value) {
			PreSet();
			SetInner(index, value);
		}

		protected virtual void PreSet() {
			
		}

		/// <summary>
		/// An empty list and any index outside 0..Count-1 are ignored silently, so Set(5, true) on
		/// three items changes nothing.
		/// </summary>
		protected virtual void SetInner(int index, bool value) {
			if (boolControls == null || boolControls.Count == 0) {
				return;
			}

			if (index < 0 || index >= boolControls.Count) {
				return;
			}

			boolControls[index].IsChecked = value;
		}

		public override void InitData (FormControlBase data, bool lockForEdit = false) {
			base.InitData(data, lockForEdit);
			if (data.MetaData == null) {
				return;
			}
			if (!string.IsNullOrEmpty(data.MetaData.CommentText)) {
				Comment = data.MetaData.CommentText;
			}
			if (!string.IsNullOrEmpty(data.MetaData.Description)) {
				Description = data.MetaData.Description;
			}
			// Saved values are applied by position only when the counts match, so three labels
			// with two saved values leave every item unchecked. Without an array, a lone item
			// takes IsChecked, and a non-empty Text replaces any CommentText set above.
			if (data.MetaData.CheckboxValues != null) {
				if (boolControls != null && boolControls.Count == data.MetaData.CheckboxValues.Length) {
					for (int i = 0; i < data.MetaData.CheckboxValues.Length; i++) {
						boolControls[i].IsChecked = data.MetaData.CheckboxValues[i];
					}
				}
			} else {
				if (boolControls != null && boolControls.Count == 1) {
					boolControls[0].IsChecked = data.MetaData.IsChecked;
				}
				if (!string.IsNullOrEmpty(data.MetaData.Text)) {
					Comment = data.MetaData.Text;
				}
			}


		}

		/// <summary>
		/// At least one item must be checked, so an empty list is never valid.
		/// </summary>
		public override bool Valid() {
			return boolControls.Any(x => x.IsChecked);
		}

		public override bool Equals (FormControlBase other) {
			bool baseCheck = base.Equals(other);
			if (baseCheck) {
				CheckBoxFormControl c = other as CheckBoxFormControl;
				// Labels aren't compared, only the checked state at each position.
				if (boolControls.Count != c.BoolControls.Count) {
					return false;
				} else {
					for (int i = 0; i < boolControls.Count; i++) {
						if (boolControls[i].IsChecked != c.BoolControls[i].IsChecked) {
							return false;
						}
					}
				}
				// The comment only counts when this instance shows it.
				if (showComment && comment != c.comment) {
					return false;
				}
			} else {
				return false;
			}
			return true;
		}

		public override FormControlBase Clone () {
			var result = new CheckBoxFormControl(this);

			// The copy constructor already made an empty list, so new BoolControl objects are
			// appended to it instead of sharing the source's items.
			if (boolControls != null && boolControls.Count > 0) {
				for (int i = 0; i < boolControls.Count; i++) {
					result.boolControls.Add(new BoolControl() {
						IsChecked = boolControls[i].IsChecked,
						Label = boolControls[i].Label
					});
				}
			}

			result.ShowComment = this.showComment;
			result.ShowDescription = this.showDescription;
			result.comment = this.comment;
			result.isParentSubmitted = this.isParentSubmitted;
			result.checkboxType = this.checkboxType;
			return result;
		}
	}
}
