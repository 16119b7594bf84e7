/*
 * Text control that reads and writes its string through delegates, with a length limit chosen by
 * line mode and a non-blank check in Validate.
 */
using System;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomTextControlDataModel : BaseTextControlDataModel
    {
        readonly Func<string> _getText;
        readonly Action<string> _setText;

        readonly int _defaultMaxLengthSingleLine = 250;
        readonly int _defaultMaxLengthMultiLine = 2500;

        public CustomTextControlDataModel(Func<string> getText, Action<string> setText, bool isSingleLine = false)
        {
            _getText = getText;
            _setText = setText;
            isVisible = true;
            IsSingleLine = isSingleLine;
            // Single-line fields get 250 characters and multi-line fields 2500, unless MaxLength
            // is changed later.
            MaxLength = isSingleLine ? _defaultMaxLengthSingleLine : _defaultMaxLengthMultiLine;
        }

        public override string Text
        {
            get => _getText();
            set
            {
                // The setter delegate runs only when the value differs by ordinal string
                // comparison, so assigning the same text again writes nothing.
                if (_getText() != value)
                {
                    _setText(value);
                }
            }
        }

        public override bool IsRequired { get; set; }
        public override int MaxLength { get; set; }

        /// <summary>
        /// Null, empty or whitespace-only text fails; the message is set either way.
        /// </summary>
        public override bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false)
        {
            message = ViewModelBase.StringService.DoesNotSeemToBeValid;

            if (string.IsNullOrWhiteSpace(Text) == true)
            {
                return false;
            }
            else
                return true;
        }
    }
}
