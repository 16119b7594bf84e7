namespace Vector.Xamarin
{
    /// <summary>
    /// The application-wide entry to the dependency resolver that the application's setup filled.
    /// </summary>
    public static class Resolver
    {
        private static IResolver resolver;

        /// <summary>
        /// Sets the resolver; the application base does it once its setup has run.
        /// </summary>
        public static void SetResolver(IResolver value)
        {
            resolver = value;
        }

        /// <summary>
        /// Locate a dependency by type.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            return resolver.Resolve<T>();
        }
    }
}
