/*
 * Maps an input type string to FormsInputType: only an exact "number" yields Numeric, while
 * "Number", null and anything else give Text.
 */
namespace MidaTo.Shared.Models.Forms
{
    public static class FormsInputTypeProxy
    {
        public static FormsInputType GetInputType(string type)
        {
            switch (type)
            {
                case "text":
                    return FormsInputType.Text;

                case "number":
                    return FormsInputType.Numeric;

                default:
                    return FormsInputType.Text;
            }
        }
    }
}
