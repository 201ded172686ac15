/*
 * Tests three parts of the match handling. First, the CompanyAndPersonMatch factories, which read
 * company and person ids from Id or ParentId depending on the source, and how IPersonContactHelper
 * copies a match into a view model's company and person fields. Second, the DatePeriod presets,
 * checked against DateTime.Today, where every period ends at the last second of its final day.
 * Third, the autocompleters and the MDO list source, run against Moq mocks of the service so each
 * test can fix the exact query and answer. Mocks match arguments exactly, so a call with other
 * arguments does not get the set-up answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Moq;
using Match = ZenreTix.MailLink.Core.Match;
using Xunit;
using ZenreTix.MailLink.Controls.Autocomplete;
using ZenreTix.MailLink.Controls.Helpers;
using ZenreTix.MailLink.Controls.Mdo.Completers;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.Tests.Controls
{
    public class CompanyAndPersonMatchTests
    {
        /// <summary>
        /// A bare IPersonContact with no other behaviour, so the helper's writes can be checked
        /// directly.
        /// </summary>
        private class Target : IPersonContact
        {
            public Match SelectedContact { get; set; }
            public Match SelectedPerson { get; set; }
        }

        [Fact]
        public void AutocompleterMatchesCarryTheCompanyFirstTheOthersThePerson()
        {
            // Id and ParentId differ so that each factory's reading order shows up in the results.
            var source = new Match { Id = "12", ParentId = "7" };

            // Autocompleter matches carry the company in Id and the person in ParentId, while
            // suggestion matches carry them the other way round.
            var fromBox = CompanyAndPersonMatch.FromCompanyAndPersonAutoCompleter(source);
            var fromSuggestion = CompanyAndPersonMatch.FromCompanyAndPersonSuggestions(source);

            Assert.Equal(12, fromBox.CompanyId);
            Assert.Equal(7, fromBox.PersonId);
            Assert.Equal(7, fromSuggestion.CompanyId);
            Assert.Equal(12, fromSuggestion.PersonId);
            // A null ParentId gives PersonId 0, and the non-numeric Id "x" does not throw.
            Assert.Equal(0, CompanyAndPersonMatch.FromViewMatch(new ViewMatch { Id = "x", ParentId = null }).PersonId);
        }

        [Fact]
        public void CompanyOnlyRefusesPersonData()
        {
            // A company-only match that carries a ParentId throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => CompanyAndPersonMatch.FromCompanyOnlyAutocompleter(new Match { Id = "12", ParentId = "7" }));
            Assert.Equal(12, CompanyAndPersonMatch.FromCompanyOnlyAutocompleter(new Match { Id = "12" }).CompanyId);
        }

        [Fact]
        public void PersonWithCompanyFillsBoth()
        {
            var vm = new Target();
            var match = CompanyAndPersonMatch.FromGetDocumentDialogStatePersons(new Match { Id = "7", ParentId = "12", Text = "Ann Lee", ParentText = "Acme" });

            // The person match itself becomes SelectedPerson, and a company match is built from
            // its ParentId and ParentText.
            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, match);

            Assert.Same(match, vm.SelectedPerson);
            Assert.Equal("12", vm.SelectedContact.Id);
            Assert.Equal("Acme", vm.SelectedContact.Text);
        }

        [Fact]
        public void CompanyRowOrPersonAloneClearsTheOther()
        {
            var vm = new Target { SelectedPerson = new Match(), SelectedContact = new Match() };
            // Id "0" with a company ParentId marks a company-only row, so the person is cleared
            // and only the company is set.
            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, CompanyAndPersonMatch.FromViewMatch(new ViewMatch { Id = "0", ParentId = "12", ParentText = "Acme", DisplayValue = "post@acme.example" }));
            Assert.Null(vm.SelectedPerson);
            Assert.Equal("12", vm.SelectedContact.Id);
            Assert.Equal("Acme", vm.SelectedContact.Text);

            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, CompanyAndPersonMatch.FromCompanyOnlyAutocompleter(new Match { Id = "13", Text = "Beta" }));
            Assert.Equal("Beta", vm.SelectedContact.Text);

            // A person with ParentId "0" has no company, so SelectedContact is cleared.
            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, CompanyAndPersonMatch.FromSaveEmailToZenreTixImpl(new Match { Id = "7", ParentId = "0" }));
            Assert.Equal("7", vm.SelectedPerson.Id);
            Assert.Null(vm.SelectedContact);
        }

        [Fact]
        public void OtherOrNothingLeavesTheSelectionAlone()
        {
            var contact = new Match { Id = "12" };
            var vm = new Target { SelectedContact = contact };

            // Id "-1", and "0" with ParentId "0", select neither a company nor a person, so the
            // existing contact instance stays as it is.
            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, CompanyAndPersonMatch.FromViewMatch(new ViewMatch { Id = "-1" }));
            IPersonContactHelper.UpdateCompanyAndPersonInViewModel(vm, CompanyAndPersonMatch.FromViewMatch(new ViewMatch { Id = "0", ParentId = "0" }));

            Assert.Same(contact, vm.SelectedContact);
            Assert.Null(vm.SelectedPerson);
        }
    }

    public class DatePeriodTests
    {
        [Fact]
        public void LastMonthRunsToItsLastSecond()
        {
            // Both sides depend on DateTime.Today, so the expected values are computed the same
            // way.
            var p = DatePeriod.GetFor(DatePeriods.LastMonth);
            var firstOfThisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            // From is the first of the previous month, and To is one second before the first of
            // this month, so the whole last day is included.
            Assert.Equal(firstOfThisMonth.AddMonths(-1), p.From);
            Assert.Equal(firstOfThisMonth.AddSeconds(-1), p.To);
        }

        [Fact]
        public void ThisMonthYearAndTheLastMonthsRunToTheirLastSecond()
        {
            var firstOfThisMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            Assert.Equal(firstOfThisMonth.AddMonths(1).AddSeconds(-1), DatePeriod.GetFor(DatePeriods.ThisMonth).To);
            Assert.Equal(new DateTime(DateTime.Today.Year + 1, 1, 1).AddSeconds(-1), DatePeriod.GetFor(DatePeriods.ThisYear).To);
            // Last3Months ends at today's last second rather than at a month boundary.
            Assert.Equal(DateTime.Today.AddDays(1).AddSeconds(-1), DatePeriod.GetFor(DatePeriods.Last3Months).To);
        }

        [Fact]
        public void WeeksRunFromMondayToSundayNight()
        {
            var week = DatePeriod.GetFor(DatePeriods.ThisWeek);
            // The int overload gives the same period and Type as the enum overload.
            var last = DatePeriod.GetFor((int)DatePeriods.LastWeek);

            Assert.Equal(DayOfWeek.Monday, week.From.DayOfWeek);
            Assert.True(week.From <= DateTime.Today && DateTime.Today <= week.To);
            // Seven days minus one second: from Monday at midnight to Sunday at its last second.
            Assert.Equal(week.From.AddDays(7).AddSeconds(-1), week.To);
            Assert.Equal(week.From.AddDays(-7), last.From);
            Assert.Equal(DatePeriods.LastWeek, last.Type);
        }

        [Fact]
        public void OpenRangesAreClampedToTheCrmDates()
        {
            // The open-ended presets are clamped to fixed bounds, and Custom starts with the same
            // bounds as All.
            var all = DatePeriod.GetFor(DatePeriods.All);
            var custom = DatePeriod.GetFor(DatePeriods.Custom);

            Assert.Equal(new DateTime(1970, 1, 1), all.From);
            Assert.Equal(new DateTime(2038, 1, 18), all.To);
            Assert.Equal(all.From, custom.From);
            Assert.Equal(all.To, custom.To);
        }

        [Fact]
        public void PresetsOfferedInOrder()
        {
            // Nine presets in this order. Custom is not among them.
            Assert.Equal(
                new[] { DatePeriods.ThisWeek, DatePeriods.LastWeek, DatePeriods.ThisMonth, DatePeriods.LastMonth, DatePeriods.Last3Months, DatePeriods.Last6Months, DatePeriods.ThisYear, DatePeriods.LastYear, DatePeriods.All },
                DatePeriod.GetAll().Select(p => p.Type).ToArray());
        }
    }

    /// <summary>
    /// What the autocompleters ask the service and how they show its answers.
    /// </summary>
    public class AutocompleterTests
    {

        /// <summary>
        /// Returns its arguments as an array so the mock setups below read as lists of matches.
        /// </summary>
        private static Match[] Found(params Match[] matches) { return matches; }

        [Fact]
        public void PersonsAndSalesShowTheirParentAndAreNarrowedByIt()
        {
            var service = new Mock<IMailLinkService>();
            // The whitespace-only ParentText in the second match checks that a blank parent is
            // left out of the display text.
            service.Setup(s => s.GetMatchesByType(MatchType.Person, "an", "12")).Returns(Found(new Match { Text = "Ann", ParentText = "Acme" }, new Match { Text = "Anders", ParentText = " " }));
            service.Setup(s => s.GetMatchesByType(MatchType.Sale, "of", "12")).Returns(Found(new Match { Text = "Offer", ParentText = "Acme" }));

            var persons = new PersonAutocompleter(service.Object).GetMatches("an", "12");
            var sales = new SaleAutocompleter(service.Object).GetMatches("of", "12");

            // Display text is "Text (ParentText)" when a parent is present and just Text when it
            // is blank.
            Assert.Equal(new[] { "Ann (Acme)", "Anders" }, persons.Select(m => m.DisplayValue));
            Assert.Equal("Offer (Acme)", sales.Single().DisplayValue);
        }

        [Fact]
        public void CompaniesAreAskedWithoutParentAndNothingFoundStaysNothing()
        {
            var service = new Mock<IMailLinkService>();
            service.Setup(s => s.GetMatchesByType(MatchType.Contact, "ac", "")).Returns(Found(new Match { Id = "12", Text = "Acme" }));

            // Contacts are queried with an empty parent whatever parent is passed in, so "99" is
            // ignored.
            Assert.Equal("Acme", new ContactAutocompleter(service.Object).GetMatches("ac", "99").Single().DisplayValue);
            // With no setup for projects the mock gives its default answer, and the completer
            // returns null for it.
            Assert.Null(new ProjectAutocompleter(service.Object).GetMatches("x"));
        }

        [Fact]
        public void CompanyOnlySearchGivesCompanyMatches()
        {
            var service = new Mock<IMailLinkService>();
            service.Setup(s => s.GetMatchesByType(MatchType.Company, "ac", "")).Returns(Found(new Match { Id = "12", Text = "Acme" }));

            var match = (CompanyAndPersonMatch)new CompanyOnlyAutocompleter(service.Object).GetMatches("ac").Single();

            Assert.Equal(12, match.CompanyId);
            Assert.Equal("Acme", match.DisplayValue);
            // Verify checks that the request goes out as ContactOnly with an empty parent.
            service.Verify(s => s.GetMatchesByType(MatchType.ContactOnly, "ac", ""));
        }

        [Fact]
        public void CompanyAndPersonSearchReadsCompanyFirst()
        {
            var service = new Mock<IMailLinkService3>();
            // History matches are read company first: Id is the company and ParentId is the
            // person.
            service.Setup(s => s.GetHistoryMatchesByType(MatchType.ContactAndPerson, "")).Returns(Found(new Match { Id = "12", ParentId = "7", Text = "Ann" }));

            var match = (CompanyAndPersonMatch)new CompanyAndPersonAutoCompleter(service.Object).GetHistoryMatches().Single();

            Assert.Equal(12, match.CompanyId);
            Assert.Equal(7, match.PersonId);
        }

        [Fact]
        public void UserGroupsNameAllLocalizeFilterAndSort()
        {
            var service = new Mock<IMailLinkService>();
            // A factory, so each mocked call gets a new list and filtering one answer cannot
            // change the other.
            Func<ICollection<Match>> groups = () => new List<Match>
            {
                new Match { Id = "-1", Text = "[all]" },
                new Match { Id = "3", Text = "US:\"Support\";GE:\"Kundendienst\"" },
                new Match { Id = "2", Text = "Sugar" },
                new Match { Id = "4", Text = "Sales" }
            };
            service.Setup(s => s.GetMatchesByType(MatchType.UserGroup, "su", "")).Returns(groups);
            service.Setup(s => s.GetHistoryMatchesByType(MatchType.UserGroup, "")).Returns(groups);
            var completer = new UserGroupAutocompleter(service.Object);

            var found = completer.GetMatches("su");
            var history = completer.GetHistoryMatches();

            // For "su", the all-groups entry and "Sales" are dropped. The localized group keeps
            // only its US name, and the results are sorted, so only these two remain.
            Assert.Equal(new[] { "Sugar", "Support" }, found.Select(m => m.Text).ToArray());
            Assert.Equal(new[] { "Sugar", "Support" }, found.Select(m => m.DisplayValue).ToArray());
            // In history, the Id "-1" entry shows the localized all-items string and comes first.
            Assert.Equal(ZenreTix.Mail.ResourceStrings.SR_ALL_ITEM, history.First().DisplayValue);
        }

        [Fact]
        public void SelectionsAreLookedUpInTheirTable()
        {
            var service = new Mock<IMailLinkService>();
            service.Setup(s => s.GetHistoryMatchesByType(MatchType.Selection, "contact")).Returns(Found(new Match { Text = "Newsletter" }));

            // The table name goes to the service as the parent argument, while the argument passed
            // here is not part of the query.
            Assert.Equal("Newsletter", new SelectionAutocompleter(service.Object, "contact").GetHistoryMatches("ignored").Single().DisplayValue);
        }

        [Fact]
        public void NamedMdoListIsReadFromTheServiceAndFiltered()
        {
            var service = new Mock<IMailLinkService>();
            service.Setup(s => s.GetMdoList("docTmpl", false, "")).Returns(new List<MdoItem>
            {
                new MdoItem { Id = 1, Name = "Letters", MdoType = MdoType.Group, ChildItems = new List<MdoItem> { new MdoItem { Id = 2, Name = "Offer letter" }, new MdoItem { Id = 3, Name = "Reminder" } } },
                new MdoItem { Id = 4, Name = "Offer", MdoType = MdoType.Item }
            });
            var source = new GenericMdoListSource(service.Object, "docTmpl");

            // The filter ignores case. A group stays when a child matches and keeps only its
            // matching children, and item 4 matches on its own name.
            source.ApplyFilter("offer");
            Assert.Equal(new[] { 1, 4 }, source.Items.Select(i => i.Id));
            Assert.Equal(2, source.Items.First().ChildItems.Single().Id);

            // An empty filter brings back both top-level entries.
            source.ApplyFilter("");
            Assert.Equal(2, source.Items.Count);
        }
    }
}
