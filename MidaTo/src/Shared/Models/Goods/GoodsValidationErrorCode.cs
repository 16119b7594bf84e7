namespace MidaTo.Shared.Models.Goods
{
    /// <summary>
    /// Represents validation failure when adding commodities.
    /// Notice that these values match Entities.API.ErrorCode
    /// </summary>
    public enum GoodsValidationErrorCode
    {
        /// <summary>
        /// None, -1, means no error; zero is an unknown error; Success is 1000. All values are
        /// fixed numbers.
        /// </summary>
        None = -1,
        UnknownError = 0,

        UserIsMissing = 1,
        GoodsIsNotFound = 2,
        AmountIsMissing = 3,
        ProjectIsMissing = 4,
        DateIsRequired = 5,
        GoodsCategoryIsNotFound = 6,
        GoodsDoesNotBelongToTheCompany = 7,
        ProjectNotFound = 8,

        /// <summary>
        /// Numbers jump from 10 to 13 and from 21 to 27. Values are fixed, so the gaps stay unused.
        /// </summary>
        GoodsIdIsMissing = 9,
        InvalidOrMissingSubProject = 10,
        SubProjectDoesNotExist = 13,
        SubProjectDoesNotBelongToTheProject = 14,
        CannotVerifyOwnership = 15,
        CouldNotUpdateAmount = 16,
        InvalidOrMissingVehicleId = 17,
        VehicleDoesNotExist = 18,
        VehicleDoesNotBelongToTheCompany = 19,
        DoesNotBelongToTheCompany = 20,
        NotFound = 21,
        SignatureError = 27,
        CommentTooLong = 28,
        
        //Production and Consumption (DCI-number)
        GoodsConsumptionDciNumberIsMissing = 30,
        /// <summary>
        /// Part of the production and consumption group that starts at 30.
        /// </summary>
        GoodsFlowNotFound = 31,
        GoodsLocationNotFound = 32,

        //Transportation
        TransportationPickedUpTimeIsRequired = 40,
        TransportationDeliveredTimeIsRequired = 41,
        TransportationPickedUpIdIsMissing = 42,
        TransportationPickedUpLocationDoesNotExist = 43,
        TransportationDeliveredIdIsMissing = 44,
        TransportationDeliveredLocationDoesNotExist = 45,
        TransportationTrailerDoesNotExist = 46,
        TransportationTrailerAmountIsMissing = 47,
        TransportationIlligalCombinationOfDeliveredDeliveredListOrPickedUpPickedUpList = 48,

        /// <summary>
        /// Overdue, 50, sits between the transportation group and the production time group.
        /// </summary>
        Overdue = 50,

        //Production - time
        ProductionTimeForMultipleProducts = 51,
        ProductionFuelAmountForMultipleProducts = 52,
        ProductionTimeAndFuelAmountForMultipleProducts = 53,
        /// <summary>
        /// Signing and permission errors the pages handle; their numbers are not named in the code,
        /// so they follow the known ones.
        /// </summary>
        InvalidOrUnsignableGoodsRegistrationId = 54,
        NonSignableGoodsRegistration = 55,
        CouldNotSignGoodsRegistration = 56,
        PermissionDenied = 57,
        RequiredParameterIsMissing = 58,

        //Success
        Success = 1000
    }
}
