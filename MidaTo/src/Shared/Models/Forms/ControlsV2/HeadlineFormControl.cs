/*
 * Models a headline control; Init copies the definition's Label into Title, whose setter is
 * protected.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class HeadlineFormControl: FormControlBase {
		protected string title;

		public HeadlineFormControl(FormControlBase elem) : base(elem) {
		}

		public virtual string Title {
			get{
				return title;
			}
			protected set{
				title = value;
			}
		}

		public override FormControlType ControlType {
			get{ return FormControlType.Headline; }
		}

		public override void Init() {
			title = Label;
		}
	}
}
