/*
 * List adapter contract whose whole contents can be replaced at once with a new list of named
 * items.
 */
using MidaTo.Shared.Models;
using System.Collections.Generic;
using global::Android.Widget;

namespace MidaTo.Android.Adapters.UniversalSelectPageAdapters
{
    public interface IUpdateAll : IListAdapter
	{
        void UpdateAll(IList<INamed> collection);
	}
}
