/*
 * Drives dialog view models through their properties and commands to check when their buttons are
 * enabled, which fields get flagged or locked, and what result each dialog closes with. The view
 * models expose hooks (TemplateUpdatedCommand, UpdatedCommand, DoTest, PopulateAbout) that the
 * tests fill with inline delegates to see when they are called and what they return. CanExecute is
 * called directly instead of through bound buttons, and events are counted with local handlers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Xunit;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Core;

namespace ZenreTix.Tests.Controls
{
    public class NewDocumentTests
    {

        [Fact]
        public void CreateNeedsContactSubjectTemplateLanguageAndTypeAndNoCreationRunning()
        {
            // A new view model has nothing selected, so Create starts disabled.
            var vm = new NewDocumentViewModel();
            Assert.False(vm.CreateCommand.CanExecute(null));

            vm.SelectedContact = new Match { Id = "12" };
            vm.SelectedTemplate = new Match { Id = "40" };
            vm.SelectedDocumentType = new Match { Id = "3" };
            // Subject is never set before the true check below. The first language's ParentId
            // fills it in, as the next test shows.
            vm.AvailableLanguages = new[] { new Match { Id = "1", ParentId = "Offer" } };
            Assert.True(vm.CreateCommand.CanExecute(null));

            vm.Subject = " ";
            Assert.False(vm.CreateCommand.CanExecute(null));
            vm.Subject = "Offer";

            // A running creation disables both Create and Cancel.
            vm.CreationInProgress = true;
            Assert.False(vm.CreateCommand.CanExecute(null));
            Assert.False(vm.CancelCommand.CanExecute(null));
        }

        [Fact]
        public void ChoosingATemplateAsksForItsLanguagesAndTheFirstLanguageGivesTheSubject()
        {
            var vm = new NewDocumentViewModel();
            // Changing the template runs this command. Here it fills AvailableLanguages, which in
            // turn selects the first language and copies its ParentId into Subject.
            vm.TemplateUpdatedCommand = new DelegateCommand(o => vm.AvailableLanguages = new[]
            {
                new Match { Id = "1", ParentId = "Tilbud", ParentText = "NO" },
                new Match { Id = "2", ParentId = "Offer", ParentText = "US" }
            });

            vm.SelectedTemplate = new Match { Id = "40" };

            Assert.Equal("1", vm.SelectedLanguage.Id);
            Assert.Equal("Tilbud", vm.Subject);
        }
    }

    public class CreateOrUpdatePersonAndOrCompanyTests
    {

        [Fact]
        public void OkMarksWhatIsMissing()
        {
            var vm = new CreateOrUpdatePersonAndOrCompanyViewModel { CanEditPerson = true, CanEditCompany = true, IsCompanyRequired = true };
            vm.FirstName = "Ann";

            // The missing-field flags are read after CanExecute has run. The first name counts as
            // present; last name, email and company are flagged.
            Assert.False(vm.OkCommand.CanExecute(null));
            Assert.False(vm.IsFirstNameMissing);
            Assert.True(vm.IsLastNameMissing);
            Assert.True(vm.IsEmailMissing);
            Assert.True(vm.IsCompanyMissing);

            vm.LastName = "Lee";
            vm.EmailAddress = "ann@example.com";
            // A company with Id "0" and some text counts as supplied.
            vm.Company = new Match { Id = "0", Text = "New Corp" };
            Assert.True(vm.OkCommand.CanExecute(null));
        }

        [Fact]
        public void CompanyChoiceDecidesWhatCanBeEdited()
        {
            var refreshed = 0;
            // UpdatedCommand counts how often a company change asks for a refresh.
            var vm = new CreateOrUpdatePersonAndOrCompanyViewModel { CanEditCompany = true, UpdatedCommand = new DelegateCommand(o => refreshed++) };

            // A company with a non-empty Id is an existing record, so its details are locked. The
            // refresh command runs once.
            vm.Company = new Match { Id = "12", Text = "Acme" };
            Assert.False(vm.CanEditCompanyDetails);
            Assert.Equal(1, refreshed);

            // An empty Id with a name means a new company, so its details and its department are
            // both editable.
            vm.Company = new Match { Id = "", Text = "New Corp" };
            Assert.True(vm.CanEditCompanyDetails);
            Assert.True(vm.CanEditCompanyDepartment);

            vm.CompanyDepartment = "Sales";
            // A whitespace-only name keeps the details editable but locks the department and
            // clears the department already typed.
            vm.Company = new Match { Id = "", Text = " " };
            Assert.True(vm.CanEditCompanyDetails);
            Assert.False(vm.CanEditCompanyDepartment);
            Assert.Equal(string.Empty, vm.CompanyDepartment);

            // With CanEditCompany off, even a new company's details stay locked.
            var locked = new CreateOrUpdatePersonAndOrCompanyViewModel { CanEditCompany = false };
            locked.Company = new Match { Id = "", Text = "New Corp" };
            Assert.False(locked.CanEditCompanyDetails);
        }
    }

    public class CreateOrUpdateContactTests
    {

        [Fact]
        public void ExistingContactAndPersonRaiseTheirOwnNamesSoTheBoxesFollow()
        {
            var vm = new CreateOrUpdateContactViewModel();
            var raised = new List<string>();
            // Records every PropertyChanged name so the test can show that each selection raises
            // its own property.
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            vm.SelectedContact = new Match { Id = "12" };
            vm.SelectedPerson = new Match { Id = "7" };

            Assert.Contains("SelectedContact", raised);
            Assert.Contains("SelectedPerson", raised);
        }
    }

    public class MultipleEmailAddressesTests
    {

        [Fact]
        public void SelectNeedsAChoiceAndClosesWithTrue()
        {
            var vm = new MultipleEmailAddressesViewModel();
            var requeried = 0;
            // Counts re-query events. Choosing an item must raise exactly one.
            vm.SelectCustomerCommand.CanExecuteChanged += (s, e) => requeried++;
            Assert.False(vm.SelectCustomerCommand.CanExecute(null));

            vm.SelectedItem = new ViewMatch { Id = "7", ParentId = "12" };
            Assert.Equal(1, requeried);
            Assert.True(vm.SelectCustomerCommand.CanExecute(null));

            // Executing Select sets DialogResult to true, which closes the dialog with success.
            vm.SelectCustomerCommand.Execute(null);
            Assert.True(vm.DialogResult);
        }
    }

    /// <summary>
    /// Settings: changing the account, testing the connection and the about page.
    /// </summary>
    public class SettingsTests
    {

        [Fact]
        public void ChangingTheServiceUrlDropsTheTicketUrlAndMarksTheAccountChanged()
        {
            // A ticket address is set first so the test can see it being cleared.
            var vm = new SettingsViewModel { CsTicketUrl = "http://cs/ticket" };
            Assert.False(vm.AccountInfoHasChanged);

            // A new service address clears the ticket address and marks the account as changed.
            vm.WebServiceUrl = "http://crm/";

            Assert.Null(vm.CsTicketUrl);
            Assert.True(vm.AccountInfoHasChanged);
        }

        [Fact]
        public void TestIsDisabledWhileItRuns()
        {
            var vm = new SettingsViewModel();
            bool? enabledDuringTest = null;
            // DoTest is raised synchronously inside Execute, so the handler sees the command's
            // state while the test is running.
            vm.DoTest += (s, model) => enabledDuringTest = model.TestConnectionCommand.CanExecute(null);

            vm.TestConnectionCommand.Execute(null);

            // The command is disabled during the test. Afterwards InTest is false again and the
            // command is enabled.
            Assert.False(enabledDuringTest);
            Assert.False(vm.InTest);
            Assert.True(vm.TestConnectionCommand.CanExecute(null));
        }

        [Fact]
        public void AboutIsFilledWhenFirstShownUntilItIsPopulated()
        {
            var calls = 0;
            var vm = new SettingsViewModel();
            // The command receives the view model as its parameter. The second call marks About as
            // populated, which stops later calls.
            vm.PopulateAbout = new DelegateCommand(o => { calls++; if (calls == 2) ((SettingsViewModel)o).AboutIsPopulated = true; });

            // Hiding the page never fills it.
            vm.IsAboutShown = false;
            Assert.Equal(0, calls);

            vm.IsAboutShown = true;
            vm.IsAboutShown = true;
            vm.IsAboutShown = true;
            // Three shows give two calls: the second call sets AboutIsPopulated, so the third show
            // skips the command.
            Assert.Equal(2, calls);
        }

        [Fact]
        public void OkClosesWithTrueAndPrepareShowForgetsTheLastResult()
        {
            var vm = new SettingsViewModel();
            vm.OkCommand.Execute(null);
            Assert.True(vm.DialogResult);

            // PrepareShow resets DialogResult to null, so reopening the dialog does not reuse the
            // last result.
            vm.PrepareShow();
            Assert.Null(vm.DialogResult);
        }
    }
}
