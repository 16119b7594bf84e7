/*
 * Signs in a made-up user by assigning Settings.Instance.UserObject with company options chosen
 * per test, then asks the shared RegistrationRules.Instance to validate hours and transports, set
 * which fields a registration shows, and report offline settings. The assignment is what rebuilds
 * the rules, so every test calls SignIn before touching them, and a later SignIn replaces what an
 * earlier one set. Validation results carry a numeric code, with 1000 meaning valid, and the
 * theories pin the codes each rule produces.
 */
namespace MidaTo.Tests
{
    using System;
    using MidaTo.Shared;
    using MidaTo.Shared.Models;
    using MidaTo.Shared.Models.Goods;
    using MidaTo.Shared.Models.Projects;
    using MidaTo.Shared.Models.UserObject;
    using MidaTo.Shared.Models.WorkHours;
    using MidaTo.Shared.ViewModels;
    using Modules = MidaTo.Shared.Models.UserObject.Modules;
    using Xunit;

    /// <summary>
    /// The company's rules as the sign-in gives them (Settings.UserObject → RegistrationRules.Initialize),
    /// and what they allow when hours and goods are saved and which fields a registration shows.
    /// </summary>
    [Collection("Device")]
    public class RegistrationRulesTests
    {
        /// <summary>
        /// The code of a passing ValidationResult; keeping it an int lets valid and failing cases
        /// share one expected-code column in the theories.
        /// </summary>
        private const int Valid = 1000;

        public RegistrationRulesTests()
        {
            TestDevice.Prepare();
        }

        /// <summary>
        /// Days afterwards are fixed at 0, so any date after today falls outside the window (the +1
        /// day case gives 43). A null General or Workhours becomes an empty default, while Offline,
        /// Goods, Forms and Machines stay null unless given, which is how a bare SignIn switches
        /// offline support off again.
        /// </summary>
        private static void SignIn(int role = 1, int daysBefore = 7, Modules.Workhours hours = null, General general = null, Modules.Offline offline = null, Modules.Goods goods = null, Modules.Forms forms = null, Modules.Machines machines = null)
        {
            Settings.Instance.UserObject = new UserObject
            {
                User = new User { Id = Guid.NewGuid(), Role = role },
                Company = new Company
                {
                    NumberOfDaysBefore = daysBefore,
                    NumberOfDaysAfterwards = 0,
                    AbsenceNumberOfDaysBefore = daysBefore,
                    AbsenceNumberOfDaysAfterwards = 0,
                    Options = new Options
                    {
                        General = general ?? new General(),
                        Workhours = hours ?? new Modules.Workhours(),
                        Offline = offline,
                        Goods = goods,
                        Forms = forms,
                        Machines = machines,
                    },
                },
            };
        }

        /// <summary>
        /// A null project still gets the default project 7, so tests that need no project must
        /// clear item.Project after calling this.
        /// </summary>
        private static WorkhourItem Hours(int id, DateTime date, double from, double to, ProjectInner project = null)
        {
            var item = new WorkhourItem { Id = id, Date = date, Project = project ?? new ProjectInner { Id = 7, Name = "Bridge" } };
            item.TimeFrom = TimeSpan.FromHours(from);
            // A TimeTo below TimeFrom, such as 22 to 6, makes a shift that runs past midnight into
            // the next day.
            item.TimeTo = TimeSpan.FromHours(to);
            return item;
        }

        /// <summary>
        /// The rules fill the null result and may replace the item or day through the refs; the
        /// assert checks that the Valid flag and the code agree, and it throws if no result was
        /// produced.
        /// </summary>
        private static int Validate(WorkhourItem item, Day day, Day previous = null, Day next = null)
        {
            ValidationResult result = null;
            RegistrationRules.Instance.Validate(ref result, ref item, ref day, previous, next);
            Assert.Equal(result.Code == Valid, result.Valid);
            return result.Code;
        }

