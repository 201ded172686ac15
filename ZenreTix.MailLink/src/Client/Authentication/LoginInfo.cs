namespace ZenreTix.MailLink.Client.Authentication
{
    /// <summary>
    /// Identifier object needed for logging on to maillink services. Consists of <strong>Username</strong> and <strong>Password</strong>.
    /// </summary>
    /// <value>
    /// Should only be used for tests. Prefer to use a <see cref="SiteInfo"/> object for authenticating as it works with more platforms and not only basic authentication.
    /// </value>
    public class LoginInfo
    {
        public string Username;

        ///<summary>
        ///  Can be used in a test environment to directly configure the password to authenticate with the maillink services.
        /// </summary>
        public string Password;
    }
}
