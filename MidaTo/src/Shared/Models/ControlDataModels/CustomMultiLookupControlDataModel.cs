/*
 * Multi-choice lookup that keeps the chosen ids in a local list while items are toggled, and hands
 * that list to the save delegate only on Flush. Items reloads from the delegate when dirty,
 * carries the selection across reloads, and filters by a search term while keeping selected items
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomMultiLookupControlDataModel : BaseMultiLookupControlDataModel
    {
        readonly Action<string> _setSearchTerm;
        readonly Func<string> _getDisplayValue;
        readonly Func<IList<INamed>> _getItems;
        readonly Action<List<int>> _saveSelection;
        List<INamed> _items;

        /// <summary>
        /// Ids chosen so far; this is the list passed to saveSelection on Flush.
        /// </summary>
        List<int> selectedIds = new List<int>();
        string _searchTerm = string.Empty;

        readonly RefreshCallback _refreshCallback;

        public CustomMultiLookupControlDataModel(Func<string> getDisplayValue, Func<IList<INamed>> getItems, Action<List<int>> saveSelection, RefreshCallback refreshCallback, IPushListener pushListener) : base(pushListener)
        {
            _getDisplayValue = getDisplayValue;
            _getItems = getItems;
            _saveSelection = saveSelection;
            _refreshCallback = refreshCallback;
        }

        public override IList<INamed> Items
        {
            get
            {
                if (_items == null || _collectionDirty)
                {
                    // After the first read retainSelection is true, so later reloads take the ids
                    // from the old in-memory flags; on the first read they come from the freshly
                    // loaded items instead.
                    if (retainSelection)
                    {
                        selectedIds = _items.Where(x => x.LogicAttributeIsSelected == true).Select(x => x.Id).ToList();

                    }

                    _items = _getItems().ToList();

                    if (!retainSelection)
                    {
                        selectedIds = _items.Where(x => x.LogicAttributeIsSelected == true).Select(x => x.Id).ToList();
                    }
                    _collectionDirty = false;
                }


                // Selected items stay in the filtered view: with search "pu" over Pump (id 1) and
                // a selected Valve (id 2), both are returned.
                List<INamed> items = string.IsNullOrEmpty(_searchTerm) ?
                                                       _items :
                                                       _items.Where(x => x.Name.ToLower().Contains(_searchTerm.ToLower()) || selectedIds.Contains(x.Id)).ToList();
                
                // Re-applies the selection flags to every returned item by id, since reloaded
                // items may carry different flags.
                if (retainSelection && selectedIds != null)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (selectedIds.Contains(items[i].Id))
                            items[i].LogicAttributeIsSelected = true;
                        else
                            items[i].LogicAttributeIsSelected = false;
                    }
                    retainSelection = false;
                }

                // Whichever branch ran above, retainSelection is true when the getter returns.
                if (!retainSelection)
                {
                    retainSelection = true;
                }

                return items;
            }
        }

        public override string DisplayValue => _getDisplayValue();

        public override string SearchTerm
        {
            get => _searchTerm;
            set
            {
                if (!string.Equals(_searchTerm, value, StringComparison.OrdinalIgnoreCase))
                {
                    _searchTerm = value;
                    NotifyItemsChanged();
                }
            }
        }

        public override bool IsRequired { get; set; }

        public override bool CollectionDirty
        {
            get => _collectionDirty;
            set => _collectionDirty = value;
        }

        /// <summary>
        /// Position indexes the filtered Items, and reading Items may reload the list first.
        /// </summary>
        public override void Select(int position)
        {
            // -1 clears all flags and chosen ids and marks the list dirty for reload.
            if (position == -1)
            {
                selectedIds.Clear();
                _items?.ForEach(x => x.LogicAttributeIsSelected = false);
                selectedIds.Add(position);
                CollectionDirty = true;
                return;
            }
            
            INamed item = Items[position];

            // An id not yet chosen is added and its item flagged as selected.
            if (!selectedIds.Contains(item.Id))
            {
                selectedIds.Add(item.Id);
                item.LogicAttributeIsSelected = true;
            }
            else
            {
                int existingIndex = selectedIds.FirstOrDefault(x => x == item.Id);

                if (existingIndex > 0)
                {
                    selectedIds.Remove(existingIndex);
                    item.LogicAttributeIsSelected = false;
                }
            }
        }

        /// <summary>
        /// Only here does the selection reach the owner, followed by SelectionChanged.
        /// </summary>
        public override void Flush()
        {
            _saveSelection(selectedIds);
            NotifySelectionChanged();
        }

        public override void NotifyItemsChanged()
        {
            _collectionDirty = true;
            base.NotifyItemsChanged();
        }

        /// <summary>
        /// Unlike the single lookup, refreshing does not mark the list dirty; that comes through
        /// NotifyItemsChanged or CollectionDirty.
        /// </summary>
        public override async Task<BaseResult> RefreshAsync()
        {
            BaseResult result = new BaseResult { StatusCode = System.Net.HttpStatusCode.OK };

            if (_refreshCallback != null)
            {
                result = await _refreshCallback();
            }

            return result;
        }

        /// <summary>
        /// An empty filtered view passes; otherwise the display value must be non-empty.
        /// </summary>
        public override bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false)
        {
            message = ViewModelBase.StringService.DoesNotSeemToBeValid;

            if (Items.Count != 0)
            {
                return !string.IsNullOrEmpty(_getDisplayValue());
            }
            return true;
        }
    }
}
