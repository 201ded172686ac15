using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Interop;
using ZenreTix.Mail;
using ZenreTix.MailLink.Client.LocalSettings;
using ZenreTix.MailLink.Controls.ViewModels;
using ZenreTix.MailLink.Controls.Windows;
using ZenreTix.MailLink.Core;


namespace ZenreTix.MailLink.Client
{
    public class DialogHelper
    {
        static DialogHelper()
        {
        	EnableBusyDialog = true;
        }

        /// <summary>
        /// Show a dialog requesting username and password, which are returned in username and password
        /// if the return value is true.
        /// </summary>
        /// <param name="username">the username; may be null</param>
        /// <param name="password">the password; may be null</param>
        /// <param name="domain">the domain; may be null</param>
        /// <param name="rememberMe">the state of the "remember me" checkbox</param>
        /// <param name="hasError">should be true if an error has eventually occured</param>
        /// <returns>true if Ok, false if Cancel or closed by the user</returns>
        public static bool ShowLoginDialog(ref string username, ref string password, ref string domain, ref bool rememberMe, bool hasError = false)
        {
            LoginViewModel loginVM = new LoginViewModel();
            loginVM.Username = username ?? "";
            loginVM.Password = string.Empty;   // Don't show the users' password.
            loginVM.RememberMe = rememberMe;
            loginVM.Domain = domain;
            if (hasError)
            {
                loginVM.NotificationText.Enabled = true;
                loginVM.NotificationText.Text = ResourceStrings.ML_LOGIN_WRONG_USERNAME;
            }

            var prefs = LocalPreferences.Instance.Login;

            var dialog = new LoginWindow(loginVM);
            prefs.ApplyTo(loginVM, dialog);
            bool? result = ShowAsModalChild(dialog, prefs);
            if (result == true)
            {
                prefs.GetFrom(loginVM, dialog);
                username = loginVM.Username;
                password = loginVM.Password;
                domain = loginVM.Domain;
                rememberMe = loginVM.RememberMe;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Show an error message to the user.
        /// Return true if the user clicked the OK-button; requests to reconfigure MailLink.
        /// </summary>
        public static bool ShowErrorDialog(string message, bool showPreferencesButton)
        {
            return ShowErrorDialog(null, message, showPreferencesButton);
        }

        /// <summary>
        /// Show an error message to the user, with the specified detailed description.
        /// Return true if the user clicked the OK-button; requests to reconfigure MailLink.
        /// </summary>
        public static bool ShowErrorDialog(string message, string descriptiveErrorText, bool showPreferencesButton)
        {
            ZenreTix.MailLink.Controls.ViewModels.ErrorDialogViewModel viewModel = new ZenreTix.MailLink.Controls.ViewModels.ErrorDialogViewModel();
            if (!string.IsNullOrEmpty(message))
            {
                viewModel.TopHeader.Enabled = true;
                viewModel.TopHeader.Text = message;
            }
            viewModel.ErrorText = descriptiveErrorText;
            viewModel.ShowPreferencesButton = false;
            
            
			bool returnValue = false;
			if (MailLink.CurrentMailLink != null && showPreferencesButton == true)
			{
			    viewModel.ShowPreferenceDialogCommand = new DelegateCommand(
				    (o) =>
				    {
					    viewModel.DialogResult = true;
					    MailLink.CurrentMailLink.ShowPreferenceDialog(out returnValue);
				    });
				viewModel.ShowPreferencesButton = true;
			}

            try
            {
                DialogHelper.ShowAsModalChild(new ErrorDialogWindow(viewModel));
            }
            catch(System.InvalidOperationException ex)
            {
                // Dispatcher might already be "shut down". Let's skip the error, since we anyway are in an error-state.
            }

			return returnValue;
        }

		/// <summary>
		/// Shows a separate dialog that displays the information about the connection
		/// </summary>
		/// <param name="serverInfo"></param>
		public static void ShowConnectionResult(ServerInfo serverInfo)
		{
			ConnectionSucceededViewModel viewModel = new ConnectionSucceededViewModel();
			viewModel.NotificationText.Text = ResourceStrings.ML_CONNECTION_SUCCEEDED;
			viewModel.NotificationText.Enabled = true;
			if (serverInfo != null)
			{
				viewModel.Name = serverInfo.Name;
				viewModel.Username = serverInfo.Username;
				viewModel.CompanyName = serverInfo.CompanyName;
			}

			DialogHelper.ShowAsModalChild(new ConnectionSucceededWindow(viewModel));
		}

	    public static bool IsShowingModalDialog { get; private set; }

	    public static bool EnableBusyDialog { get; set; }

		/// <summary>
		/// State updater needed for the rare cases WPF-dialogs are nested (modal dialogs opening from other ones)
		/// </summary>
	    private class StateUpdater : IDisposable
	    {
	        private readonly bool _oldState;

		    public StateUpdater()
		    {
			    _oldState = IsShowingModalDialog;
				IsShowingModalDialog = true;
		    }

		    public void Dispose()
		    {
			    IsShowingModalDialog = _oldState;
		    }
	    }

        public static void ShowFrozenDialog()
        {
			MessageBox.Show(ResourceStrings.ML_TRAVEL_BUSY, ResourceStrings.ML_PRODUCT_NAME, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public static void ShowBusyDialog(CancelToken cancelToken)
		{
			if(EnableBusyDialog == false)
				return;
			lock (cancelToken)
			{
				var busyModel = new BusyViewModel();
				var busyDialog = new BusyDialog(busyModel);
				if (cancelToken.IsCanceled == true)
					return;
				cancelToken.Cancel += () =>
					{
						busyDialog.Dispatcher.BeginInvoke((Action)(() => busyDialog.Close()));
					};

				busyDialog.Closed += (s, a) =>
				    {
				        busyDialog.Dispatcher.InvokeShutdown();
				    };
				 
                ShowAsChild(busyDialog,  true);
				
			}
		    System.Windows.Threading.Dispatcher.Run();
		}


	    public static bool? ShowAsModalChild(Window window)
	    {
		    return ShowAsModalChild(window, true);
	    }

	    public static bool? ShowAsModalChild<T1, T2>(Window window, WindowPropertiesPersistenceSettingsBase<T1, T2> settings) where T1 : class where T2 : Window
	    {
		    WindowSettings geometry = settings.Window;

		    Log.Trace($"Showing dialog with Left: {window.Left}, Top: {window.Top}, Width: {window.Width}, Height: {window.Height}.");

		    // Detect offscreen:
		    bool offScreen = IsWindowOffScreen(geometry.XPos, geometry.YPos, geometry.Width, geometry.Height);

		    bool reposition = offScreen || geometry.HasCenterPosition;

		    Log.Trace($"Showing modal child with repositioning = {reposition}, offScreen = {offScreen}.");

		    return ShowAsModalChild(window, reposition);
	    }

	    public static void ShowAsChild<T1, T2>(Window window, WindowPropertiesPersistenceSettingsBase<T1, T2> settings) where T1 : class where T2 : Window
	    {
		    WindowSettings geometry = settings.Window;

		    Log.Trace($"Showing dialog with Left: {window.Left}, Top: {window.Top}, Width: {window.Width}, Height: {window.Height}.");

		    // Detect offscreen:
		    bool offScreen = IsWindowOffScreen(geometry.XPos, geometry.YPos, geometry.Width, geometry.Height);

		    bool reposition = offScreen || geometry.HasCenterPosition;

		    Log.Trace($"Showing modal child with repositioning = {reposition}, offScreen = {offScreen}.");

		    ShowAsChild(window, reposition);
	    }

	    public static bool IsWindowOffScreen(double left, double top, double width, double height)
	    {
		    return IsWindowOffScreen(left, top, width, height,
			    SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
	    }

	    public static bool IsWindowOffScreen(double left, double top, double width, double height, double spLeft, double spTop, double spWidth, double spHeight)
	    {
		    int conditions = 
			    ((left   < spLeft              ) ? 0x1 : 0x0) |
			    ((top    < spTop               ) ? 0x2 : 0x0) |
			    ((left + width  > spLeft + spWidth ) ? 0x4 : 0x0) |
			    ((top  + height > spTop  + spHeight) ? 0x8 : 0x0);
		    
		    return 0 != conditions;
	    }

	    public static bool? ShowAsModalChild(Window window, bool reposition)
        {
            // Hi-jack the window so it belongs to the current process:
            var applicationwindow = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            if (applicationwindow != IntPtr.Zero)
            {
                var helper = new WindowInteropHelper(window) { Owner = applicationwindow };
            }

            // Hi-jack the window so it appears centered in the application's window:
            var position = reposition
                               ? WindowStartupLocation.CenterOwner 
                               : WindowStartupLocation.Manual;

            window.WindowStartupLocation = position;
            Log.Trace($"Showing dialog with startup-location {position}.");

            using (new StateUpdater())
            {
                Log.Trace("Showing dialog.");
                var result = window.ShowDialog();
                Log.Trace("Dialog closed.");
                return result;
            }
        }

        public static void ShowAsChild(Window window, bool reposition)
        {
            // Hi-jack the window so it belongs to the current process:
            var applicationwindow = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
            if (applicationwindow != IntPtr.Zero)
            {
                var helper = new WindowInteropHelper(window) { Owner = applicationwindow };
            }

            // Hi-jack the window so it appears centered in the application's window:
            var position = reposition
                               ? WindowStartupLocation.CenterOwner
                               : WindowStartupLocation.Manual;

            window.WindowStartupLocation = position;
            window.Show();
        }
    }
}
