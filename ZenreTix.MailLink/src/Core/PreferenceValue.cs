/*
 * A key and value pair of strings for one preference.
 */
using System.Runtime.Serialization;

namespace ZenreTix.MailLink.Core
{
    [DataContract]
    public class PreferenceValue
    {
        [DataMember(Order = 1)]
        public string Key { get; set; }
        [DataMember(Order = 2)]
        public string Value { get; set; }

        public override string ToString()
        {
            // For Key "lang" and a null Value, this returns "Preference: 'lang', Value: ''",
            // because string.Format writes null as empty.
            return string.Format("Preference: '{0}', Value: '{1}'", Key, Value);
        }
    }
}
