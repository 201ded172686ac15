/*
 * Exercises the view models behind the attach-documents and add-recipients screens: which source a
 * combination of SelectFrom flags resolves to, which selected match each source returns, and how
 * the document lists and commands react. Each test builds a fresh view model with an object
 * initializer, then changes flags or selections step by step and asserts after each change. Later
 * assertions therefore see every flag set before them, so together they spell out which source
 * outranks which.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.Tests.Controls
{
    /// <summary>
    /// Which source the attach-documents screen reads from, and adding and removing documents.
    /// </summary>
    public class AddAttachmentTests
    {

        /// <summary>
        /// Flags here are only switched on, never off, so each step shows the new flag outranking
        /// those already on. Template beats Associate, Person beats Sale and Template, and Company
        /// beats them all.
        /// </summary>
        [Fact]
        public void SourcePriorityAndTheSelectionOfEachSource()
        {
            // No SelectFrom flag is set yet, and Company is still expected, so Company is the
            // source used when nothing else is chosen.
            var vm = new AddAttachmentViewModel
            {
                SelectedCompany = new Match { Id = "12" },
                SelectedContact = new Match { Id = "7" },
                SelectedSale = new Match { Id = "30" },
                SelectedUser = new Match { Id = "2" },
                SelectedTemplate = new MdoItem { Id = 40, Name = "Offer" }
            };
            Assert.Equal(MatchType.Company, vm.GetAttachmentType());

            vm.SelectFromAssociate = true;
            Assert.Equal(MatchType.User, vm.GetAttachmentType());
            // The associate source reports MatchType.User and reads SelectedUser.
            Assert.Equal("2", vm.GetSelectedMatchItem().Id);

            vm.SelectFromTemplate = true;
            Assert.Equal(MatchType.Template, vm.GetAttachmentType());
            // The template's integer Id of 40 comes back as the string "40", so the chosen
            // template is turned into a Match.
            Assert.Equal("40", vm.GetSelectedMatchItem().Id);

            vm.SelectFromSale = true;
            vm.SelectFromPerson = true;
            Assert.Equal(MatchType.Person, vm.GetAttachmentType());
            // The person source reads SelectedContact, so its Id "7" is expected.
            Assert.Equal("7", vm.GetSelectedMatchItem().Id);

            vm.SelectFromCompany = true;
            Assert.Equal(MatchType.Company, vm.GetAttachmentType());
            Assert.NotEqual(MatchType.Contact, vm.GetAttachmentType());
            Assert.Equal("12", vm.GetSelectedMatchItem().Id);
        }

        [Fact]
        public void NoTemplateChosenGivesNoTemplateMatch()
        {
            // With the template source on and no template chosen, the result is null rather than
            // an empty match.
            var vm = new AddAttachmentViewModel { SelectFromTemplate = true };

            Assert.Null(vm.GetSelectedMatchItem());
        }

        [Fact]
        public void DocumentsFoundGoToTheCurrentSourceAndAreAddedOnce()
        {
            // SelectFromProject makes the project the current source, so the found documents go to
            // ProjectAttachments only.
            var vm = new AddAttachmentViewModel { SelectFromProject = true, OkCommand = new DelegateCommand(o => { }) };
            var doc = new AttachmentInfo { DocumentID = 5, Description = "Contract" };
            vm.SetAttachmentItems(new[] { doc });

            Assert.Same(doc, vm.ProjectAttachments.Single());
            Assert.Empty(vm.CompanyAttachments);
            // Nothing is selected in the project list yet, so adding is disabled.
            Assert.False(vm.AddCommand.CanExecute(null));

            vm.SelectedProjectItem = doc;
            vm.AddCommand.Execute(null);
            // The same selected document is added twice but kept once.
            vm.AddCommand.Execute(null);
            Assert.Same(doc, vm.SelectedAttachments.Single());

            // Turning user interaction off disables adding even with a document selected. It is
            // turned back on before the remove step.
            vm.UserInteractionAllowed = false;
            Assert.False(vm.AddCommand.CanExecute(null));
            vm.UserInteractionAllowed = true;

            vm.SelectedTargetItem = doc;
            vm.RemoveCommand.Execute(null);
            Assert.Empty(vm.SelectedAttachments);

            // Passing null empties the current source's list instead of throwing.
            vm.SetAttachmentItems(null);
            Assert.Empty(vm.ProjectAttachments);
        }
    }

    /// <summary>
    /// Which source the add-recipients screen reads from; choosing an entity asks for its e-mail
    /// addresses. (Assigning the address lists needs WPF's CollectionView, which Mono lacks.)
    /// </summary>
    public class AddRecipientsTests
    {

        /// <summary>
        /// Unlike the attach test, Company is switched off explicitly before Contact is checked.
        /// After that, Associates outranks Contact and Sale outranks Associates.
        /// </summary>
        [Fact]
        public void SourcePriorityAndTheSelectionOfEachSource()
        {
            var vm = new AddRecipientsViewModel
            {
                SelectedCompany = new Match { Id = "12" },
                SelectedSale = new Match { Id = "30" },
                SelectedAssociate = new Match { Id = "2" }
            };
            Assert.Equal(MatchType.Company, vm.GetAttachmentType());
            Assert.Equal("12", vm.GetSelectedMatchItem().Id);

            vm.SelectFromCompany = false;
            vm.SelectFromContact = true;
            Assert.Equal(MatchType.Contact, vm.GetAttachmentType());
            // No contact has been chosen, so both the selected match and the selected address list
            // are null.
            Assert.Null(vm.GetSelectedMatchItem());
            Assert.Null(vm.GetSelectedList());

            vm.SelectFromAssociates = true;
            Assert.Equal(MatchType.Associate, vm.GetAttachmentType());
            Assert.Equal("2", vm.GetSelectedMatchItem().Id);

            vm.SelectFromSale = true;
            Assert.Equal(MatchType.Sale, vm.GetAttachmentType());
            Assert.Equal("30", vm.GetSelectedMatchItem().Id);
        }

        [Fact]
        public void ChoosingAnEntityAsksForItsAddressesAndRecipientsRequeryOk()
        {
            var vm = new AddRecipientsViewModel();
            var asked = new List<object>();
            // The command parameter is recorded to show which object is passed when an entity is
            // chosen.
            vm.EntityUpdatedCommand = new DelegateCommand(o => asked.Add(o));
            vm.OkCommand = new DelegateCommand(o => { }, o => vm.ToRecipients.Count > 0);
            var okRequeried = 0;
            vm.OkCommand.CanExecuteChanged += (s, e) => okRequeried++;

            vm.SelectedProject = new Match { Id = "8" };
            vm.ToRecipients.Add(new Match { Text = "ann@example.com" });

            Assert.Same(vm, asked.Single());
            // One requery in total across the project choice and the recipient add. CanExecute
            // then sees the one recipient and allows OK.
            Assert.Equal(1, okRequeried);
            Assert.True(vm.OkCommand.CanExecute(null));
        }
    }
}
