/*
 * Holds one option's label and rank, both set through SetProperty; FormControlMeta.Options is
 * built from these.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class IntControl: BindableBase {
		string label;
		int rank;

		public string Label {
			get {
				return label;
			}
			set {
                SetProperty(ref label, value);
			}
		}

		public int Rank {
			get {
				return rank;
			}
			set {
                SetProperty(ref rank, value);
			}
		}
	}
}
