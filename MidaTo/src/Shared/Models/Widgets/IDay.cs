/*
 * One day for a widget: fixed Date and Amount, settable display labels and an IsEmpty flag.
 */
using System;

namespace MidaTo.Shared.Models.Widgets
{
    public interface IDay
    {
        DateTime Date { get; }
        double Amount { get; }
        string DayName { get; set; }
        string WeekDayName { get; set; }
        string AmountName { get; set; }
        bool IsEmpty { get; set; }
    }
}
