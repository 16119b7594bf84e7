namespace MidaTo.Tests
{
    using MidaTo.Shared;
    using Xunit;

    /// <summary>
    /// The rule behind the app-update prompt: an update is offered only when the server's version is newer.
    /// </summary>
    public class AppVersionComparerTests
    {
        [Theory]
        [InlineData("1.2", "1.10", true)]
        [InlineData("1.10", "1.2", false)]
        [InlineData("1.2", "1.2.0", false)]
        [InlineData("1.2.x", "1.2.1", true)]
        [InlineData(null, "1.0", false)]
        [InlineData("1.0", null, false)]
        public void UpdateIsNeededOnlyForANewerServerVersion(string current, string server, bool expected)
        {
            Assert.Equal(expected, new AppVersionComparer().Compare(current, server));
        }
    }
}
