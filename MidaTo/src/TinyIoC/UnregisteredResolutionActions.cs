namespace TinyIoC
{
    /// <summary>
    /// Determines the action that will take place when an attempt to resolve an unregistered type
    /// is made.
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve (create and inject) the unregistered type
        /// </summary>
        AttemptResolve = 0,

        /// <summary>
        /// Fail resolution
        /// </summary>
        Fail = 1,

        /// <summary>
        /// Attempt to resolve (create and inject) the unregistered type on if it is a concrete generic type
        /// (does not work for singletons or non-generic concrete types)
        /// </summary>
        GenericsOnly = 2
    }
}