        /// <summary>
        /// The existing entry covers 8 to 12, and any real overlap gives 21. Ends are exclusive: 12
        /// to 14 starts exactly when 8 to 12 ends, and 6 to 8 ends as it starts, so both are valid.
        /// </summary>
        [Theory]
        [InlineData(9, 11, 21)]   // inside
        [InlineData(7, 13, 21)]   // covering
        [InlineData(7, 9, 21)]    // over the start
        [InlineData(11, 13, 21)]  // over the end
        [InlineData(8, 12, 21)]   // the same hours
        [InlineData(12, 14, Valid)] // touching ends
        [InlineData(6, 8, Valid)]
        public void HoursMayNotOverlapAnotherEntryOfTheDay(double from, double to, int expected)
        {
            SignIn();
            var day = new Day { Hours(1, DateTime.Today, 8, 12) };

            Assert.Equal(expected, Validate(Hours(0, DateTime.Today, from, to), day));
        }

        [Theory]
        [InlineData(5, 21)]
        [InlineData(6, Valid)]
        public void ANightShiftMustEndBeforeTheNextDayStarts(double nextDayStart, int expected)
        {
            // The 22-to-6 shift on yesterday ends at 06:00 today, so a next-day entry from 5
            // overlaps it (21), while one from 6 only touches it.
            SignIn();
            var day = new Day { Hours(1, DateTime.Today.AddDays(-1), 8, 10) };
            var next = new Day { Hours(2, DateTime.Today, nextDayStart, nextDayStart + 4) };

            Assert.Equal(expected, Validate(Hours(0, DateTime.Today.AddDays(-1), 22, 6), day, null, next));
        }

        /// <summary>
        /// With seven days before and none after, -7 lies inside and -8 or +1 outside, giving 43. A
        /// nonzero id is an existing entry and role 4 is exempt, so both pass at -8.
        /// </summary>
        [Theory]
        [InlineData(-7, 0, 1, Valid)]
        [InlineData(-8, 0, 1, 43)]
        [InlineData(1, 0, 1, 43)]
        [InlineData(-8, 5, 1, Valid)] // an existing entry may still be edited
        [InlineData(-8, 0, 4, Valid)] // role 4 has no date window
        public void NewHoursMustFallInTheCompanysDateWindow(int daysFromToday, int id, int role, int expected)
        {
            SignIn(role: role, daysBefore: 7);

            Assert.Equal(expected, Validate(Hours(id, DateTime.Today.AddDays(daysFromToday), 8, 12), new Day()));
        }

        [Theory]
        [InlineData(false, false, false, 4)]
        [InlineData(true, false, false, 5)]
        [InlineData(true, true, false, Valid)]  // order projects need no subproject
        [InlineData(true, false, true, Valid)]
        public void HoursNeedAProjectAndTheMandatorySubproject(bool hasProject, bool isOrder, bool hasSubproject, int expected)
        {
            // Subprojects are on and mandatory: no project gives 4, and a project with subprojects
            // but none chosen gives 5 unless it is an order.
            SignIn(general: new General { SubProject = true, MandatorySubProjectSelection = true });
            var project = hasProject ? new ProjectInner { Id = 7, Name = "Bridge", HasSubprojects = true, IsOrder = isOrder } : null;
            var item = Hours(0, DateTime.Today, 8, 12, project);
            // Hours swaps a null project for the default, so the project is cleared here.
            if (!hasProject)
            {
                item.Project = null;
            }
            if (hasSubproject)
            {
                item.SubProject = new SubProject { Id = 3, Name = "Deck" };
            }

            Assert.Equal(expected, Validate(item, new Day()));
        }

        [Fact]
        public void AnAbsenceWithoutAProjectIsValidatedWhenSubprojectsAreOn()
        {
            SignIn(general: new General { SubProject = true });
            var absence = Hours(0, DateTime.Today, 8, 12);
            absence.Project = null;
            absence.RegType = HoursRegistrationType.Absence;

            // Nothing is asserted beyond Validate's own check, so this passes when the rules
            // return a result for an absence that has no project.
            Validate(absence, new Day());
        }

        [Fact]
        public void ABreakIsRejectedWhenTheCompanyHasNoBreaks()
        {
            // With breaks off, a 30-minute break gives code 3.
            SignIn(hours: new Modules.Workhours { Break = false });
            var item = Hours(0, DateTime.Today, 8, 12);
            item.BreakLength = TimeSpan.FromMinutes(30);

            Assert.Equal(3, Validate(item, new Day()));
        }

