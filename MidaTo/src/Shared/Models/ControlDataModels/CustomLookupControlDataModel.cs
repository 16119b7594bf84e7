/*
 * Single-choice lookup over a list supplied by a delegate. It caches the list, reloads it while
 * marked dirty, and filters it by a case-insensitive search term; an index set against the
 * filtered view is mapped back to the full list before being passed to the owner, which also
 * decides the selected id and display value. Changing the search term, NotifyItemsChanged,
 * RefreshAsync and clearing the selection all mark the cache dirty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomLookupControlDataModel : BaseLookupControlDataModel
    {
        readonly Func<int> _getSelectedId;
        readonly Action<string> _setSearchTerm;
        readonly Func<string> _getDisplayValue;
        readonly Func<IList<INamed>> _getItems;
        readonly Func<string> _getHintValue;
        readonly Action<int> _setSelectedIndex;
        /// <summary>
        /// Cached, unfiltered copy of the delegate's list; indexes handed to the owner refer to
        /// this list.
        /// </summary>
        List<INamed> _items;
        /// <summary>
        /// Culture used for the case-insensitive substring match in the filter.
        /// </summary>
        protected CultureInfo culture = CultureInfo.InvariantCulture;

        public bool UseAlternativeId { get; set; }

        string _searchTerm = string.Empty;

        readonly RefreshCallback _refreshCallback;

        public CustomLookupControlDataModel(Action<string> setSearchTerm, Func<string> getDisplayValue, Func<IList<INamed>> getItems, Action<int> setSelectedIndex, RefreshCallback refreshCallback, IPushListener pushListener, Func<string> getHintValue = null, Func<int> getSelectedId = null) : base(pushListener)
        {
            _getSelectedId = getSelectedId;
            _setSearchTerm = setSearchTerm;
            _getDisplayValue = getDisplayValue;
            _getItems = getItems;
            _setSelectedIndex = setSelectedIndex;
            _getHintValue = getHintValue;
            _refreshCallback = refreshCallback;

            // The list is loaded once up front, so getItems must already be able to answer when
            // the model is built.
            _items = _getItems().ToList();
        }

        public override IList<INamed> Items
        {
            get
            {
                // The dirty flag is not cleared here, so while it stays set every read reloads
                // from the delegate.
                if (_items == null || _collectionDirty)
                {
                    _items = _getItems().ToList();
                }

                if (string.IsNullOrEmpty(_searchTerm))
                {
                    return _items;
                }
                else
                {
                    List<INamed> filteredItems = null;

                    // The kind of the first item decides the filter: for projects a match on
                    // either the name or a non-empty Number counts, so searching "12" finds a
                    // project numbered 1204 even if its name lacks those digits.
                    if (_items.Count > 0 && _items[0] is ProjectBase)
                    {
                        filteredItems = new List<INamed>(_items.Where
                                                            (
                                                                x =>
                                                                    culture.CompareInfo.IndexOf(x.Name, _searchTerm, CompareOptions.IgnoreCase) >= 0
                                                                    ||
                                                                    (!string.IsNullOrEmpty(((x as ProjectBase).Number))
                                                                    && culture.CompareInfo.IndexOf((x as ProjectBase).Number, _searchTerm, CompareOptions.IgnoreCase) >= 0)
                                                            )
                                                        );
                    }
                    else
                    {
                        // Other items match on name only, case-insensitively, anywhere in the
                        // string.
                        filteredItems = new List<INamed>(_items.Where
                                                            (
                                                                x =>
                                                                    culture.CompareInfo.IndexOf(x.Name, _searchTerm, CompareOptions.IgnoreCase) >= 0
                                                            )
                                                        );
                    }
                    return filteredItems;
                }
            }
        }

        public override int SelectedId
        {
            get
            {
                // Without a getSelectedId delegate the base default of -1 is used.
                if (_getSelectedId != null)
                {
                    return _getSelectedId();
                }
                else
                {
                    return base.SelectedId;
                }
            }
        }

        public override int SelectedIndex
        {
            get
            {
                return GetSelectedIndex();
            }
            set
            {
                // The incoming value indexes the filtered Items; the owner receives the position
                // in the full cached list, or -1 when the item is not found there.
                int selectedIndex = -1;

                // -1 clears the selection and makes the next Items read reload.
                if (value == -1)
                {
                    selectedIndex = value;
                    CollectionDirty = true;
                }
                else
                {
                    // Example: cache [A id 1, B id 2, C id 3] with search "c" leaves [C]; value 0
                    // picks C, found at position 2 in the cache, so 2 is passed on.
                    INamed filteredItem = Items[value];

                    INamed selectedItem = _items.FirstOrDefault(x => x.Id == filteredItem.Id);

                    if (selectedItem != null)
                    {
                        selectedIndex = _items.IndexOf(selectedItem);
                    }
                    else
                    {
                        selectedIndex = -1;
                    }
                }


                // The search term is reset after every selection without raising ListChanged, so
                // the next Items read is unfiltered.
                _searchTerm = string.Empty;
                _setSelectedIndex(selectedIndex);
                NotifySelectedIndexChanged();

            }
        }
        public override string DisplayValue => _getDisplayValue();


        public override string HintValue
        {
            get
            {
                if (AllowedHintChange && _getHintValue != null)
                    return _getHintValue();
                else
                    return string.Empty;
            }
        }

        public override string SearchTerm
        {
            get => _searchTerm;
            set
            {
                // Terms that differ only in case count as unchanged and raise nothing; any other
                // change marks the cache dirty and raises ListChanged.
                if (!_searchTerm.Equals(value, StringComparison.OrdinalIgnoreCase))
                {
                    _searchTerm = value;
                    NotifyItemsChanged();
                }
            }
        }

        public override bool IsRequired { get; set; }

        public override bool CollectionDirty
        {
            get => base.CollectionDirty;
            set => base.CollectionDirty = value;
        }

        /// <summary>
        /// Works on a fresh copy from the delegate rather than the cache and matches by SelectedId;
        /// no match gives -1.
        /// </summary>
        private int GetSelectedIndex()
        {
            List<INamed> items = new List<INamed>(_getItems());
            INamed selectedItem = items.FirstOrDefault(x => x.Id == SelectedId);


            if (selectedItem != null)
            {
                return items.IndexOf(selectedItem);
            }
            else
            {
                return -1;
            }
        }

        public override void NotifyItemsChanged()
        {
            _collectionDirty = true;
            base.NotifyItemsChanged();
        }

        public override async Task<BaseResult> RefreshAsync()
        {
            // With no callback the result is a plain OK; either way the cache is marked dirty so
            // the next Items read reloads.
            BaseResult result = new BaseResult { StatusCode = System.Net.HttpStatusCode.OK };

            if (_refreshCallback != null)
            {
                result = await _refreshCallback();
            }

            _collectionDirty = true;

            return result;
        }

        public override bool Validate(ref string message, string labelKey = "", bool enforceFormatting = false)
        {
            message = ViewModelBase.StringService.DoesNotSeemToBeValid;

            // An empty list always passes, otherwise a non-empty display value is needed; Items is
            // the filtered view, so a search matching nothing also passes.
            if (Items.Count != 0)
            {
                return !string.IsNullOrEmpty(_getDisplayValue());
            }
            return true;
        }
    }
}
