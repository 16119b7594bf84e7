/*
 * Weather log errors: None -1, UnknownError 0, field codes 1 to 5.
 */
namespace MidaTo.Shared.Models.Projects
{
    public enum WeatherLogErrorType
    {
        None = -1,
        UnknownError = 0,

        ProjectIdIsRequired = 1,
        WeatherTypeIsRequired = 2,

        SubProjectIdIsRequired = 3,
        
        TempMin = 4,
        TempMax = 5
    }
}
