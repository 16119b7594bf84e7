/*
 * Callback types for work hour editing, covering changes to instance names, time, date and day,
 * week index updates, and filled-up days. OnWeeksUpdated passes its index list by ref, so a
 * handler can replace the list the caller holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MidaTo.Shared.Models;
using MidaTo.Shared.Models.Menu;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MidaTo.Shared.Localization;

namespace MidaTo.Shared
{
    public delegate void OnInstanceNameChanged(Instance item);
    public delegate Task OnCurrentItemTimeChanged();
    public delegate void OnCurrentItemUpdated();
    public delegate Task OnCurrentItemDateChanged(DateTime date);
    public delegate void OnWeeksUpdated(ref List<int> indices);
    public delegate void OnDayChanged();
    public delegate void OnDayFilledUpDelegate(FilledUpEventArgs e);
}
