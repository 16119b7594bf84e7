/*
 * Models a radio group as a checkbox group whose Set first unchecks every item, so at most one
 * item stays checked.
 */
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class RadioButtonFormControl: CheckBoxFormControl {

		public RadioButtonFormControl (FormControlBase elem) : base(elem) {

		}

		public override FormControlType ControlType {
			get{
				return FormControlType.Radio;
			}
		}

		public override void Init () {
			base.Init();
		}

		/// <summary>
		/// For three items, Set(1, true) gives [false, true, false]; an out-of-range index still
		/// clears them all.
		/// </summary>
		protected override void PreSet() {
			for (int i = 0; i < boolControls.Count; i++) {
				boolControls[i].IsChecked = false;
			}
		}
	}
}
