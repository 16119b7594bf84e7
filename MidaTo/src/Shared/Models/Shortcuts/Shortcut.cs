/*
 * Represents a navigation shortcut with an Id, button type, name, icon name and layout height. It
 * is built either by JSON deserialization or from a ShortcutDTO. Two static tables, filled once by
 * the static constructor, map navigation Ids to integer weights. Equality through IEquatable
 * matches on Id and Type, while ShortcutComparer also requires equal Names.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using MidaTo.Shared.Models.DTO;

namespace MidaTo.Shared.Models.Shortcuts
{
    public class Shortcut : BindableBase, IEquatable<Shortcut>
    {
        /// <summary>
        /// Each table maps a NavId to a weight. Paired entries such as FormForProject and
        /// FormForProject2 differ by one, so they sit next to each other in any ordering by weight.
        /// </summary>
        public static Dictionary<int, int> OfflineShortCutsPriorities;
        public static Dictionary<int, int> OverdueShortcutsPriorities;

        /// <summary>
        /// Starts at int.MinValue, below every weight in both tables, until OfflineWeight is
        /// assigned.
        /// </summary>
        private int _offlineWeight = int.MinValue;
        private string iconName;
        private double height;

        [JsonProperty("Id")]
        public int Id { get; set; }

        [JsonProperty("Type")]
        public ButtonType Type { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        /// <summary>
        /// The setter strips everything from the last dot onward and lowercases the rest, so
        /// "Camera.Icon.png" becomes "camera.icon" and "Home" becomes "home". The value must not be
        /// null, because LastIndexOf is called on it.
        /// </summary>
        [JsonProperty("IconName")]
        public string IconName
        {
            get
            {
                return iconName;
            }
            set
            {
                int idx = value.LastIndexOf('.');
                if (idx > -1)
                {
                    iconName = value.Substring(0, idx).ToLower();
                }
                else
                {
                    iconName = value.ToLower();
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every assignment without comparing against the old height.
        /// </summary>
        public double Height
        {
            get => height;
            set
            { 
                height = value;
                OnPropertyChanged(nameof(Height));
            }
        }

        public int OfflineWeight { get => _offlineWeight; set => _offlineWeight = value; }

        /// <summary>
        /// Name, icon and height are ignored, so two shortcuts with the same Id and Type are equal
        /// even when their names differ.
        /// </summary>
        public bool Equals(Shortcut other) =>
            this.Id == other.Id && this.Type == other.Type;

        public Shortcut()
        {
        }

        /// <summary>
        /// IconName goes through its setter, so the DTO's icon name is normalized, and the DTO's
        /// numeric Type is cast to ButtonType.
        /// </summary>
        public Shortcut(ShortcutDTO dto)
        {
            this.Id = dto.Id;
            this.Name = dto.Name;
            this.IconName = dto.IconName;
            this.Type = (ButtonType)dto.Type;
        }

        /// <summary>
        /// Runs once before Shortcut is first used, so both tables exist before any code reads
        /// them. Duplicate keys in an initializer would throw here, so the NavId values in each
        /// table must be distinct.
        /// </summary>
        static Shortcut()
        {
            OfflineShortCutsPriorities = new Dictionary<int, int>
            {
                { NavId.FormForProject, 2000 },
                { NavId.FormForProject2, 1999 },
                { NavId.ProjectSubmitPhotos, 1900 },
                { NavId.ProjectSubmitPhotos2, 1899 },
                { NavId.FormForMachine, 1800 },
                { NavId.DeviationReport, 1700 },
                { NavId.DeviationReport2, 1699 },
                { NavId.TransportationRegistration, 1600 },
                { NavId.ConsumptionRegistration, 1500 },
                { NavId.ProductionRegistration, 1400 },
                { NavId.FormsSubmittedProject, 1300 },
                { NavId.FormsSubmittedProject2, 1299 },
                { NavId.FormsSubmittedMachine, 1200 },
                { NavId.FormsOverviewTemporaryProject, 1100 },
                { NavId.FormsOverviewTemporaryProject2, 1099 },
                { NavId.FormOverviewTemporaryMachine, 1000 },
                { NavId.SubmittedPhotosOverview, 900 },
                { NavId.TransportationOverview, 800 },
                { NavId.ConsumptionOverview, 700 },
                { NavId.ProductionOverview, 600 }
            };

            OverdueShortcutsPriorities = new Dictionary<int, int>
            {
                { NavId.FormsSubmittedProject, 400 },
                { NavId.FormsSubmittedProject2, 399 },
                { NavId.FormsSubmittedMachine, 398 },
                { NavId.FormsOverviewTemporaryProject, 397 },
                { NavId.FormsOverviewTemporaryProject2, 396 },
                { NavId.FormOverviewTemporaryMachine, 395 },
                { NavId.SubmittedPhotosOverview, 300 },
                { NavId.TransportationOverview, 200 },
                { NavId.ConsumptionOverview, 100 },
                { NavId.ProductionOverview, 0 }
            };
        }
    }

    public class ShortcutComparer : IEqualityComparer<Shortcut>
    {
        /// <summary>
        /// Unlike Shortcut.Equals, this also requires equal Names. GetHashCode still agrees with
        /// it, because items that compare equal always share Id and Type.
        /// </summary>
        public bool Equals(Shortcut x, Shortcut y) =>
            x.Id == y.Id && x.Type == y.Type && x.Name == y.Name;

        public int GetHashCode(Shortcut obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // The hash is the sum of the Id and Type hashes; for example, Id 3 with a Type whose
            // hash is 2 gives 5. Different pairs can collide, which only affects lookup speed.
            return obj.Id.GetHashCode() + obj.Type.GetHashCode();
        }
    }
}
