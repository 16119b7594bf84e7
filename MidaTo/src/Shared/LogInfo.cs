/*
 * Log levels of info, warning and error, with lowercase member names.
 */
namespace MidaTo.Shared
{
    public enum LogInfo
    {
        info,
        warning,
        error
    }
}
