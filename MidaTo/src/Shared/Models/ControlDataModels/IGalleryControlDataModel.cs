/*
 * Extends IControlDataModel with an ImageMetaData list, its count, a display string and an
 * add-image flag.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public interface IGalleryControlDataModel : IControlDataModel
    {
        IList<ImageMetaData> Items { get; }

        int Count { get; }

        string DisplayValue { get; }

        bool AllowAddImage { get; }
    }
}
