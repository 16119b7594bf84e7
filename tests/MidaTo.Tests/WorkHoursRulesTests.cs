/*
 * Tests for the figures several work-hour screens show. One checks how the salary summary turns
 * wage values into pie slices of 360 degrees. Others check how an hour bank transaction prints its
 * sign and hours, and which fields ExternalApproverWriter sends. The last checks that a week's
 * total comes from the suggested week put in SuggestionCache; that cache is static and is reset in
 * a finally block so later tests start clean.
 */
namespace MidaTo.Tests
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text;
    using MidaTo.Shared;
    using MidaTo.Shared.EntityWriters;
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.ExternalHours;
    using MidaTo.Shared.Models.UserObject;
    using MidaTo.Shared.Models.WorkHours;
    using MidaTo.Shared.Models.WorkHours.HourBank;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>
    /// The rules the salary summary, the hour bank, the external approval and the hours overview rest on: the summary's
    /// pie slices, the sign of an hour bank transaction, the approver the app sends to be verified, and a week's hours.
    /// </summary>
    [Collection("Device")]
    public class WorkHoursRulesTests
    {
        public WorkHoursRulesTests()
        {
            TestDevice.Prepare();
        }

        [Theory]
        [InlineData(4, "Four")] // exactly four wages: the fourth keeps its own slice
        [InlineData(5, null)] // five or more: the rest become one "Other" slice
        public void TheSummaryPieShowsTheThreeLargestAndTheRestInOneSlice(int wages, string fourthSlice)
        {
            // The wages get values 10, 9, 8, 7 and 6, so the order of the names is also the order
            // of size.
            string[] names = { "One", "Two", "Three", "Four", "Five" };
            var summary = new Summary
            {
                Items = new ObservableCollection<WageSummaryItem>(Enumerable.Range(0, wages).Select(i => new WageSummaryItem { Id = i + 1, Name = names[i], Value = 10 - i })),
            };

            var slices = summary.TopItems;

            // With four wages the fourth keeps its name. With five, the last two merge into the
            // string service's Other text.
            Assert.Equal(new[] { "One", "Two", "Three", fourthSlice ?? Shared.ViewModels.ViewModelBase.StringService.Other }, slices.Select(s => s.Name));
            // A slice is its share of 360 degrees. With four wages the sum is 34, so the first
            // slice is 10 / 34 × 360 ≈ 105.88; with five the sum is 40, giving 90.
            Assert.Equal(10d / summary.Items.Sum(i => i.Value) * 360d, slices[0].Value, 6);
            Assert.Equal(360d, slices.Sum(s => s.Value), 6);
        }

        [Theory]
        [InlineData(6.5, "+ 6H 30m")]
        [InlineData(-2.25, "- 2H 15m")]
        public void AnHourBankTransactionShowsItsSignAndItsHours(double amount, string shown)
        {
            // The sign comes first, then whole hours, then the rest of the hour in minutes: 6.5
            // gives + 6H 30m, and −2.25 gives − 2H 15m.
            Assert.Equal(shown, new Transaction { Amount = amount }.DisplaySpan);
        }

        [Fact]
        public void AnApproverIsSentWithItsCodeAndThePrefixAsANumber()
        {
            var approver = new ExternalApprover
            {
                Name = "Ola Hansen", Company = "Fjord AS", Email = "ola@fjord.no", MobileNumber = "91234567", ProjectId = 11,
                VerificationCodeId = "c1", VerificationCode = "123456", Country = new CountryCodeItem { Name = "Norway", MobilePrefix = "+47" },
            };
            var sb = new StringBuilder();

            // The writer takes the approver and the builder by ref and returns the JSON text.
            var sent = JObject.Parse(new ExternalApproverWriter(ref approver).Write(ref sb));

            // The mobile prefix "+47" is sent as the number 47.
            Assert.Equal(47, (int)sent["Prefix"]);
            Assert.Equal("123456", (string)sent["VerificationCode"]);
            Assert.Equal("c1", (string)sent["VerificationCodeId"]);
            // The approver's Company is sent under "CompanyName", and an approver without an id
            // sends no "Id" at all.
            Assert.Equal("Fjord AS", (string)sent["CompanyName"]);
            Assert.Null(sent["Id"]);
        }

        [Fact]
        public void AWeekIsMeasuredAgainstTheSuggestedWeekEvenWhenItIsShorterThanForty()
        {
            // Monday to Friday 07:00 - 14:30, the weekend empty: 37.5 hours.
            var suggestion = new WorkhourSuggestion();
            // Five days of 07:00 to 14:30 are 7.5 hours each, 37.5 in all; the two weekend days
            // are empty.
            suggestion.Days = Enumerable.Range(0, 7)
                .Select(i => i < 5 ? new WorkhourDay { StartTime = TimeSpan.FromHours(7), EndTime = TimeSpan.FromHours(14.5) } : new WorkhourDay())
                .ToList();
            SuggestionCache.Instance.SetSuggestions(ref suggestion);
            try
            {
                var week = new Week();
                week.CalculateHours();

                // An empty week's total equals the suggested 37.5, not a fixed 40.
                Assert.Equal(37.5, week.OveralTotal);
            }
            finally
            {
                // The cache is static; resetting it keeps this suggestion out of later tests.
                SuggestionCache.Instance.Reset();
            }
        }
    }
}
