/*
 * Company type of a news item, either MidaTo itself or another company.
 */
namespace MidaTo.Shared
{
    public enum NewsCompanyType
    {
        MidaTo,
        Other
    }
}
