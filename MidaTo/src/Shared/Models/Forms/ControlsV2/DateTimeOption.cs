/*
 * Picker modes; DateTime is 0 and so the default, then Date 1, Time 2.
 */
namespace MidaTo.Shared.Models.Forms.ControlsV2
{
    public enum DateTimeOption
    {
        DateTime = 0,
        Date = 1,
        Time = 2,
    }
}
