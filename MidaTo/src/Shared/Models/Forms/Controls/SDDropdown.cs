/*
 * Models a dropdown control that stores its selection as an option id and resolves it lazily to a
 * DropdownOption from Options. The first entry of Options is never returned as the resolved
 * selection and is left out of Collection, which is the ordered, searchable list built from the
 * other options. SearchTerm filters Collection without regard to case. The selection id is
 * serialized under the JSON name SelectedOption, while the resolved option, search term and
 * collection are JsonIgnore. Valid succeeds only when a selection resolves.
 */
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaTo.Shared.Models.Forms.Controls
{
    public class SDDropdown : DefinitionWithImages, System.IEquatable<SDDropdown>, IRequired
    {
        #region private

        private int? selectedOptionId;

        /// <summary>
        /// Cache of the resolved option; cleared when SelectedOptionId changes and refilled by the
        /// SDSelectedOption getter.
        /// </summary>
        private DropdownOption sdSelectedOption;
        private string searchTerm;
        /// <summary>
        /// Last accepted search term, used to ignore assignments that differ from it only in letter
        /// case.
        /// </summary>
        private string lastContextAwareSearchTerm;
        /// <summary>
        /// Cached options sorted by Ordinal, without the first entry; built on the first read of
        /// Collection.
        /// </summary>
        private List<INamed> collection;

        #endregion

        public bool Required { get; set; }

        public List<DropdownOption> Options { get; set; }

        [JsonProperty("SelectedOption")]
        public int? SelectedOptionId
        {
            get => selectedOptionId;
            set
            {
                // Clearing only on a real change keeps the resolved option when the same id is
                // assigned again.
                if (selectedOptionId != value)
                {
                    sdSelectedOption = null;
                }
                selectedOptionId = value;
            }
        }

        [JsonIgnore]
        public DropdownOption SDSelectedOption
        {
            get
            {
                // Looks the id up in Options on each read until a match is cached. With Options [A
                // (Id 1), B (Id 2)], SelectedOptionId 2 resolves and caches B. SelectedOptionId 1
                // matches A, the first entry, which is not cached, so the getter returns null.
                if (sdSelectedOption == null && Options != null)
                {
                    var curr = Options.FirstOrDefault(x => x.Id == selectedOptionId);
                    if (curr != null && curr != Options[0])
                    {
                        sdSelectedOption = curr;
                    }
                }

                return sdSelectedOption;
            }
            set
            {
                // Sets the cache and the id directly, bypassing the id setter, so the given object
                // is kept even if it is not an element of Options.
                sdSelectedOption = value;
                selectedOptionId = value.Id;
            }
        }

        [JsonIgnore]
        public string SearchTerm
        {
            get { return searchTerm; }
            set
            {
                // string.Compare with ignoreCase true: after "abc", assigning "ABC" is ignored and
                // searchTerm stays "abc"; assigning "abd" is stored and becomes the new reference.
                if (string.Compare(lastContextAwareSearchTerm, value, true) != 0)
                {
                    SetProperty (ref searchTerm, value);
                    this.lastContextAwareSearchTerm = this.searchTerm;
                }
            }
        }

        [JsonIgnore]
        public List<INamed> Collection
        {
            get
            {
                // Options must be non-null on the first read. The cache is rebuilt only when the
                // setter replaces it, not when Options changes later.
                if (collection == null)
                {
                    collection = Options.Skip(1)
                        .OrderBy(x => x.Ordinal)
                        .ToList<INamed>();
                }

                // With no term the cached list itself is returned. With a term, a new list holds
                // the options whose Name contains it, both compared in lower case, so "ar" keeps
                // "Carrot" and "Garlic".
                return string.IsNullOrEmpty(searchTerm)
                    ? collection
                    : new List<INamed>(collection.Where(x => x.Name.ToLower().Contains(searchTerm.ToLower())));
            }
            set
            {
                SetProperty(ref collection, value);
            }
        }

        public SDDropdown() : base()
        {
            this.pictureType = Shared.PictureType.FormDefinitons4;
        }

        /// <summary>
        /// other must be an SDDropdown at runtime; another DefinitionBase subtype makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public override bool Equals(DefinitionBase other)
        {
            if (other == null)
            {
                return false;
            }

            return Equals((SDDropdown)other);
        }

        /// <summary>
        /// Compares the stored ids first, then the resolved options by Id; reading SDSelectedOption
        /// here may fill its cache on both instances. Options and Required are not compared.
        /// </summary>
        public bool Equals(SDDropdown other)
        {
            if (other == null)
            {
                return false;
            }

            if (!definitionId.Equals(other.definitionId))
            {
                return false;
            }
            if (!dataId.Equals(other.dataId))
            {
                return false;
            }

            if (!SelectedOptionId.Equals(other.SelectedOptionId))
            {
                return false;
            }

            if (SDSelectedOption == null && other.SDSelectedOption != null)
            {
                return false;
            }
            if (SDSelectedOption != null && other.SDSelectedOption == null)
            {
                return false;
            }
            if (SDSelectedOption != null && other.SDSelectedOption != null)
            {
                if (!SDSelectedOption.Id.Equals(other.SDSelectedOption.Id))
                {
                    return false;
                }
            }

            if (!DefinitionWithImagesEquals(other))
            {
                return false;
            }

            return true;
        }

        public SDDropdown Clone()
        {
            var clone = new SDDropdown
            {
                definitionId = this.definitionId,
                dataId = this.dataId,
                lable = this.lable,
                information = this.information,
                type = this.type,
                ordinal = this.ordinal,
                Required = this.Required,
                Options = new List<DropdownOption>()
            };

            // Options must be non-null. Each option is copied into a new DropdownOption, whose
            // Label setter also fills Name.
            for (int i = 0; i < this.Options.Count; i++)
            {
                clone.Options.Add(new DropdownOption()
                {
                    Id = this.Options[i].Id,
                    Label = this.Options[i].Label,
                    Ordinal = this.Options[i].Ordinal
                });
            }

            // The field is set directly. If a selection resolves, the setter below assigns a
            // separate copy of it, not the matching element of the clone's Options. The search
            // term and Collection cache are not copied, so the clone builds Collection from its
            // own Options.
            clone.selectedOptionId = this.selectedOptionId;
            if (this.SDSelectedOption != null)
            {
                clone.SDSelectedOption = new DropdownOption()
                {
                    Id = this.SDSelectedOption.Id,
                    Label = this.SDSelectedOption.Label,
                    Ordinal = this.SDSelectedOption.Ordinal
                };
            }

            clone.images = new ObservableList<ImageMetaData>();

            if(this.images != null && this.images.Count>0)
            {
                for (int i = 0; i < this.images.Count; i++)
                {
                    var img = this.images[i];
                    var cimg = new ImageMetaData
                    {
                        Url = img.Url,
                        Status = img.Status,
                        Latitude = img.Latitude,
                        Longitude = img.Longitude,
                        Altitude = img.Altitude,
                        Accuracy = img.Accuracy
                    };
                    clone.images.Add(cimg);
                }
            }

            return clone;
        }

        /// <summary>
        /// Required is not consulted: Valid is false whenever no option resolves, including when
        /// the first option's id is selected.
        /// </summary>
        public bool Valid()
        {
            if (SDSelectedOption == null)
            {
                return false;
            }
            return true;
        }
    }
}
