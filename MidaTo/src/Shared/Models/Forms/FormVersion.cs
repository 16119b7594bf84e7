using System;
namespace MidaTo.Shared.Models.Forms
{
    /// <summary>
    /// Starts at 1, so a zero value is no valid version. Each value equals its version number.
    /// </summary>
    public enum FormVersion
    {
        /// <summary>
        /// First version of the platform. isVersion option is FALSE, this will also affect how the Tag is
        /// set, and validation of the form
        /// </summary>
        One = 1,
        /// <summary>
        /// Version 2 of the platform. This autmatically changes the way the XAML-interpretator is behaving.
        /// Trigging new form and general tag behaviour.
        /// </summary>
        Two = 2
    }
}
