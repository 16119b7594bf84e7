/*
 * Image gallery control whose list, count, display text and add permission are all read through
 * delegates supplied at construction, so each read reflects the owner's current images. The
 * append, remove, save and reset delegates are kept in fields alongside them.
 */
using System;
using System.Collections.Generic;
using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared.Models.ControlDataModels
{
    public class CustomGalleryControlDataModel : BaseGalleryControlDataModel
    {
        Func<IList<ImageMetaData>> _getItems;
        Func<string> _getGalleryDisplayValue;
        Action<ImageMetaData> _appendImage;
        Action<int> _removeImage;
        Action _saveImages;
        Func<bool, BaseResult> _resetImages;
        Func<bool> _allowAddImage;

        public CustomGalleryControlDataModel(Func<string> getGalleryDisplayValue, Func<IList<ImageMetaData>> getImages, Action<ImageMetaData> appendImage, Action<int> removeImage, Action saveImages, Func<bool, BaseResult> resetImages, Func<bool> allowAddImage = null)
        {
            _getGalleryDisplayValue = getGalleryDisplayValue;
            _getItems = getImages;
            _appendImage = appendImage;
            _removeImage = removeImage;
            _saveImages = saveImages;
            _resetImages = resetImages;
            _allowAddImage = allowAddImage;
        }

        public override IList<ImageMetaData> Items => _getItems();

        /// <summary>
        /// Adding is allowed by default when no permission delegate was passed.
        /// </summary>
        public override bool AllowAddImage
        {
            get
            {
                if (_allowAddImage == null)
                    return true;
                else
                    return _allowAddImage();
            }
        }

        /// <summary>
        /// Calls the image delegate again rather than caching the list.
        /// </summary>
        public override int Count => _getItems().Count;

        public override string DisplayValue => _getGalleryDisplayValue();
    }
}
