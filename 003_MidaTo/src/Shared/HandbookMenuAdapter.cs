using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using global::Android.Content;
using MidaTo.Android.Controls;
using global::Android.Graphics;
using MidaTo.Android.Pages.Mobile.Signature;
using global::Android.Util;
using global::Android.Runtime;
using MidaTo.Android.Pages.Base;
using AndroidX.RecyclerView.Widget;
using global::Android.Views.InputMethods;
using MidaTo.Shared;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared.Models.Roadmap;
using MidaTo.Shared.Localization;
using MidaTo.Android.Controls.CacheProviders;
using AndroidResourcesLocalization = MidaTo.Android.Localization.MidaToResources;
using static MidaTo.Shared.Application;

namespace MidaTo.Shared
{
	/// <summary>
	/// Raised with the handbook node whose cell was picked.
	/// </summary>
	public delegate void HandbookMenuCellSelect(DocumentNodeCompact node);
}
