/*
 * Callback types for document dialogs: the OK callback asynchronously produces a DCNode, and the
 * close callback returns a Task for the caller to await.
 */
using System.Threading.Tasks;
using global::Android.Content;
using global::Android.Views;
using AndroidX.AppCompat.App;
using MidaTo.Android.Adapters;
using global::Android.Text;
using MidaTo.Android.Controls;
using global::Android.Runtime;
using MidaTo.Shared;
using AndroidX.RecyclerView.Widget;
using MidaTo.Shared.Localization;
using MidaTo.Shared;
using MidaTo.Android.Controls;
using MidaTo.Shared.Models.Documents;

namespace MidaTo.Android.Pages.Dialogs.Documents
{
    public delegate Task<DCNode> OnOkCallback();
    public delegate Task OnCloseCallback();
}
