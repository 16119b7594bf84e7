/*
 * Transport registration time picker kinds, numbered 0 to 3.
 */
namespace MidaTo.Shared.Models.Goods
{
    public enum TransportationRegistrationTimePickerType
    {
        PickUpClock = 0,
        DeliveredClock = 1,
        Latency = 2,
        WorkingHours = 3
    }
}
