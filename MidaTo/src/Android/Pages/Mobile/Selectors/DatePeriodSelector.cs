/*
 * Callback types for choosing a date period and for saving a picture. DatePeriodCallback receives
 * the start and end of the chosen period together with its PeriodType, and OnPictureSaved receives
 * the path of the saved picture.
 */
using global::Android.App;
using global::Android.Content;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using System;
using MidaTo.Android.Adapters;
using MidaTo.Android.Helpers;
using MidaTo.Android.Pages.Dialogs;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared;
using MidaTo.Shared;
using global::Android.Widget;
using Com.Prolificinteractive.Materialcalendarview;
using AndroidX.RecyclerView.Widget;
using global::Android.Views.InputMethods;
using MidaTo.Android.Controls;
using AndroidX.AppCompat.App;
using static global::Android.Widget.AbsListView;
using global::Android.Gestures;

namespace MidaTo.Android.Pages.Mobile.Selectors
{
    public delegate void DatePeriodCallback(DateTime start, DateTime end, PeriodType periodType);

    public delegate void OnPictureSaved(string path);
}
