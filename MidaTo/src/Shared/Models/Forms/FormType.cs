/*
 * Form states New 0 (the default), Temp 1, Submitted 2.
 */
namespace MidaTo.Shared.Models.Forms
{
    public enum FormType
    {
        New = 0,
        Temp = 1,
        Submitted = 2
    }
}
