/*
 * Abstract base for comment-list controls: subclasses supply the RUHReportComment items and their
 * count, and NotifyItemsChanged raises ListChanged to tell listeners the list changed.
 */
using MidaTo.Shared.Models.RUH;
using System.Collections.Generic;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseCommentControlDataModel : BaseControlDataModel, ICommentControlDataModel
    {
        public abstract IList<RUHReportComment> Items { get; }
        public abstract int Count { get; }

        public event System.Action ListChanged;

        public virtual bool AllowAddComment { get; }
        public virtual string DisplayValue { get; }

        /// <summary>
        /// Nothing is raised when no handler is attached.
        /// </summary>
        public virtual void NotifyItemsChanged()
        {
            ListChanged?.Invoke();
        }

    }
}
