namespace MidaTo.Shared.Models.Goods
{
    /// <summary>
    /// Represents validation failure when adding commodities.
    /// Notice that these values match Entities.API.ErrorCode
    /// </summary>
    public enum CommodityValidationErrorCode
    {
        /// <summary>
        /// None, -1, means no error; zero is an unknown error. The values are kept as numbers, so
        /// do not renumber them.
        /// </summary>
        None = -1,
        UnknownError = 0,

        NameIsRequired = 1,
        NumberIsRequired = 2,
        AmountIsMissing = 3,
        GoodsCategoryIsMissing = 4,
        UnitIsMissing = 5,
        PriceIsMissing = 6
    }
}
