// Stand-in for the Android platform (Xamarin.Android binding): Android.Text.InputTypes and SpanTypes.
using System;

namespace Android.Text
{
    /// <summary>
    /// The kinds of text an editor accepts (android.text.InputType).
    /// </summary>
    [Flags]
    public enum InputTypes
    {
        /// <summary>No content type.</summary>
        Null = 0,
        /// <summary>Mask of the class.</summary>
        MaskClass = 0xf,
        /// <summary>Mask of the variation.</summary>
        MaskVariation = 0xff0,
        /// <summary>Mask of the flags.</summary>
        MaskFlags = 0xfff000,
        /// <summary>Plain text.</summary>
        ClassText = 1,
        /// <summary>A number.</summary>
        ClassNumber = 2,
        /// <summary>A phone number.</summary>
        ClassPhone = 3,
        /// <summary>A date or time.</summary>
        ClassDatetime = 4,
        /// <summary>Capitalize all characters.</summary>
        TextFlagCapCharacters = 0x1000,
        /// <summary>Capitalize the first letter of each word.</summary>
        TextFlagCapWords = 0x2000,
        /// <summary>Capitalize the first letter of each sentence.</summary>
        TextFlagCapSentences = 0x4000,
        /// <summary>Auto-correct.</summary>
        TextFlagAutoCorrect = 0x8000,
        /// <summary>Auto-complete.</summary>
        TextFlagAutoComplete = 0x10000,
        /// <summary>Several lines.</summary>
        TextFlagMultiLine = 0x20000,
        /// <summary>Several lines in the input method.</summary>
        TextFlagImeMultiLine = 0x40000,
        /// <summary>No suggestions.</summary>
        TextFlagNoSuggestions = 0x80000,
        /// <summary>Normal text.</summary>
        TextVariationNormal = 0,
        /// <summary>A URI.</summary>
        TextVariationUri = 0x10,
        /// <summary>An e-mail address.</summary>
        TextVariationEmailAddress = 0x20,
        /// <summary>An e-mail subject.</summary>
        TextVariationEmailSubject = 0x30,
        /// <summary>A person's name.</summary>
        TextVariationPersonName = 0x60,
        /// <summary>A postal address.</summary>
        TextVariationPostalAddress = 0x70,
        /// <summary>A password.</summary>
        TextVariationPassword = 0x80,
        /// <summary>A visible password.</summary>
        TextVariationVisiblePassword = 0x90,
        /// <summary>A signed number.</summary>
        NumberFlagSigned = 0x1000,
        /// <summary>A decimal number.</summary>
        NumberFlagDecimal = 0x2000,
        /// <summary>Normal number.</summary>
        NumberVariationNormal = 0,
        /// <summary>A numeric password.</summary>
        NumberVariationPassword = 0x10,
        /// <summary>A date and time.</summary>
        DatetimeVariationNormal = 0,
        /// <summary>A date.</summary>
        DatetimeVariationDate = 0x10,
        /// <summary>A time.</summary>
        DatetimeVariationTime = 0x20,
    }

    /// <summary>
    /// How a span grows when text is inserted at its ends.
    /// </summary>
    [Flags]
    public enum SpanTypes
    {
        /// <summary>Inclusive at the start, exclusive at the end.</summary>
        InclusiveExclusive = 17,
        /// <summary>Inclusive at both ends.</summary>
        InclusiveInclusive = 18,
        /// <summary>Exclusive at both ends.</summary>
        ExclusiveExclusive = 33,
        /// <summary>Exclusive at the start, inclusive at the end.</summary>
        ExclusiveInclusive = 34,
        /// <summary>Mark at both ends.</summary>
        MarkMark = 17,
        /// <summary>Point at both ends.</summary>
        PointPoint = 34,
        /// <summary>A paragraph span.</summary>
        Paragraph = 51,
    }
}
