/*
 * Abstract bindable base for widget collection items; each subclass supplies an Amount and a Name.
 */
using Newtonsoft.Json;
using MidaTo.Shared;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public abstract class WidgetCollectionItemBase : BindableBase
    {
        public abstract double Amount { get; set; }
        public abstract string Name { get; set; }
    }
}
