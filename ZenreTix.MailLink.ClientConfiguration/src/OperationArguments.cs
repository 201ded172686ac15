/*
 * Splits the leftover command-line words into one operation per property, copying the get and set
 * flags onto each.
 */
using System.Collections.Generic;

namespace ZenreTix.MailLink.ClientConfiguration
{
    public class OperationArguments
    {
        public bool Help { get; set; }

        public bool Get { get; set; }

        public bool Set { get; set; }

        public string Property { get; set; }

        public string SetValue { get; set; }

        public static IEnumerable<OperationArguments> CreateFor(ProgramArguments arguments)
        {
            var result = new List<OperationArguments>();
            var arrayIndex = 0;
            var withValue = arguments.Set;

            var operations = arguments.PropertiesAndValues;

            // An empty word list yields no operations, which Program treats as a usage error.
            for (arrayIndex = 0; arrayIndex < operations.Count; arrayIndex++)
            {
                var property = operations[arrayIndex];
                string value = null;
                if (withValue && arrayIndex + 1 < operations.Count)
                {
                    arrayIndex++;
                    value = operations[arrayIndex];
                }

                var operation = new OperationArguments
                {
                    Get = arguments.Get,
                    Set = arguments.Set,
                    Property = property,
                    SetValue = value
                };

                result.Add(operation);
            }

            return result;
        }
    }
}
