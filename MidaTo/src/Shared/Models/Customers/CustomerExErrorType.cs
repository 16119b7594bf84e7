/*
 * Customer validation error kinds: None -1, Unknown 0, and field codes from 1, with the extended
 * data fields at 4 to 10.
 */
namespace MidaTo.Shared.Models.Customers
{
    public enum CustomerExErrorType
    {
        None = -1,
        Unknown = 0,

        Name = 1,
        CustomerNumber = 2,
        Email = 3,

        //Extended data
        Address = 4,
        PostalNo = 5,
        Place = 6,
        OrgNum = 7,
        Mobile = 8,
        Telephone = 9,
        Comment = 10
    }
}
