/*
 * Shared base for single-choice lookup controls: it holds a push listener, a dirty flag for the
 * item cache, and two events that subclasses raise through the Notify methods when items or the
 * selection change. Subclasses supply the items, search term, display value, selected index and
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidaTo.Shared.Models.Results;
using MidaTo.Shared.ViewModels;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseLookupControlDataModel : BaseControlDataModel, ILookupControlDataModel
    {
        protected IPushListener _pushListener;
        /// <summary>
        /// Set when the cached item list must be reloaded from its source; subclasses read it
        /// directly as well as through CollectionDirty.
        /// </summary>
        protected bool _collectionDirty = false;

        public event Action ListChanged;
        public event Action SelectedIndexChanged;

        public virtual IPushListener PushListener => _pushListener;

        /// <summary>
        /// -1 stands for no selected id; subclasses override this to supply a real one.
        /// </summary>
        public virtual int SelectedId => -1;

        public virtual bool AllowedHintChange
        {
            get;
            set;
        }

        public virtual bool CollectionDirty
        {
            get => _collectionDirty;
            set => _collectionDirty = value;
        }

        public BaseLookupControlDataModel(IPushListener pushListener)
        {
            _pushListener = pushListener;
        }

        public virtual void NotifyItemsChanged()
        {
            ListChanged?.Invoke();
        }

        public virtual void NotifySelectedIndexChanged()
        {
            SelectedIndexChanged?.Invoke();
        }

        public abstract Task<BaseResult> RefreshAsync();

        public abstract int SelectedIndex { get; set; }

        public abstract string DisplayValue { get; }

        public abstract string SearchTerm { get; set; }

        public virtual string HintValue { get; }

        public abstract IList<INamed> Items { get; }
    }
}
