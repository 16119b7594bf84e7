/*
 * Callback type that receives the chosen coordinates. Because selectedFromMap defaults to false, a
 * caller that omits it reports a selection that was not made from the map.
 */
using global::Android.Content;
using global::Android.Graphics;
using MidaTo.Shared;
using MidaTo.Shared.Localization;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Handbook;
using MidaTo.Android.Helpers;

namespace MidaTo.Shared
{
	public delegate void OnUniversalMapCallback(LocationBase coordinates, bool selectedFromMap = false);
}
