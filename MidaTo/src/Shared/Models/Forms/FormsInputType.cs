/*
 * Form field input kinds: Text 0 (the default) and Numeric 1.
 */
namespace MidaTo.Shared.Models.Forms
{
    public enum FormsInputType
    {
        Text = 0,
        Numeric = 1
    }
}
