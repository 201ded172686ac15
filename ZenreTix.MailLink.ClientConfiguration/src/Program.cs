/*
 * Runs the configuration tool: it parses the arguments, then acts on the first matching mode in a
 * fixed order (help, version, system-wide registration or unregistration, per-user registration,
 * per-user unregistration). Otherwise the leftover words become get or set operations on SiteInfo.
 * Operations run one by one, each passing a chain of checks and then running against a freshly
 * loaded SiteInfo; the first failure prints a message and returns -1, while every successful mode
 * returns 0.
 */
using System;
using System.Linq;
using System.Reflection;
using ZenreTix.MailLink.Client.Authentication;

namespace ZenreTix.MailLink.ClientConfiguration
{
    class Program
    {
        internal static int Main(string[] args)
        {
            var arguments = new ProgramArguments();

            OperationArguments[] ops;
            try
            {
                CommandLineParser.Parse(args, arguments);
            }
            catch (Exception exception)
            {
                Console.WriteLine("Error parsing arguments: {0}", exception.Message);
                return -1;
            }

            // Help wins over every other switch, including the implicit help for an empty command
            // line.
            if (arguments.Help)
            {
                CommandLineParser.OutputUsage();
                return 0;
            }

            if (arguments.Version)
            {
                DumpVersion();
                return 0;
            }

            if (arguments.RegisterSystem || arguments.UnregisterSystem)
            {
                // System-wide changes write under HKEY_LOCAL_MACHINE, so they are refused unless
                // the process is elevated.
                if (!UacHelper.IsProcessElevated)
                {
                    Console.WriteLine("Error: User must be administrator to (un)register the addin system-wide.");
                    return -1;
                }
                // If both system switches are given, registration runs and unregistration is
                // ignored.
                if (arguments.RegisterSystem)
                {
                    OutlookRegistration.RegisterSystemWide();
                }
                else if (arguments.UnregisterSystem)
                {
                    OutlookRegistration.UnregisterSystemWide();
                }
                return 0;
            }

            // Likewise -register-user wins over -unregister-user, and both are ignored when a
            // system switch is present.
            if (arguments.RegisterUser)
            {
                OutlookRegistration.Register();
                return 0;
            }

            if (arguments.UnregisterUser)
            {
                OutlookRegistration.Unregister();
                return 0;
            }

            // Switch words such as -get never reach this list, so "-get" alone leaves nothing to
            // do and usage is shown as an error.
            ops = OperationArguments.CreateFor(arguments).ToArray();
            if (ops.Length == 0)
            {
                CommandLineParser.OutputUsage();
                return -1;
            }

            foreach (var operation in ops)
            {
                var status = false;
                string message;

                // The checks short-circuit, so message holds the text of the first check that
                // fails.
                status = VerifyOperation(operation, out message)
                         && VerifyPropertyNames(operation, out message)
                         && VerifyPropertyValue(operation, out message)
                         && VerifyPropertyClientValues(operation, out message);

                // Earlier operations in the loop have already been saved by this point, so a
                // failure part-way through leaves the preceding sets applied.
                if (!status)
                {
                    Console.WriteLine(message);
                    return -1;
                }

                // SiteInfo is loaded again for every operation, and a new default instance is used
                // when Load returns null.
                var siteInfo = GetSiteInfo();

                bool success;
                if (arguments.Get)
                    success = ProcessGet(siteInfo, operation.Property, out message);
                else
                    success = ProcessSet(siteInfo, operation.Property, operation.SetValue, out message);

                if (!success)
                {
                    Console.WriteLine(message);
                    return -1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Exactly one of -get and -set must be present; giving both or neither fails.
        /// </summary>
        private static bool VerifyOperation(OperationArguments arguments, out string errorText)
        {
            /* get XOR set */
            var status = arguments.Get ^ arguments.Set;
            errorText = status
                ? null
                : "Unique program-operation (get or set) not specified. Use -? switch for help.";

            return status;
        }

        private static bool VerifyPropertyNames(OperationArguments arguments, out string errorText)
        {
            /* propertyName must be valid for operation */
            var propertyNames = arguments.Get ? PropertyNames.Get : PropertyNames.Set;
            // Names match case-insensitively: get accepts PreferredClient, SmUrl, CsUrl and
            // SiteUrl, while set accepts PreferredClient, SmUrl, CsUrl, SoUsername and SoPassword.
            var status = propertyNames.Contains(arguments.Property, StringComparer.InvariantCultureIgnoreCase);
            if (status)
            {
                errorText = null;
                return status;
            }

            errorText = "Invalid property \"" + arguments.Property + "\" specified. Valid property-names are: " +
                        string.Join(", ", propertyNames);
            return status;
        }

        private static bool VerifyPropertyValue(OperationArguments arguments, out string errorText)
        {
            if (arguments.Get && !string.IsNullOrWhiteSpace(arguments.SetValue))
            {
                errorText = "Set-value specifed for GET operation.";
                return false;
            }

            // A set needs a non-blank value; "--" counts as a value here and is turned into null
            // later by ConfigDataResolver.
            if (arguments.Set && string.IsNullOrWhiteSpace(arguments.SetValue))
            {
                errorText = "A set operation requires a value to be provided.";
                return false;
            }

            errorText = null;
            return true;
        }

        private static bool VerifyPropertyClientValues(OperationArguments arguments, out string errorText)
        {
            /* Only verify the ClientType property during SET operations */
            if (!(arguments.Set && PropertyNames.IsClientType(arguments.Property)))
            {
                errorText = null;
                return true;
            }

            // NB: this is suboptimal: only works with this property, and only with this configuration-tool
            var validClients = PropertyValues.ClientTypes;

            // The value must be one of PropertyValues.ClientTypes, ignoring case, so "--" cannot
            // reset this property and "None" has to be given instead.
            var status = validClients.Contains(arguments.SetValue, StringComparer.InvariantCultureIgnoreCase);
            if (status)
            {
                errorText = null;
                return status;
            }

            errorText = "Invalid property specified. Valid property-names are: " + string.Join(", ", validClients);
            return status;
        }

        private static SiteInfo GetSiteInfo()
        {
            return SiteInfo.Load() ?? new SiteInfo();
        }

        private static bool ProcessGet(SiteInfo siteInfo, string property, out string errorText)
        {
            var status = false;

            errorText = null;
            try
            {
                var siteProperty = ConfigDataResolver.GetPropertyValueFor(siteInfo, property);
                Console.WriteLine(siteProperty ?? "");
                status = true;
            }
            catch (Exception exception)
            {
                status = false;
                errorText = exception.Message;
            }
            return status;
        }

        private static bool ProcessSet(SiteInfo siteInfo, string property, string value, out string errorText)
        {
            var status = false;
            errorText = null;

            try
            {
                ConfigDataResolver.SetPropertyValueFor(siteInfo, property, value, out object actualValue);
                // Looks up the canonical spelling of the name for output; VerifyPropertyNames has
                // already guaranteed a match, so First does not throw.
                var propName = PropertyNames.Set.First(i => string.Equals(i, property, StringComparison.InvariantCultureIgnoreCase));
                // Secret properties are confirmed without echoing the value; other properties
                // print actualValue, which for PreferredClient is the parsed enum.
                if (PropertyNames.ValueIsSecret(property))
                    Console.WriteLine("Property {0} successfully set.", propName);
                else
                    Console.WriteLine("Property {0} successfully set to \"{1}\".", propName, actualValue);
                status = true;
            }
            catch (Exception exception)
            {
                status = false;
                errorText = exception.Message;
            }

            return status;
        }

        private static void DumpVersion()
        {
            // Prints the version of the assembly that defines SiteInfo.
            Console.WriteLine(typeof(SiteInfo).Assembly.GetName().Version.ToString());
        }
    }
}
