/*
 * Result of saving a transportation registration, with an Id, a message and a validation code
 * derived from that Id.
 */
using MidaTo.Shared.Models.Goods;

namespace MidaTo.Shared.Models.Results
{
    public class SaveTransportationRegistrationResult : BaseResult
    {

        public int Id { get; set; }

        public string Message { get; set; }

        public GoodsValidationErrorCode InvalidMemberType
        {
            get
            {
                // An Id equal to a defined GoodsValidationErrorCode value is read as that code.
                // Any other Id, for example one not in the enum, gives None.
                if (System.Enum.IsDefined(typeof(GoodsValidationErrorCode), Id))
                    return (GoodsValidationErrorCode)Id;
                else
                    return GoodsValidationErrorCode.None;
            }
        }

        public SaveTransportationRegistrationResult() { }
    }
}
