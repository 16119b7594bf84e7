/*
 * Internal spinner states: default, valid for opening a dialog, and forced reset.
 */
namespace MidaTo.Android.Pages
{
    internal enum SpinnerState
    {
        DefaultState,
        ValidForDlgOpen,
        ForceReset
    }
}
