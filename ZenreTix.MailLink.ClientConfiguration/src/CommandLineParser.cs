/*
 * Turns raw command-line words into switches and leftover words on a ProgramArguments supplied by
 * the caller, and prints the usage text. Parse lowercases each word only for matching, so "-GET"
 * and "/get" both set Get, while unmatched words keep their original casing in PropertiesAndValues
 * for OperationArguments.CreateFor to pair up. Parse only ever sets flags to true and never clears
 * them, which leaves precedence among conflicting switches to Program.Main.
 */
using System;

namespace ZenreTix.MailLink.ClientConfiguration
{
    internal static class CommandLineParser
    {

        public static void Parse(string[] arguments, ProgramArguments result)
        {
            // Counts every word seen; it serves only the empty-command-line check after the loop.
            var argsCounter = 0;
            foreach (var argument in arguments)
            {
                argsCounter++;
                // Each switch is accepted with either a slash or a dash prefix; repeating a switch
                // is harmless because it only sets the same flag again.
                switch (argument.ToLowerInvariant())
                {
                    case "/get":
                    case "-get":
                        result.Get = true;
                        break;

                    case "/set":
                    case "-set":
                        result.Set = true;
                        break;

                    case "/register-user":
                    case "-register-user":
                        result.RegisterUser = true;
                        break;

                    case "/unregister-user":
                    case "-unregister-user":
                        result.UnregisterUser = true;
                        break;

                    case "/register-system":
                    case "-register-system":
                        result.RegisterSystem = true;
                        break;

                    case "/unregister-system":
                    case "-unregister-system":
                        result.UnregisterSystem = true;
                        break;

                    case "-v":
                    case "/v":
                    case "-version":
                    case "/version":
                        result.Version = true;
                        break;

                    case "-?":
                    case "/?":
                    case "-h":
                    case "/h":
                    case "-help":
                    case "/help":
                        result.Help = true;
                        break;

                    // Anything not recognised as a switch, including unknown dash words such as
                    // "-foo" and the reset marker "--", is kept in order as a property name or
                    // value.
                    default:
                        result.PropertiesAndValues.Add(argument);
                        break;
                }
            }

            // With no arguments at all the tool shows help, and Program.Main exits with 0 instead
            // of failing on an empty operation list.
            if (argsCounter == 0)
            {
                result.Help = true;
            }
        }

        /// <summary>
        /// Writes the help text line by line; Program.Main calls it for the help switches and also
        /// for an empty operation list.
        /// </summary>
        public static void OutputUsage()
        {
            var messages = new[]
            {
                "",
                "ZenreTix Mail Link Client-configuration tool",
                "===============================================",
                "A simple tool for automatic Mail Link configuration",
                string.Empty,
                "Usage:",
                "ZenreTix.MailLink.ClientConfiguration.exe",
                "          [ -get|set ] [ property [ value ] ] [ property2 [ value2 ] ] [ etc ]",
                "",
                "-get:     Instructs the tool to GET configuration properties.",
                "          Invoke without properties to get list of valid options.",
                "-set:     Instructs the tool to SET configuration properties.",
                "          Invoke without properties to get list of valid options.",
                "property: The property or properties to get/set.",
                "          Use '?' as value to list valid options.",
                "value:    The value to for the given properties. Only valid for SET operations.",
                "          Value will be partially validated.",
                "          Use -- to null out or reset pre-existing values.",
                "-register-user: Register the Outlook addin for the current user.",
                "-register-system: Register the Outlook addin for registry propagation system-wide. ",
                "-unregister-user: Unregister the outlook addin for the current user.",
                "-unregister-system: Unregister the registry propagation keys system-wide.",
                "-version: Reports the current MailLink version.",
                "-?:       Show this help."
            };

            foreach (var message in messages)
                Console.WriteLine(message);
        }
    }
}
