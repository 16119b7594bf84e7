/*
 * Serializable company settings: day counts before and after for regular and absence entries, plus
 * the nested Options feature switches; only NumberOfDaysAfterwards is nullable.
 */
using System;

namespace MidaTo.Shared.Models.UserObject
{
    [Serializable]
    public class Company
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? NumberOfDaysAfterwards { get; set; }
        public int NumberOfDaysBefore { get; set; }
        public int AbsenceNumberOfDaysAfterwards { get; set; }
        public int AbsenceNumberOfDaysBefore { get; set; }
        public Options Options { get; set; }
    }
}
