/*
 * Extends IControlDataModel with a list of RUHReportComment items, their count, a display string,
 * a ListChanged event and an add-comment flag.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.RUH;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface ICommentControlDataModel : IControlDataModel
    {
        event Action ListChanged;

        IList<RUHReportComment> Items { get; }

        int Count { get; }

        string DisplayValue { get; }

        bool AllowAddComment { get; }
    }
}
