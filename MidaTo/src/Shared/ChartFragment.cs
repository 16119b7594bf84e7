/*
 * Callback type that reports whether a chart is loading, with true meaning it is still loading.
 */
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using AndroidX.Fragment.App;
using MidaTo.Android.Services;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;

namespace MidaTo.Shared
{
    public delegate void OnChartLoadingChanged(bool loading);
}
