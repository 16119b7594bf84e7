/*
 * Contract for raising keyboard visibility changes and for subscribing to them; true means the
 * keyboard is visible.
 */
using System;

namespace MidaTo.Android.Pages
{
    public interface IKeyboardShowHideEventDispatcher
    {
        event Action<bool> OnKeyboardVisible;
        void InvokeKeyboardVisibilityChanged(bool isVisible);
    }
}
