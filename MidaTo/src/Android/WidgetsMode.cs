/*
 * Widget mode flags, where Normal is 0 and Edit, Move and Loading combine bitwise.
 */
using System;

namespace MidaTo.Android
{
    [Flags]
    public enum WidgetsMode
    {
        Normal = 0,
        Edit = 1,
        Move = 2,
        Loading = 4
    }
}
