/*
 * Declares the action kinds for signature rows of external work hours, the operations on an
 * approver entry, and a callback that reports an approver row by its integer position.
 */
using MidaTo.Android.Adapters;
using global::Android.Views;
using global::Android.Content;
using MidaTo.Shared.Models.WorkHours;
using MidaTo.Shared.Localization;
using global::Android.Widget;
using MidaTo.Android.Helpers;
using MidaTo.Shared;
using global::Android.Runtime;
using AndroidX.RecyclerView.Widget;
using MidaTo.Shared;
using global::Android.Graphics;

namespace MidaTo.Android.Adapters.ExternalHours
{
    public enum WHExtSignAction
    {
        Select,
        ViewComment,
    }

    public enum ApproverOp
    {
        Edit,
        Delete,
        Select
    }

    public delegate void OnApproverAction(int position);
}
