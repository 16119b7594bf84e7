using System;
namespace MidaTo.Shared.Models.Documents
{
    /// <summary>
    /// Used to mark an context so the menu items can be controlled by the consuming object, such as a context menu, floating toolbar etc
    /// </summary>
    [Flags]
    public enum DCMenuContext
    {
        /// <summary>
        /// Bit flags. All is 3, so HasFlag(File) is also true for All.
        /// </summary>
        Folder = 1 << 0,
        File = 1 << 1,
        All = Folder | File
    }
}
