namespace MidaTo.Tests
{
    using System.Linq;
    using System.Reflection;
    using MidaTo.Shared.Localization;
    using Xunit;

    /// <summary>
    /// The app's texts: every text of the string service has its string resource, so no screen shows a bare key.
    /// </summary>
    public class TextsTests
    {
        [Fact]
        public void EveryKeyOfTheStringServiceHasAStringResource()
        {
            // LocalizationManager.Init names each string field's resource with its first letter in upper case.
            var keys = typeof(StringServiceBase).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string))
                .Select(f => char.ToUpperInvariant(f.Name[0]) + f.Name.Substring(1))
                .ToList();
            var missing = keys.Where(k => typeof(MidaTo.Android.Resource.String).GetField(k) == null).ToList();

            Assert.NotEmpty(keys);
            Assert.Empty(missing);
        }
    }
}
