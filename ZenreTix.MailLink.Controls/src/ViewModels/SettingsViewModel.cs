/*
 * Holds the state of a settings and about dialog as bindable properties. Most of them raise change
 * notification through the base class's SetValue; the few plain auto-properties do not, so changes
 * made to those in code after binding won't reach the view. Work that needs outside code is handed
 * off: the connection test raises DoTest, the about page executes a PopulateAbout command supplied
 * from outside, and ViewLogCommand is assigned externally. OK and Cancel only set DialogResult, so
 * nothing here copies the values anywhere, and PrepareShow must run before each showing. ViewMatch
 * wraps CRM matches with display helpers for XAML templates.
 */
using ZenreTix.MailLink.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ZenreTix.MailLink.Controls.ViewModels
{
	public class SettingsViewModel : CommonViewModel
	{
		bool _useEmailBodyFromZenreTix;
		public bool UseEmailBodyFromZenreTix
		{ get { return _useEmailBodyFromZenreTix; }
			set { SetValue(ref _useEmailBodyFromZenreTix, value); }
		}

		bool _useEmailBodyFromClient;
		public bool UseEmailBodyFromClient
		{ get { return _useEmailBodyFromClient; }
			set { SetValue(ref _useEmailBodyFromClient, value); }
		}

		/// <summary>
		/// Plain flag with no change notification. Within this class only the WebServiceUrl setter
		/// sets it and nothing clears it, so whoever acts on it must reset it.
		/// </summary>
		public bool AccountInfoHasChanged{get;set;}

		bool _askForAccountInformation;
		public bool AskForAccountInformation
		{ get { return _askForAccountInformation; }
			set { SetValue(ref _askForAccountInformation, value); }
		}

		string _userName;
		public string UserName { get { return _userName; }
			set { SetValue(ref _userName, value); }
		}

		string _password;
		public string Password { get { return _password; }
			set { SetValue(ref _password, value); }
		}

		bool _enableLogging;
		public bool EnableLogging { get { return _enableLogging; }
			set { SetValue(ref _enableLogging, value); }
		}

		string _webServiceUrl;
		public string WebServiceUrl { get { return _webServiceUrl; } 
			// Every assignment, even one that repeats the current URL, clears CsTicketUrl and sets
			// AccountInfoHasChanged, so any ticket URL tied to the old address is discarded.
			set
			{
				SetValue(ref _webServiceUrl, value);
				CsTicketUrl = null;
				AccountInfoHasChanged = true;
			} 
		}


		string _csTicketUrl;
		public string CsTicketUrl
		{
			get { return _csTicketUrl; }
			set { SetValue(ref _csTicketUrl, value); }
		}


		DelegateCommand _viewLogCommand;
		public DelegateCommand ViewLogCommand
		{ get { return _viewLogCommand; }
			set { _viewLogCommand = value; }
		}

		DelegateCommand _testCommand;
		public DelegateCommand TestConnectionCommand
		{ get
			{
				// Created on first read, so InTest's setter, which only refreshes CanExecute once
				// the command exists, has nothing to refresh before the view binds. The command is
				// disabled while InTest is true.
				if (_testCommand == null)
					_testCommand = new DelegateCommand(Test, o => !InTest);
				return _testCommand;
			}
		}

		public delegate void DoTestHandler(object sender, SettingsViewModel vm);
		/// <summary>
		/// Raised by Test with this view model as the second argument, so the handler sees the
		/// values currently entered in the dialog.
		/// </summary>
		public event DoTestHandler DoTest;

		bool _inTest;
		public bool InTest
		{
			get 
			{
				return _inTest;
			}
			set
			{
				// Notifies and raises CanExecuteChanged on every assignment, even when the value
				// is unchanged, so the test button's enabled state follows InTest at once.
				_inTest = value;
				OnPropertyChanged("InTest");
				if (_testCommand != null)
					_testCommand.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// The handler runs synchronously between setting InTest true and false, so the command is
		/// disabled only for the duration of that call. With no subscriber, it just toggles the
		/// flag.
		/// </summary>
		void Test(object sender)
		{ 
			InTest = true;
			if (DoTest != null)
				DoTest(sender, this);
			InTest = false;
		}


		bool _deleteEmailAfterArchive;
		public bool DeleteEmailAfterArchive
		{
			get { return _deleteEmailAfterArchive; }
			set { SetValue(ref _deleteEmailAfterArchive, value); }
		}

		bool _deleteEmailAfterArchiveEnabled;
		public bool DeleteEmailAfterArchiveEnabled
		{
			get { return _deleteEmailAfterArchiveEnabled; }
			set { SetValue(ref _deleteEmailAfterArchiveEnabled, value); }
		}

		bool _closeEmailAfterArchive;
		public bool CloseEmailAfterArchive
		{
			get { return _closeEmailAfterArchive; }
			set { SetValue(ref _closeEmailAfterArchive, value); }
		}

		bool _enableWarningAttachmentSizeUI;
		public bool EnableWarningAttachmentSizeUI
		{
			get { return _enableWarningAttachmentSizeUI; }
			set { SetValue(ref _enableWarningAttachmentSizeUI, value); }
		}

		bool _warningUseAttachmentSize;
		public bool WarningUseAttachmentSize
		{
			get { return _warningUseAttachmentSize; }
			set { SetValue(ref _warningUseAttachmentSize, value); }
		}

		int _warningAttachmentSize;
		public int WarningAttachmentSize
		{
			get { return _warningAttachmentSize; }
			set { SetValue(ref _warningAttachmentSize, value); }
		}

		bool _archiveWhenCreatedFromZenreTixCRM;
		public bool ArchiveWhenCreatedFromZenreTixCRM
		{
			get { return _archiveWhenCreatedFromZenreTixCRM; }
			set { SetValue(ref _archiveWhenCreatedFromZenreTixCRM, value); }
		}

		bool _archiveWhenWrittenToAssociates;
		public bool ArchiveWhenWrittenToAssociates
		{
			get { return _archiveWhenWrittenToAssociates; }
			set { SetValue(ref _archiveWhenWrittenToAssociates, value); }
		}

		bool _archiveWhenCreatedFromEmailClient;
		public bool ArchiveWhenCreatedFromEmailClient
		{
			get { return _archiveWhenCreatedFromEmailClient; }
			set { SetValue(ref _archiveWhenCreatedFromEmailClient, value); }
		}

		bool _archiveWhenReplyingToEmailsFromCRM;
		public bool ArchiveWhenReplyingToEmailsFromCRM
		{
			get { return _archiveWhenReplyingToEmailsFromCRM; }
			set { SetValue(ref _archiveWhenReplyingToEmailsFromCRM, value); }
		}


		bool _archiveWhenForwardingEmailsFromCRM;
		public bool ArchiveWhenForwardingEmailsFromCRM
		{
			get { return _archiveWhenForwardingEmailsFromCRM; }
			set { SetValue(ref _archiveWhenForwardingEmailsFromCRM, value); }
		}

		bool _archiveWhenSendingAppointmentsFromCRM;
		public bool ArchiveWhenSendingAppointmentsFromCRM
		{
			get { return _archiveWhenSendingAppointmentsFromCRM; }
			set { SetValue(ref _archiveWhenSendingAppointmentsFromCRM, value); }
		}

		bool _archiveWhenSendingDocumentsFromCRM;
		public bool ArchiveWhenSendingDocumentsFromCRM
		{
			get { return _archiveWhenSendingDocumentsFromCRM; }
			set { SetValue(ref _archiveWhenSendingDocumentsFromCRM, value); }
		}

		Match _defaultIncomingEmailType;
		public Match DefaultIncomingEmailType
		{
			get { return _defaultIncomingEmailType; }
			set { SetValue(ref _defaultIncomingEmailType, value); }
		}

		Match _defaultOutgoingEmailType;
		public Match DefaultOutgoingEmailType
		{
			get { return _defaultOutgoingEmailType; }
			set { SetValue(ref _defaultOutgoingEmailType, value); }
		}

		bool _showAllTemplates;
		public bool ShowAllTemplates
		{
			get { return _showAllTemplates; }
			set { SetValue(ref _showAllTemplates, value); }
		}

		/// <summary>
		/// Assigned without change notification, like OutgoingEmailTypes, so the list must be set
		/// before the view binds to it.
		/// </summary>
		ICollection<Match> _incomingEmailTypes;
		public ICollection<Match> IncomingEmailTypes
		{
			get { return _incomingEmailTypes; }
			set { _incomingEmailTypes = value; }
		}

		ICollection<Match> _outgoingEmailTypes;
		public ICollection<Match> OutgoingEmailTypes
		{
			get { return _outgoingEmailTypes; }
			set { _outgoingEmailTypes = value; }
		}


		bool _createUpdateAppointmentInSO;
		public bool CreateUpdateAppointmentsInSO
		{
			get { return _createUpdateAppointmentInSO; }
			set { SetValue(ref _createUpdateAppointmentInSO, value); }
		}

		bool _isSynchronizerEnabled;
		public bool IsSynchronizerEnabled
		{
			get { return _isSynchronizerEnabled; }
			set { SetValue(ref _isSynchronizerEnabled, value); }
		}

		bool _isInvitationsEnabled;
		public bool IsInvitationsEnabled
		{
			get { return _isInvitationsEnabled; }
			set { SetValue(ref _isInvitationsEnabled, value); }
		}

		/// <summary>
		/// These switches are plain auto-properties without change notification: the view picks up
		/// their values when it binds, and later changes made in code won't show.
		/// </summary>
		public bool AutoArchiveEmails { get; set; }

		public bool EnableMailExport { get; set; }

		public bool EnableFixEmailButton { get; set; }

		public bool EnableAutoFixEmail { get; set; }

		public bool EnableContexualSaleAndProjectHints { get; set; }

		public bool EnableCOMEmailImport { get; set; }

		public bool EnableSoMailparserInExternalProcess { get; set; }



		string _companyName;
		public string CompanyName { get { return _companyName; } 
			set { SetValue(ref _companyName, value); }
		}

		string _userFullName;
		public string UserFullName { get { return _userFullName; } 
			set { SetValue(ref _userFullName, value); }
		}

		string _mailLinkVersion;
		public string MailLinkVersion { get { return _mailLinkVersion; } 
			set { SetValue(ref _mailLinkVersion, value); }
		}

		string _mailLinkRevision;
		public string MailLinkRevision
		{
			get { return _mailLinkRevision; }
			set { SetValue(ref _mailLinkRevision, value); }
		}

		string _emailClient;
		public string EmailClient { get { return _emailClient; } 
			set { SetValue(ref _emailClient, value); }
		}

		string _emailClientVersion;
		public string EmailClientVersion { get { return _emailClientVersion; } 
			set { SetValue(ref _emailClientVersion, value); }
		}

		public string CopyrightText
		{
			get { return ComputeCopyrightString(); }
		}

		bool _isAboutShown;
		public bool IsAboutShown
		{
			get { return _isAboutShown; }
			set
			{
				_isAboutShown = value;
				OnPropertyChanged("IsAboutShown");

				// About details load lazily, the first time the about page is shown. This class
				// never sets AboutIsPopulated, so the PopulateAbout command must set it; otherwise
				// every showing runs the command again.
				if (value && !_aboutIsPopulated)
				{
					RaisePopulateAbout();
				}
			}
		}

		/// <summary>
		/// Supplied by outside code and executed with this view model as its parameter. When it is
		/// null, showing the about page loads nothing.
		/// </summary>
		DelegateCommand _populateAbout;
		public DelegateCommand PopulateAbout
		{
			get
			{
				return _populateAbout;
			}
			set
			{
				_populateAbout = value;
			}
		}

		bool _aboutIsPopulated;
		public bool AboutIsPopulated
		{
			get
			{
				return _aboutIsPopulated;
			}
			set
			{
				_aboutIsPopulated = value;
			}
		}


		ICollection<ComponentInfo> _components;
		public ICollection<ComponentInfo> Components
		{
			get
			{
				return _components;
			}
			set
			{
				SetValue(ref _components, value);
			}
		}

		/// <summary>
		/// Calls Execute directly without consulting CanExecute.
		/// </summary>
		void RaisePopulateAbout()
		{
			if (_populateAbout != null)
				_populateAbout.Execute(this);
		}


		/// <summary>
		/// ServerFeatures and ClientFeatures are set without change notification, so they must be
		/// filled before the about page binds to them.
		/// </summary>
		string _serverFeatures;
		public string ServerFeatures
		{
			get
			{
				return _serverFeatures;
			}
			set
			{
				_serverFeatures = value;
			}
		}

		string _clientFeatures;
		public string ClientFeatures
		{
			get
			{
				return _clientFeatures;
			}
			set
			{
				_clientFeatures = value;
			}
		}


		bool _isExperimentalShown;
		public bool IsExperimentalShown
		{
			get { return _isExperimentalShown; }
			set { SetValue(ref _isExperimentalShown, value); }
		}

		bool _showExperimentalSettings;
		public bool ShowExperimentalSettings
		{
			get { return _showExperimentalSettings; }
			set { SetValue(ref _showExperimentalSettings, value); }
		}

		string _archiveStrategy;
		public string ArchiveStrategy
		{
			get { return _archiveStrategy; }
			set { SetValue(ref _archiveStrategy, value); }
		}

		public string[] ArchiveStrategies { get; set; }

		ICommand _cancelCommand;
		public ICommand CancelCommand
		{
			get
			{
				// Both commands only set DialogResult. Closing the window and applying the values
				// depend on how the base class and the caller react to that.
				if (_cancelCommand == null)
					_cancelCommand = new DelegateCommand(o => DialogResult = false);

				return _cancelCommand;
			}
		}
		ICommand _okCommand;
		public ICommand OkCommand
		{
			get
			{
				if (_okCommand == null)
					_okCommand = new DelegateCommand(o => DialogResult = true);

				return _okCommand;
			}
		}

		protected override void OnPropertyChanged(string propName)
		{
			base.OnPropertyChanged(propName);
		}

		public SettingsViewModel()
		{
			// Going through the property raises a notification before any view is attached. The
			// test command doesn't exist yet, so CanExecuteChanged is skipped. The title drops any
			// "..." from the caption: a caption "Options..." and product "P" give "Options - P".
			InTest = false;
			_helpPage = HelpPage.SettingsDialog;
			WindowTitle = ZenreTix.Mail.ResourceStrings.ML_OPTIONS_CAPTION.Replace( "...", "") +" - " + ZenreTix.Mail.ResourceStrings.ML_PRODUCT_NAME;
		}

		public void PrepareShow()
		{
			// Clears the result of an earlier showing, so a reused instance starts undecided. Call
			// it before each display.
			_dialogResult = null;
		}


		private static string ComputeCopyrightString()
		{
			string s = ZenreTix.Mail.ResourceStrings.ML_COPYRIGHT;
			string year = GetCopyrightYear();
			return rxYear.Replace(s, year);
		}

		/// <summary>
		/// Matches "20" followed by any two digits. Regex matching is thread-safe, so this one
		/// static instance serves every call.
		/// </summary>
		static System.Text.RegularExpressions.Regex rxYear = new System.Text.RegularExpressions.Regex(@"(20[0-9]{2})");

		private static string GetCopyrightYear()
		{
			// Match scans from the left and returns the first qualifying run, so the earliest such
			// year in the text wins, not the last.
			string copyright = GetAssemblyCopyrightText();
			return rxYear.Match(copyright).Value;
		}

		private static string GetAssemblyCopyrightText()
		{
			return "Copyright © ZenreTix AS 1990 - 2026";
		}

	}

	/// <summary>
	/// Copy of a Match that exposes flags for choosing between company and person layouts, plus the
	/// text lines each layout shows, for use in visibility bindings.
	/// </summary>
	public class ViewMatch : Match
	{
		/// <summary>
		/// ViewMatch objects are useful in list bindings. Bind to a list of ViewMatch objects and
		/// some functions will appear (like CompanyNameLine1), which are useful in xaml templates with
		/// visibility control.
		/// </summary>
		public static ICollection<ViewMatch> GetFrom(IEnumerable<Match> items)
		{
			// ToList runs the projection immediately, so the result is a fixed list of new objects
			// unaffected by later changes to the source sequence.
			return items.Select(i => new ViewMatch(i)).ToList();
		}

		public ViewMatch()
		{
		}

		/// <summary>
		/// Copies Id, Text, ParentId, ParentText and DisplayValue, the fields the display helpers
		/// below read.
		/// </summary>
		private ViewMatch(Match match)
		{
			this.Id = match.Id;
			this.Text = match.Text;
			this.ParentId = match.ParentId;
			this.ParentText = match.ParentText;
			this.DisplayValue = match.DisplayValue;
		}

		/// <summary>
		/// A simple company has Id == "0" and a non-empty DisplayValue contains email address.
		/// </summary>
		public bool IsCompanyWithEmail { get { return this.Id == "0" && !string.IsNullOrWhiteSpace(this.DisplayValue); } }
		
		/// <summary>
		/// A simple company has Id == "0" and an empty DisplayValue (which should have contained email address).
		/// </summary>
		public bool IsCompanyWithoutEmail { get { return this.Id == "0" && string.IsNullOrWhiteSpace(this.DisplayValue); } }

		/// <summary>
		/// Is a person, which now means we have to display multiple lines.
		/// </summary>
		public bool IsPerson { get { return this.Id != "0"; } }

		/// <summary>
		/// A company row shows ParentText on its first line and DisplayValue on its second.
		/// </summary>
		public string CompanyNameLine1 { get { return this.ParentText; } }
		public string CompanyNameLine2 { get { return this.DisplayValue; } }


		/// <summary>
		/// Both flags rebuild the lines on every read, so they follow field changes without stored
		/// state. A person counts as one line when the computed second line is blank.
		/// </summary>
		public bool IsPersonWith1Line { get { return Id != "0" && string.IsNullOrWhiteSpace(GetPersonNameLines()[1]); } }
		public bool IsPersonWith2Lines { get { return Id != "0" && !string.IsNullOrWhiteSpace(GetPersonNameLines()[1]); } }
		/// <summary>
		/// Chooses two lines from three cases. With Text "A", ParentText "B", DisplayValue "C" and
		/// a ParentId other than "0", the result is "A (B)" and "C". With DisplayValue blank it is
		/// "A" and "B". With ParentId "0" it is Text and DisplayValue.
		/// </summary>
		private string[] GetPersonNameLines()
		{
			if (ParentId == "0") // shouldn't be possible
				return new[] { Text, DisplayValue };
			else if (!string.IsNullOrWhiteSpace(DisplayValue)) // have user, username, and email
				return new[] { string.Format("{0} ({1})", Text, ParentText), DisplayValue };
			else // only have username
				return new[] { Text, ParentText };
		}
		/// <summary>
		/// Each line property builds the array anew.
		/// </summary>
		public string PersonNameLine1 { get { return GetPersonNameLines()[0]; } }
		public string PersonNameLine2 { get { return GetPersonNameLines()[1]; } }

	}
}
