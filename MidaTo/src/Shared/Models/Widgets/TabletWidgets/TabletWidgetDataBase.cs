/*
 * Abstract base for tablet dashboard widget data. It provides bindable Loading and IsCustomizing
 * state, plus a name, widget type and data id that subclasses override with fixed values. Two
 * widgets count as equal when their WidgetDataId matches, whatever their class.
 */
using Newtonsoft.Json;
using MidaTo.Shared;
using System;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    [Serializable]
    public abstract class TabletWidgetDataBase : BindableBase, IEquatable<TabletWidgetDataBase>
    {
        protected string name = "widget name";
        protected bool loading = false;
        protected bool customizing = false;

        /// <summary>
        /// Gives "widget name" unless a subclass overrides it.
        /// </summary>
        public virtual string Name { get => name; }

        [JsonIgnore]
        public bool Loading
        {
            get => loading;
            set
            {
                loading = value;
                OnPropertyChanged(nameof(Loading));
            }
        }

        public bool IsCustomizing
        {
            get => customizing;
            set
            {
                customizing = value;
                OnPropertyChanged(nameof(IsCustomizing));
            }
        }

        /// <summary>
        /// Private setters leave these at their defaults unless a subclass overrides the getter.
        /// </summary>
        public virtual TabletWidgetType WidgetType { get; private set; }

        public virtual int WidgetDataId { get; private set; }

        /// <summary>
        /// Compares only WidgetDataId.
        /// </summary>
        public bool Equals(TabletWidgetDataBase other)
        {
            if (this == null)
                return false;

            if (other == null)
                return false;

            if (this.WidgetDataId == other.WidgetDataId)
                return true;

            return false;
        }

        public virtual void Reset() { }

        /// <summary>
        /// Raises a notification for Name only, so views re-read names that subclasses take from
        /// the string service.
        /// </summary>
        public virtual void RaisePropertyChanged()
        {
            OnPropertyChanged(nameof(Name));
        }
    }
}
