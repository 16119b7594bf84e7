/*
 * Boolean control whose value lives elsewhere: each read calls the getter delegate and each write
 * calls the setter, so the model keeps no value of its own.
 */
using System;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomBooleanControlDataModel : BaseBooleanControlDataModel
    {
        Action<bool> _setValue;
        Func<bool> _getValue;

        public CustomBooleanControlDataModel(Action<bool> setValue, Func<bool> getValue)
        {
            _setValue = setValue;
            _getValue = getValue;
        }

        public override bool Value
        {
            get => _getValue();
            set => _setValue(value);
        }
    }
}
