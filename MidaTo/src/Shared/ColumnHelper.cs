/*
 * Holds shared layout values for views to bind to: a column width, a header column width, a base
 * font size and font sizes 9 to 19 shifted by a scale. One shared instance is created when the
 * type is first used. It is exposed both statically and through an instance property, so a binding
 * on any object of this type reaches the same values. Stored values change through the inherited
 * SetProperty, which raises PropertyChanged only on a real change. The scaled sizes are computed,
 * so the Scale setter announces them itself.
 */
namespace MidaTo.Shared
{
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.Settings;

    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class ColumnHelper.
    /// </summary>
    public class ColumnHelper : BindableBase
    {
        /// <summary>
        /// This hides the inherited static lock object, and the instance getters below lock on this
        /// one instead.
        /// </summary>
        private static readonly object syncRoot = new object();
        private static ColumnHelper instance = new ColumnHelper();
        private double width;
        private double headerColumnWidth;

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        public double Width
        {
            get { return this.width; }

            set
            {
                this.SetProperty(ref this.width, value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the header column.
        /// </summary>
        /// <value>The width of the header column.</value>
        public double HeaderColumnWidth
        {
            get { return this.headerColumnWidth; }

            set
            {
                this.SetProperty(ref this.headerColumnWidth, value);
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public ColumnHelper Instance
        {
            // An instance-level getter for the shared object, so a binding whose source is any
            // ColumnHelper can reach it through a property path.
            get
            {
                lock (syncRoot)
                {
                    return ColumnHelper.instance;
                }
            }
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static ColumnHelper StaticInstance
        {
            get
            {
                lock (syncRoot)
                {
                    return ColumnHelper.instance;
                }
            }
        }

        private double fontSize;

        /// <summary>
        /// These are the base sizes that the FontSizeN properties add the scale to, and nothing in
        /// this class assigns them again.
        /// </summary>
        private double fontSize9 = 9;
        private double fontSize10 = 10;
        private double fontSize11 = 11;
        private double fontSize12 = 12;
        private double fontSize13 = 13;
        private double fontSize14 = 14;
        private double fontSize15 = 15;
        private double fontSize16 = 16;
        private double fontSize17 = 17;
        private double fontSize18 = 18;
        private double fontSize19 = 19;

        /// <summary>
        /// Gets or sets the font size.
        /// </summary>
        /// <value>The font size.</value>
        public double FontSize
        {
            get { return this.fontSize; }

            set
            {
                this.SetProperty(ref this.fontSize, value);
            }
        }

        /// <summary>
        /// Measures the longest string.
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <param name="aw">The aw.</param>
        public void MeasureLongestString(ref List<string> strings, double aw = 0)
        {
            double longestWidthInDp = 0;
            string longetStringInList = string.Empty;
            // Picks the longest entry by character count. On a tie the earlier entry stays, and an
            // empty list leaves the empty string.
            for (int i = 0; i < strings.Count; i++)
            {
                if (strings[i].Length > longetStringInList.Length)
                {
                    longetStringInList = strings[i];
                }
            }

            // The sum is rounded up to a whole number, and a change is raised only if it differs
            // from the current header width.
            this.HeaderColumnWidth = Math.Ceiling(longestWidthInDp + aw);
        }

        /// <summary>
        /// Measures the specified days.
        /// </summary>
        /// <param name="days">The days.</param>
        public void Measure(ref List<WorkhourDay> days)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnHelper" /> class.
        /// </summary>
        public ColumnHelper()
        {
            // The field is written directly, so no change notification is raised during
            // construction.
            this.fontSize = 16;
        }

        private FontScale scale;

        public FontScale Scale
        {
            get { return this.scale; }

            set
            {
                // SetProperty notifies for Scale only when the value changes, but the eleven
                // notifications below are raised on every set.
                this.SetProperty(ref scale, value);

                // FontSize9 through FontSize19 have no setters, so bindings to them refresh only
                // when these names are announced here.
                this.OnPropertyChanged("FontSize9");
                this.OnPropertyChanged("FontSize10");
                this.OnPropertyChanged("FontSize11");
                this.OnPropertyChanged("FontSize12");
                this.OnPropertyChanged("FontSize13");
                this.OnPropertyChanged("FontSize14");
                this.OnPropertyChanged("FontSize15");
                this.OnPropertyChanged("FontSize16");
                this.OnPropertyChanged("FontSize17");
                this.OnPropertyChanged("FontSize18");
                this.OnPropertyChanged("FontSize19");

            }
        }

        /// <summary>
        /// Adds the integer value of the scale to the base size. For example, a scale whose value
        /// is 2 makes FontSize12 return 14.
        /// </summary>
        public double FontSize9 => this.fontSize9 + (int)this.scale;

        public double FontSize10 => this.fontSize10 + (int)this.scale;

        public double FontSize11 => this.fontSize11 + (int)this.scale;

        public double FontSize12 => this.fontSize12 + (int)this.scale;

        public double FontSize13 => this.fontSize13 + (int)this.scale;

        public double FontSize14 => this.fontSize14 + (int)this.scale;

        public double FontSize15 => this.fontSize15 + (int)this.scale;

        public double FontSize16 => this.fontSize16 + (int)this.scale;

        public double FontSize17 => this.fontSize17 + (int)this.scale;

        public double FontSize18 => this.fontSize18 + (int)this.scale;

        public double FontSize19 => this.fontSize19 + (int)this.scale;
    }
}
