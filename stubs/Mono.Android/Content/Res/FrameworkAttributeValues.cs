// Stand-in for the Android platform (Xamarin.Android binding): the enum and flag values of the
// framework's own attributes (android:visibility, android:inputType, android:gravity, ...), which
// the platform's attrs.xml declares and which layout XML names by word.
using System;
using System.Collections.Generic;

namespace Android.Content.Res
{
    /// <summary>
    /// Numbers of the words that framework attributes take.
    /// </summary>
    internal static partial class FrameworkAttributeValues
    {
        /// <summary>
        /// Only these seven attributes, with layout_gravity read as gravity, are known here, so a
        /// word of any other framework attribute, such as a scaleType value, gives false; the
        /// platform knows every enum and flag that its attrs.xml declares.
        /// </summary>
        static readonly Dictionary<string, Dictionary<string, int>> map = new Dictionary<string, Dictionary<string, int>>
        {
            ["visibility"] = new Dictionary<string, int> { ["visible"] = 0, ["invisible"] = 4, ["gone"] = 8 },
            ["orientation"] = new Dictionary<string, int> { ["horizontal"] = 0, ["vertical"] = 1 },
            ["textStyle"] = new Dictionary<string, int> { ["normal"] = 0, ["bold"] = 1, ["italic"] = 2 },
            ["ellipsize"] = new Dictionary<string, int> { ["none"] = 0, ["start"] = 1, ["middle"] = 2, ["end"] = 3, ["marquee"] = 4 },
            ["inputType"] = new Dictionary<string, int>
            {
                ["none"] = 0x0, ["text"] = 0x1, ["textCapCharacters"] = 0x1001, ["textCapWords"] = 0x2001,
                ["textCapSentences"] = 0x4001, ["textAutoCorrect"] = 0x8001, ["textAutoComplete"] = 0x10001,
                ["textMultiLine"] = 0x20001, ["textImeMultiLine"] = 0x40001, ["textNoSuggestions"] = 0x80001,
                ["textUri"] = 0x11, ["textEmailAddress"] = 0x21, ["textEmailSubject"] = 0x31,
                ["textShortMessage"] = 0x41, ["textLongMessage"] = 0x51, ["textPersonName"] = 0x61,
                ["textPostalAddress"] = 0x71, ["textPassword"] = 0x81, ["textVisiblePassword"] = 0x91,
                ["textWebEditText"] = 0xa1, ["textFilter"] = 0xb1, ["textPhonetic"] = 0xc1,
                ["textWebEmailAddress"] = 0xd1, ["textWebPassword"] = 0xe1, ["number"] = 0x2,
                ["numberSigned"] = 0x1002, ["numberDecimal"] = 0x2002, ["numberPassword"] = 0x12,
                ["phone"] = 0x3, ["datetime"] = 0x4, ["date"] = 0x14, ["time"] = 0x24,
            },
            ["imeOptions"] = new Dictionary<string, int>
            {
                ["normal"] = 0x0, ["actionUnspecified"] = 0x0, ["actionNone"] = 0x1, ["actionGo"] = 0x2,
                ["actionSearch"] = 0x3, ["actionSend"] = 0x4, ["actionNext"] = 0x5, ["actionDone"] = 0x6,
                ["actionPrevious"] = 0x7, ["flagNoFullscreen"] = 0x2000000, ["flagNavigatePrevious"] = 0x4000000,
                ["flagNavigateNext"] = 0x8000000, ["flagNoExtractUi"] = 0x10000000,
                ["flagNoAccessoryAction"] = 0x20000000, ["flagNoEnterAction"] = 0x40000000,
                ["flagForceAscii"] = unchecked((int)0x80000000),
            },
            ["gravity"] = new Dictionary<string, int>
            {
                ["top"] = 0x30, ["bottom"] = 0x50, ["left"] = 0x03, ["right"] = 0x05, ["center_vertical"] = 0x10,
                ["fill_vertical"] = 0x70, ["center_horizontal"] = 0x01, ["fill_horizontal"] = 0x07, ["center"] = 0x11,
                ["fill"] = 0x77, ["clip_vertical"] = 0x80, ["clip_horizontal"] = 0x08, ["start"] = 0x00800003,
                ["end"] = 0x00800005,
            },
        };

        /// <summary>
        /// The number of <paramref name="value"/> (words joined by '|') for the framework attribute.
        /// </summary>
        public static bool TryGet(string attribute, string value, out int result)
        {
            result = 0;
            if (attribute == "layout_gravity")
            {
                attribute = "gravity";
            }
            if (value == null || !map.TryGetValue(attribute, out var words))
            {
                return false;
            }
            bool found = false;
            foreach (var part in value.Split('|'))
            {
                // A word missing from the table is skipped while the others still count, so
                // "bold|shiny" gives 1 and true; aapt instead rejects an unknown word when it
                // compiles the layout.
                if (words.TryGetValue(part.Trim(), out int number))
                {
                    result |= number;
                    found = true;
                }
            }
            return found;
        }
    }
}
