/*
 * Three nesting levels with implicit values: Week 0, Day 1, Item 2.
 */
namespace MidaTo.Shared.Models.WorkHours
{
    public enum HierarchyLevel
    {
        Week,
        Day,
        Item
    }
}
