/*
 * Abstract contract for text input controls: the text value, its maximum length and a change
 * event.
 */
using System;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseTextControlDataModel : BaseControlDataModel, ITextControlDataModel
    {
        public abstract string Text { get; set; }

        public abstract int MaxLength { get; set; }

        public event Action TextChanged;
    }
}
