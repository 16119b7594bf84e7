/*
 * Holds one table cell: its row and column position, text value, enabled flag and character limit.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2 {
	public class TableCellControl: BindableBase {
		public TableCellControl () {
	
		}

		int rowIndex;
		int columnIndex;
		string cellValue;
		/// <summary>
		/// Cells start enabled; unlike the other properties, this one is assigned directly rather
		/// than through SetProperty.
		/// </summary>
		bool isEnabled = true;
		int characterLimitation;

		public int RowIndex {
			get{
				return rowIndex;
			}
			set {
                SetProperty(ref rowIndex, value, "RowIndex", true);
			}
		}

		public int ColumnIndex {
			get{
				return columnIndex;
			}
			set {
                SetProperty(ref columnIndex, value, "ColumnIndex", true);
			}
		}

		public string Value {
			get{
				return cellValue;
			}
			set {
				SetProperty (ref cellValue, value, "Value", true);
			}
		}

		public bool IsEnabled {
			get{
				return isEnabled;
			}
			set{ isEnabled = value; }
		}

		public int CharacterLimitation {
			get {
				return characterLimitation;
			}
			set {
				SetProperty(ref characterLimitation, value);
			}
		}
	}
}
