/*
 * Callback type that takes a changed flag by ref, so the handler can set the flag for the caller.
 */
using MidaTo.Android.Widgets.Interfaces;
using MidaTo.Shared;
using MidaTo.Shared.Models.Menu;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.SafeJobAnalysis;

namespace MidaTo.Shared
{
    public delegate void OnEditStateChanged(ref bool changed);
}
