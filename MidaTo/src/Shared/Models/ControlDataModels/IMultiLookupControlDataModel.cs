using System;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.ControlDataModels
{
    /// <summary>
    /// Lookup that allows several selected items instead of a single index.
    /// </summary>
    public interface IMultiLookupControlDataModel : IControlDataModel
    {
        IList<INamed> Items { get; }

        string DisplayValue { get; }

        string SearchTerm { get; set; }
        bool CollectionDirty { get; set; }

        /// <summary>
        /// Whether or not the ControlDataModel should hold on to the selections
        /// </summary>
        /// <value><c>true</c> if retain selection; otherwise, <c>false</c>.</value>
        bool RetainSelection { get; set; }

        /// <summary>
        /// ListChanged covers the item list, while SelectionChanged covers the chosen items.
        /// </summary>
        event Action ListChanged;
        event Action SelectionChanged;

        /// <summary>
        /// call this method of you want to set IsVisibled to "Selected" for the item at position
        /// 
        /// </summary>
        /// <param name="position">Position.</param>
        void Select(int position);

        /// <summary>
        /// Call this method on to remove all the items from the List
        /// Only call if RetainSelection is true
        /// </summary>
        void Flush();
    }
}
