namespace MidaTo.Shared.Models.RUH
{
    /// <summary>
    /// Represents the shape of the severity control
    /// </summary>
    public enum SeverityType
    {
        /// <summary>
        /// None is -1, so ThreeStage is 0 and FiveStage is 1. An unset value reads as ThreeStage.
        /// </summary>
        None = -1,
        /// <summary>
        /// Security deviation registration uses 3 step scale
        /// </summary>
        ThreeStage,
        /// <summary>
        /// Quality deviation registration uses 5 step scale
        /// </summary>
        FiveStage
    }
}
