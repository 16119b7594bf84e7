using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using MidaTo.Shared.ViewModels;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface ILookupControlDataModel : IControlDataModel
    {
        IList<INamed> Items { get; }
        /// <summary>
        /// Index into Items; SelectedIndexChanged fires when it changes.
        /// </summary>
        int SelectedIndex { get; set; }

        string DisplayValue { get; }

        string SearchTerm { get; set; }
        /// <summary>
        /// Flags that Items must be reloaded.
        /// </summary>
        bool CollectionDirty { get; set; }

        event Action ListChanged;
        event Action SelectedIndexChanged;

        /// <summary>
        /// This right is granted to the BBF as the backfend know the parents of the lookup object.
        /// </summary>
        bool AllowedHintChange { get; set; }

        string HintValue { get; }

        /// <summary>
        /// Reloads Items asynchronously; the BaseResult carries success or failure.
        /// </summary>
        Task<BaseResult> RefreshAsync();

        IPushListener PushListener { get; }

        /// <summary>
        /// Id of the selected item in Items.
        /// </summary>
        int SelectedId { get; }
    }
}
