namespace TinyIoC
{
    /// <summary>
    /// Determines the action that will take place if an attempt is made to resolve an named type
    /// if that name cannot be found
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Attempt to resolve as an unregistered type using the specifed unregistered resolution failure action.
        /// </summary>
        AttemptUnnamedResolution = 0,

        /// <summary>
        /// Fail resolution
        /// </summary>
        Fail = 1
    }
}
