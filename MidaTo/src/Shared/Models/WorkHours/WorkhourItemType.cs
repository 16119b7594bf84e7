/*
 * Item kinds with implicit values: HoursRegistration 0, AbsenceRegistration 1.
 */
namespace MidaTo.Shared.Models.WorkHours
{
    public enum WorkhourItemType
    {
        HoursRegistration,
        AbsenceRegistration
    }
}
