/*
 * Abstract base for image gallery controls: subclasses supply the ImageMetaData items and their
 * count, with optional display text and an add-image switch.
 */
using System.Collections.Generic;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public abstract class BaseGalleryControlDataModel : BaseControlDataModel, IGalleryControlDataModel
    {
        public abstract IList<ImageMetaData> Items { get; }
        public abstract int Count { get; }

        public virtual string DisplayValue { get; }
        public virtual bool AllowAddImage { get; }
    }
}
