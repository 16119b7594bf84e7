/*
 * Abstract base for boolean form controls: subclasses store Value, and listeners get a
 * ValueChanged event.
 */
namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseBooleanControlDataModel
        : BaseControlDataModel, IBooleanControlDataModel
    {
        public abstract bool Value { get; set; }

        public event System.Action ValueChanged;
    }
}
