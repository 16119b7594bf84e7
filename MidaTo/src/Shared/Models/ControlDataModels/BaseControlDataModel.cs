/*
 * Holds the state that every form control data model shares: required, single-line, visible,
 * visible-required and enabled flags, plus order, label, label key, control type and tag.
 * IsVisible, IsVisibleRequired and IsEnabled write through private setters that raise their
 * matching event only when the value actually changes. IsRequired and IsSingleLine are stored
 * without any event. SetAlarm passes a message to Alarm subscribers, and Validate accepts by
 * default so that subclasses can override it with their own checks.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseControlDataModel : IControlDataModel
    {
        public virtual bool IsRequired { get => isRequired; set => isRequired = value; }
        public virtual bool IsSingleLine { get => isSingleLine; set => isSingleLine = value; }
        public virtual bool IsVisible { get => isVisible; set => SetVisibility(value); }
        public virtual bool IsVisibleRequired { get => isVisibleRequired; set => SetVisibilityRequired(value); }
        public virtual bool IsEnabled { get => isEnabled; set => SetEnabled(value); }
        public virtual int Order { get; set; }
        public virtual string Label { get; set; }
        public virtual string LabelKey { get; set; }
        public RUHControlType Type { get; set; }
        public string Tag { get; set; }

        /// <summary>
        /// These are protected backing fields, so a subclass that writes them directly skips the
        /// change events raised by the property setters.
        /// </summary>
        protected bool isEnabled;
        protected bool isVisible;
        protected bool isVisibleRequired;
        protected bool isRequired;
        protected bool isSingleLine;

        public event System.Action EnabledChanged;
        public event System.Action VisibleChanged;
        public event System.Action VisibleRequiredChanged;
        public event OnAlarm Alarm;

        public virtual void SetAlarm(string message = "", string locKey = "", bool forceFormat = false)
        {
            Alarm?.Invoke(message, locKey, forceFormat);
        }

        private void SetEnabled(bool value)
        {
            // The old value is compared before the new one is stored, so assigning true over true
            // raises no EnabledChanged. The two visibility setters below follow the same pattern.
            var valueChanged = value != isEnabled;
            isEnabled = value;

            if (valueChanged)
            {
                EnabledChanged?.Invoke();
            }
        }

        private void SetVisibility(bool value)
        {
            var valueChanged = value != isVisible;
            isVisible = value;

            if (valueChanged)
            {
                VisibleChanged?.Invoke();
            }
        }

        private void SetVisibilityRequired(bool value)
        {
            var valueChanged = value != isVisibleRequired;
            isVisibleRequired = value;

            if (valueChanged)
            {
                VisibleRequiredChanged?.Invoke();
            }
        }

        /// <summary>
        /// The default leaves message untouched and returns true. Because message is passed by ref,
        /// an override can hand back its error text.
        /// </summary>
        public virtual bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false)
        {
            return true;
        }
    }
}
