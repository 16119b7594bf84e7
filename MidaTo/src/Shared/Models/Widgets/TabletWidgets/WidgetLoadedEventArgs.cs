/*
 * Event data carrying a loaded widget result, its widget Type and an index.
 */
using MidaTo.Shared.Models.Results;
using System;

namespace MidaTo.Shared.Models.Widgets.TabletWidgets
{
    public class WidgetLoadedEventArgs : EventArgs
    {
        public TabletWidgetResultBase Result { get; }
        public int Index { get; }

        public Type WidgetType { get; }

        /// <summary>
        /// The ref arguments are only read; index defaults to -1 when not given.
        /// </summary>
        public WidgetLoadedEventArgs(ref TabletWidgetResultBase result, ref Type widgetType, int index = -1)
        {
            Result = result;
            WidgetType = widgetType;
            Index = index;
        }
    }
}
