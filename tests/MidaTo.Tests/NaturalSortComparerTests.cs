namespace MidaTo.Tests
{
    using System.Collections.Generic;
    using System.Linq;
    using MidaTo.Shared;
    using MidaTo.Shared.Models;
    using Xunit;

    /// <summary>
    /// The order of form categories and countries: numbers inside names sort by value, text by
    /// the user's language, ignoring case.
    /// </summary>
    public class NaturalSortComparerTests
    {
        private static List<string> Sort(bool ascending, string culture, params string[] names)
        {
            List<INamed> items = names.Select(x => (INamed)new BaseINamed { Name = x }).ToList();
            items.Sort(new NaturalSortComparer(ascending, culture));
            return items.Select(x => x.Name).ToList();
        }

        [Fact]
        public void NumbersInNamesSortByValue()
        {
            Assert.Equal(new[] { "Form 2", "Form 10", "form 11", "Form 100" }, Sort(true, "en-US", "Form 100", "form 11", "Form 2", "Form 10"));
        }

        [Fact]
        public void DescendingReversesTheOrder()
        {
            Assert.Equal(new[] { "B", "a2", "a1" }, Sort(false, "en-US", "a1", "B", "a2"));
        }

        [Fact]
        public void TextFollowsTheGivenLanguage()
        {
            // In Norwegian Å is the last letter; in English it sorts with A.
            Assert.Equal(new[] { "Oslo", "Ålesund" }, Sort(true, "nb-NO", "Ålesund", "Oslo"));
            Assert.Equal(new[] { "Ålesund", "Oslo" }, Sort(true, "en-US", "Ålesund", "Oslo"));
        }
    }
}
