/*
 * A selectable dropdown entry whose Label setter also writes Name, so the Name-based search in
 * SDDropdown.Collection matches labels.
 */
namespace MidaTo.Shared.Models.Forms.Controls
{
    public class DropdownOption : BaseINamed
    {
        string lable;
        public string Label {
            get => lable;
            set
            {
                lable = value;
                this.Name = value;
            }
        }

        public int Ordinal { get; set; }

        public DropdownOption()
        {
        }
    }
}
