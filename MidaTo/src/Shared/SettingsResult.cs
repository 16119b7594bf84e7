using MidaTo.Shared.Models.Results;

namespace MidaTo.Shared
{
    /// <summary>
    /// Adds user settings to the common result fields; they stay null until assigned.
    /// </summary>
    public class SettingsResult : BaseResult
    {
        public UserSettings Settings { get; set; }
    }
}
