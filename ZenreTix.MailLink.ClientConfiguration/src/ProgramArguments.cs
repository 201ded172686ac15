/*
 * Collects what CommandLineParser found: one flag per recognised switch, plus every other word, in
 * order, in PropertiesAndValues, which OperationArguments.CreateFor later splits into property and
 * value pairs.
 */
using System.Collections.Generic;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public class ProgramArguments
    {
        public ProgramArguments()
        {
            PropertiesAndValues = new List<string>();
        }

        public bool Version { get; set; }
        public bool Help { get; set; }
        public bool Get { get; set; }
        public bool Set { get; set; }
        public List<string> PropertiesAndValues { get; set; }
        public bool RegisterUser { get; set; }
        public bool RegisterSystem { get; set; }
        public bool UnregisterUser { get; set; }
        public bool UnregisterSystem { get; set; }
    }
}
