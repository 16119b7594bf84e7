/*
 * Lists subtasks by looking up the row's views on every bind, with no holder. It writes the
 * subtask's title, serial number and responsible participant's name, then colours the callout by
 * severity through SJAResourceHelper.
 */
using global::Android.Database;
using global::Android.OS;
using global::Android.Runtime;
using global::Android.Views;
using global::Android.Widget;
using System.Collections.Generic;
using MidaTo.Android.Widgets;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.SafeJobAnalysis;
using MidaTo.Shared.Models.RUH;
using XamSvg.Droid;

namespace MidaTo.Android.Adapters.SafeJobAnalysis
{
    public class SubtasksAdapter : MonoAdapter<INamed>
    {
        public SubtasksAdapter(global::Android.Content.Context context, IList<INamed> objects) : base(context, objects)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            var item = objects[position] as Subtask;

            if (view == null)
                view = inflater.Inflate(Resource.Layout.sja_subtask_list_item, null);

            // The title goes into the view with id listitem_task_serialnumber, and SerialNumber
            // goes into listitem_task_code.
            view.FindViewById<MidaToTextView>(Resource.Id.listitem_task_serialnumber).Text = item.Title;
            view.FindViewById<MidaToTextView>(Resource.Id.listitem_task_code).Text = item.SerialNumber;
            // Requires every item to be a Subtask with a ResponsibleParticipant set.
            view.FindViewById<MidaToTextView>(Resource.Id.listitem_task_author).Text = item.ResponsibleParticipant.Name;

            view.FindViewById(Resource.Id.list_item_task_callout).SetBackgroundResource(SJAResourceHelper.GetSubtaskSeverityResource(ref item));

            return view;
        }
    }
}
