using System;
namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface ITextControlDataModel : IControlDataModel
    {
        /// <summary>
        /// TextChanged fires when this value changes.
        /// </summary>
        string Text { get; set; }

        event Action TextChanged;

        /// <summary>
        /// This will hide verticalLinearLayout/buttons at runtime when IsEnabled is Disabled by making the EditText not focusable. This will
        /// leave the EditText as an display text... WORKAROUND... NOT PERFECT... :-/
        ///
        /// Who calls thhis dam design..??!
        /// For RUE.MeasureControlDataModel
        /// </summary>
        bool IsSingleLine { get; set; }

        /// <summary>
        /// Upper limit on the length of Text.
        /// </summary>
        int MaxLength { get; set; }
    }
}
