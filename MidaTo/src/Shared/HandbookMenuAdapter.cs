/*
 * Callback type invoked with the compact document node of the handbook menu cell that was
 * selected. The handler receives a DocumentNodeCompact rather than the cell itself.
 */
using global::Android.Views;
using global::Android.Widget;
using MidaTo.Android.Adapters;
using global::Android.Content;
using MidaTo.Android.Controls;
using global::Android.Graphics;
using global::Android.Util;
using global::Android.Runtime;
using AndroidX.RecyclerView.Widget;
using global::Android.Views.InputMethods;
using MidaTo.Shared;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Shared.Localization;

namespace MidaTo.Shared
{
	public delegate void HandbookMenuCellSelect(DocumentNodeCompact node);
}
