/*
 * Dialog outcome values and a callback that receives the outcome when a dialog closes.
 * DialogResult.None is the first member, so it is also the default value of the type.
 */
using global::Android.Content;
using global::Android.Widget;
using global::Android.Views;
using global::Android.Graphics;
using global::Android.Util;
using MidaTo.Android.Adapters;
using MidaTo.Shared.Models;
using MidaTo.Android.Helpers;
using global::Android.App;
using global::Android.Graphics.Drawables;
using global::Android.Views.Animations;
using MidaTo.Shared;
using global::Android.Runtime;
using MidaTo.Android.Pages.Dialogs;
using MidaTo.Shared.Localization;
using Newtonsoft.Json;

namespace MidaTo.Android.Pages.Dialogs
{
    public enum DialogResult
    {
        None,
        OK,
        Cancel
    }

    public delegate void OnDialogClosed(DialogResult dlgRes);
}
