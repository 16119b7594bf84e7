/*
 * Flag set of menu levels; None 0 is the empty set.
 */
using System;

namespace MidaTo.Shared.Models.Menu
{
    [Flags]
    public enum MenuLevel
    {
        None = 0,
        Pro = 1
    }
}
