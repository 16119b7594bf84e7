/*
 * Fills the shared system info with the device manufacturer, OS release, model and the app's
 * version name from the Android build data and package manager. If any lookup throws, the fields
 * already assigned keep their values and the rest stay unset.
 */
using System;
using MidaTo.Shared.Services;

namespace MidaTo.Android
{
    public class SystemInfo : SystemInfoBase
    {
        protected override void Init()
        {
            try
            {
                DeviceManufacturer = global::Android.OS.Build.Manufacturer;
                SystemVersion = global::Android.OS.Build.VERSION.Release;
                DeviceModel = global::Android.OS.Build.Model;
                global::Android.Content.PM.PackageInfo pInfo = global::Android.App.Application.Context.PackageManager.GetPackageInfo(global::Android.App.Application.Context.PackageName, 0);
                ApplicationVersion = pInfo.VersionName;
            }
            catch (Exception)
            {
            }
        }
    }
}
