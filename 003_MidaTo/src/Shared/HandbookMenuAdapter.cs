using Android.Views;
using Android.Widget;
using MidaTo.Android.Adapters;
using Android.Content;
using MidaTo.Android.Controls;
using Android.Graphics;
using MidaTo.Android.Pages.Mobile.Signature;
using Android.Util;
using Android.Runtime;
using MidaTo.Android.Pages.Base;
using AndroidX.RecyclerView.Widget;
using Android.Views.InputMethods;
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
