/*
 * Decides whether an update is needed by comparing two dotted version strings part by part as
 * numbers; it returns true only when the server version is higher.
 */
namespace MidaTo.Shared
{
    using System;
    using System.Linq;

    /// <summary>
    /// Class AppVersionComparer.
    /// </summary>
    public class AppVersionComparer
    {
        /// <summary>
        /// Compares the specified current version.
        /// </summary>
        /// <param name="currentVersion">The current version.</param>
        /// <param name="serverVersion">The server version.</param>
        /// <returns><c>true</c> if update needed, <c>false</c> otherwise.</returns>
        public bool Compare(string currentVersion, string serverVersion)
        {
            // A missing version on either side reports no update instead of throwing.
            if (currentVersion == null)
            {
                return false;
            }

            if (serverVersion == null)
            {
                return false;
            }

            var currentVersionParts = currentVersion.Split('.');
            var serverVersionParts = serverVersion.Split('.');

            int v = 0;
            // The loop runs over the longer of the two part lists, so trailing parts still count.
            // A part missing on one side counts as 0, so 1.2 and 1.2.0 compare equal.
            var longVersion = Math.Max(currentVersionParts.Count(), serverVersionParts.Count());
            for (v = 0; v < longVersion; v++)
            {
                double serverPart = 0;
                double currentPart = 0;

                if (currentVersionParts.Count() > v)
                {
                    // A part that fails to parse counts as 0, since TryParse sets the out value to
                    // 0 on failure.
                    double.TryParse(currentVersionParts[v], out currentPart);
                }

                if (serverVersionParts.Count() > v)
                {
                    double.TryParse(serverVersionParts[v], out serverPart);
                }

                if (currentPart != serverPart)
                {
                    // The first differing part decides the result: for 1.2 against 1.10, 2 is less
                    // than 10, so an update is needed.
                    return currentPart < serverPart;
                }
            }

            return false;
        }
    }
}
