/*
 * Checks the rules that enable the archive commands on three archive screens by driving their view
 * models directly, without any UI. Each test starts from a view model that passes every check,
 * then changes one input and reads CanExecute, CanArchive or the page flags. Some tests count
 * CanExecuteChanged raises, because buttons re-query their enabled state only when that event
 * fires. The task and request view models get their commands assigned from outside, so the tests
 * assign no-op DelegateCommands to have events to observe.
 */
using System.Collections.Generic;
using Xunit;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.Tests.Controls
{
    /// <summary>
    /// What enables Archive on the archive-as-document and archive-as-task screens.
    /// </summary>
    public class ArchiveAsDocumentTests
    {

        /// <summary>
        /// Sets exactly the three inputs that Archive needs, so clearing any one of them should
        /// disable it.
        /// </summary>
        private static ArchiveAsDocumentViewModel Ready()
        {
            return new ArchiveAsDocumentViewModel
            {
                SelectedContact = new Match { Id = "12", Text = "Acme" },
                Subject = "Offer",
                SelectedDocumentType = new MdoItem { Id = 3, Name = "Mail" }
            };
        }

        [Fact]
        public void ArchiveNeedsCompanySubjectAndDocumentType()
        {
            Assert.True(Ready().ArchiveCommand.CanExecute(null));

            var noCompany = Ready();
            noCompany.SelectedContact = null;
            // With the default settings a person does not replace a missing company.
            noCompany.SelectedPerson = new Match { Id = "7" };
            Assert.False(noCompany.ArchiveCommand.CanExecute(null));

            var blankSubject = Ready();
            // A subject of only whitespace counts as missing.
            blankSubject.Subject = "   ";
            Assert.False(blankSubject.ArchiveCommand.CanExecute(null));

            var noType = Ready();
            noType.SelectedDocumentType = null;
            Assert.False(noType.ArchiveCommand.CanExecute(null));
        }

        [Fact]
        public void PersonAloneIsEnoughWhenTheServerDoesNotRequireACompany()
        {
            var vm = Ready();
            vm.SelectedContact = null;
            vm.SelectedPerson = new Match { Id = "7" };
            // Only once this flag is off can a person alone enable Archive. Clearing the person
            // too disables it again.
            vm.IsCompanyRequiredForArchive = false;

            Assert.True(vm.ArchiveCommand.CanExecute(null));

            vm.SelectedPerson = null;
            Assert.False(vm.ArchiveCommand.CanExecute(null));
        }

        [Fact]
        public void ArchiveInProgressDisablesArchiveAndCancelAndTellsTheButtons()
        {
            var vm = Ready();
            var archiveRequeried = 0;
            // Counts re-query events so the test can show that the in-progress flag tells bound
            // buttons to refresh.
            vm.ArchiveCommand.CanExecuteChanged += (s, e) => archiveRequeried++;

            vm.ArchiveInProgress = true;

            Assert.True(archiveRequeried > 0);
            Assert.False(vm.ArchiveCommand.CanExecute(null));
            // Cancel is disabled as well while archiving is running.
            Assert.False(vm.CancelCommand.CanExecute(null));
        }

        [Fact]
        public void IncludeAttachmentsTogglesTheSizeWarning()
        {
            var vm = Ready();
            vm.NotificationBottom = new NotificationItem { Text = "Large", Enabled = true };
            var clicked = 0;
            vm.NotificationBottom.Click += (s, e) => clicked++;

            // The size warning follows IncludeAttachments: it is disabled when attachments are
            // left out and enabled again when they are included.
            vm.IncludeAttachments = false;
            Assert.False(vm.NotificationBottom.Enabled);

            vm.IncludeAttachments = true;
            Assert.True(vm.NotificationBottom.Enabled);

            // ClickCommand raises the item's Click event exactly once per Execute.
            vm.NotificationBottom.ClickCommand.Execute(null);
            Assert.Equal(1, clicked);
        }
    }

    public class ArchiveAsTaskTests
    {

        /// <summary>
        /// ArchiveCommand is set from outside. The no-op DelegateCommand gives the requery test an
        /// event to subscribe to, while CanArchive is called directly.
        /// </summary>
        private static ArchiveAsTaskViewModel Ready()
        {
            return new ArchiveAsTaskViewModel
            {
                SelectedContact = new Match { Id = "12" },
                Description = "Call back",
                TimeText = "10:30",
                SelectedTaskType = new MdoItem { Id = 4 },
                ArchiveCommand = new DelegateCommand(o => { })
            };
        }

        [Fact]
        public void ArchiveNeedsCompanyDescriptionValidTimeAndTaskType()
        {
            var vm = Ready();
            Assert.True(vm.CanArchive(null));

            // The time text must parse as a valid clock time, so both an out-of-range time and
            // whitespace disable archiving.
            vm.TimeText = "25:99";
            Assert.False(vm.CanArchive(null));
            vm.TimeText = " ";
            Assert.False(vm.CanArchive(null));
            vm.TimeText = "10:30";

            vm.Description = " ";
            Assert.False(vm.CanArchive(null));
            vm.Description = "Call back";

            vm.SelectedTaskType = null;
            Assert.False(vm.CanArchive(null));
            vm.SelectedTaskType = new MdoItem { Id = 4 };

            // As on the document screen, a person alone only counts once the company requirement
            // is turned off.
            vm.SelectedContact = null;
            Assert.False(vm.CanArchive(null));
            vm.IsCompanyRequiredForArchive = false;
            vm.SelectedPerson = new Match { Id = "7" };
            Assert.True(vm.CanArchive(null));
        }

        [Fact]
        public void EveryChangeRequeriesTheAssignedArchiveCommand()
        {
            var vm = Ready();
            var requeried = 0;
            vm.ArchiveCommand.CanExecuteChanged += (s, e) => requeried++;

            vm.TimeText = "11:00";
            vm.ArchiveInProgress = true;

            // At least two raises, one per change. Using >= allows a single change to raise the
            // event more than once.
            Assert.True(requeried >= 2);
            Assert.False(vm.CanArchive(null));
        }
    }

    /// <summary>
    /// The three pages of the archive-as-request screen, and what re-queries its commands.
    /// </summary>
    public class ArchiveAsRequestTests
    {

        /// <summary>
        /// SelectArchive, ArchiveInProgress and ArchiveFinished act as one choice: setting one to
        /// true clears the others. SelectArchive starts as true.
        /// </summary>
        [Fact]
        public void AtMostOnePageIsShown()
        {
            var vm = new ArchiveAsRequestViewModel();
            Assert.True(vm.SelectArchive);

            vm.ArchiveInProgress = true;
            Assert.False(vm.SelectArchive);

            vm.ArchiveFinished = true;
            Assert.False(vm.ArchiveInProgress);
            Assert.False(vm.SelectArchive);

            vm.SelectArchive = true;
            Assert.False(vm.ArchiveFinished);
        }

        [Fact]
        public void ChoosingAMailboxOrRequestRequeriesOkAndTypingRequeriesSearch()
        {
            var vm = new ArchiveAsRequestViewModel
            {
                OkCommand = new DelegateCommand(o => { }),
                SearchCommand = new DelegateCommand(o => { })
            };
            // Exact counts: each property re-queries only its own command, and only once per
            // change.
            int ok = 0, search = 0;
            vm.OkCommand.CanExecuteChanged += (s, e) => ok++;
            vm.SearchCommand.CanExecuteChanged += (s, e) => search++;

            vm.SelectedMailBox = new MailBox { FilterId = 1 };
            vm.SelectedRequest = new TicketViewModel { TicketId = 5 };
            vm.SearchText = "printer";

            // Choosing a mailbox and choosing a request re-query Ok once each. Typing search text
            // re-queries only Search.
            Assert.Equal(2, ok);
            Assert.Equal(1, search);
        }
    }
}
