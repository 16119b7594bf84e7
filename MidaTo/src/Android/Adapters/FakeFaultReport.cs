/*
 * Declares an empty class with a constructor that does nothing, so it holds no state and has no
 * behavior of its own.
 */
using global::Android.Content;
using global::Android.Views;
using global::Android.Widget;
using Newtonsoft.Json;
using MidaTo.Shared.Helpers;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.Machines.FaultReports;
using XamSvg;

namespace MidaTo.Android.Adapters
{
    public class FakeFaultReport
    {
        public FakeFaultReport()
        {
        }
    }
}