        /// <summary>
        /// A single-machine company caps machines at one, and an absence gets the opposite field
        /// set of ordinary hours: no hour type or machine hours, but the wage shown even though the
        /// company hides it.
        /// </summary>
        [Fact]
        public void RulesShowHourFieldsOnHoursOnlyAndLimitMachinesToOneWhenSingle()
        {
            SignIn(hours: new Modules.Workhours { AbsenceRegistration = true, ShowWageToUser = false, MachineHours = true, SingleMachineHour = true }, machines: new Modules.Machines());
            var hours = Hours(0, DateTime.Today, 8, 12);
            var absence = Hours(0, DateTime.Today, 8, 12);
            absence.RegType = HoursRegistrationType.Absence;

            RegistrationRules.Instance.ObeyToRules(ref hours);
            RegistrationRules.Instance.ObeyToRules(ref absence);

            Assert.True(hours.ShowWorkhourType);
            Assert.False(hours.ShowWageToUser);
            Assert.True(hours.ShowMachineHours);
            Assert.Equal(1, hours.MaxMachineCount);
            Assert.False(absence.ShowWorkhourType);
            Assert.True(absence.ShowWageToUser);
            Assert.False(absence.ShowMachineHours);
        }

        [Fact]
        public void OfflineGoodsAndFormsPutTheirScreensInTheOfflineTable()
        {
            SignIn(offline: new Modules.Offline { GoodsOffline = true, FormsOffline = true, NumberOfDaysOffline = 3 },
                goods: new Modules.Goods { Transportation = new Modules.Transportation() },
                forms: new Modules.Forms(), machines: new Modules.Machines());
            var rules = RegistrationRules.Instance;

            Assert.True(rules.IsInitialized);
            Assert.True(rules.OfflineSupport);
            Assert.Equal(3, rules.NumberOfDaysOffline);
            Assert.Contains(OfflineItem.RegisterTransportation, rules.OfflineTOC.Keys);
            Assert.Contains(OfflineItem.GoodMain, rules.OfflineTOC.Keys);
            Assert.Contains(OfflineItem.FormForMachine, rules.OfflineTOC.Keys);

            // The same rules instance is kept, and this bare sign-in with no offline options
            // empties its offline table.
            SignIn();

            Assert.False(rules.OfflineSupport);
            Assert.Empty(rules.OfflineTOC);
        }

        /// <summary>
        /// Codes: 4 without a project, 9 without goods, 3 for a negative amount, and 50 for a new
        /// transport once the app is overdue; a transport with an id may still be edited then.
        /// </summary>
        [Theory]
        [InlineData("", ApplicationState.Online, 0, Valid)]
        [InlineData("no project", ApplicationState.Online, 0, 4)]
        [InlineData("no goods", ApplicationState.Online, 0, 9)]
        [InlineData("negative", ApplicationState.Online, 0, 3)]
        [InlineData("", ApplicationState.Overdue, 0, 50)]    // nothing new once the offline days are over
        [InlineData("", ApplicationState.Overdue, 12, Valid)] // but what is queued may still be edited
        public void ATransportNeedsAProjectGoodsAndNoNegativeAmount(string fault, ApplicationState state, int id, int expected)
        {
            SignIn();
            // The discard only makes sure SyncViewModel's singleton exists before the transport is
            // validated.
            _ = SyncViewModel.Instance;
            // Project 7, gravel, amount 10 and trailer 5, valid as it stands.
            GoodsItemBase transport = OfflineQueueTests.Transport();
            transport.Id = id;
            if (fault == "no project")
            {
                transport.Project = null;
            }
            if (fault == "no goods")
            {
                transport.Product = null;
            }
            if (fault == "negative")
            {
                transport.Amount = -1;
            }
            // AppState is static and shared, so finally puts it back to Online whatever the assert
            // does, keeping later tests from starting overdue.
            ViewModelBase.AppState = state;
            try
            {
                ValidationResult result = null;
                RegistrationRules.Instance.Validate(ref result, ref transport);

                Assert.Equal(expected, result.Code);
            }
            finally
            {
                ViewModelBase.AppState = ApplicationState.Online;
            }
        }

        /// <summary>
        /// A user part and a domain are both needed; empty and null are rejected alike.
        /// </summary>
        [Theory]
        [InlineData("ola.nordmann@firma.no", true)]
        [InlineData("ola.nordmann", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void EmailMustHaveAUserAndADomain(string email, bool expected)
        {
            Assert.Equal(expected, RegistrationRules.Instance.ValidateEmail(email));
        }
    }
}
