/*
 * Shared base for multi-choice lookup controls, with a list event, a selection event, a
 * retain-selection switch, and no-op Select and Flush that subclasses override to toggle items and
 * persist the chosen ids.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseMultiLookupControlDataModel : BaseControlDataModel, IMultiLookupControlDataModel
    {
        protected IPushListener _pushListener;
        protected bool _collectionDirty = false;
        /// <summary>
        /// Whether a reload should carry over the in-memory selection instead of taking it from the
        /// freshly loaded items.
        /// </summary>
        protected bool retainSelection;

        public event Action ListChanged;
        public event Action SelectionChanged;

        /// <summary>
        /// This auto-property has its own storage and does not read _collectionDirty; subclasses
        /// that use the field override it.
        /// </summary>
        public virtual bool CollectionDirty
        {
            get;
            set;
        }

        public virtual bool RetainSelection
        {
            get
            {
                return retainSelection;
            }
            set
            {
                retainSelection = value;
            }
        }

        public BaseMultiLookupControlDataModel(IPushListener pushListener)
        {
            _pushListener = pushListener;
        }

        public virtual void NotifyItemsChanged()
        {
            ListChanged?.Invoke();
        }

        public virtual void NotifySelectionChanged()
        {
            SelectionChanged?.Invoke();
        }

        /// <summary>
        /// Does nothing here; in subclasses position is an index into the displayed items.
        /// </summary>
        public virtual void Select(int position)
        {

        }

        public virtual void Flush()
        {
        }

        public abstract Task<BaseResult> RefreshAsync();

        public abstract IList<INamed> Items { get; }

        public abstract string DisplayValue { get; }

        public abstract string SearchTerm { get; set; }
    }
}
