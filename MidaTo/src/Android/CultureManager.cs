/*
 * Builds one shared en-US culture whose number decimal separator is a comma, used to format
 * numbers in the UI.
 */
using System.Globalization;

namespace MidaTo.Android
{
    public static class CultureManager
    {
        public static CultureInfo CultureNumberDecimalSeparatorComma { get; set; }

        static CultureManager()
        {
            CultureInfo cultureEn = CultureInfo.CreateSpecificCulture("en-US");

            NumberFormatInfo nfiNew = cultureEn.NumberFormat;
            // This can be changed because CreateSpecificCulture returns a culture that is not
            // read-only.
            nfiNew.NumberDecimalSeparator = ",";

            CultureNumberDecimalSeparatorComma = cultureEn;
        }
    }
}
