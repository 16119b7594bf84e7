/*
 * Source codes for goods consumption, with 600s for Android and 700s for iOS; a final 1 marks use
 * of a scanner.
 */
namespace MidaTo.Shared.Enums
{
    public enum GoodsConsumptionSource : int
    {
        iOS = 700,
        iOSWithScanner = 701,
        Android = 600,
        AndroidWithScanner = 601
    }
}
