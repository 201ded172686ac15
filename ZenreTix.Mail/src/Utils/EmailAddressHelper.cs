/*
 * Builds and splits recipient strings of the form "Name <address>". It first removes characters
 * from names and addresses that would break such a string or a recipient list.
 */
using System;
using System.Text.RegularExpressions;


namespace ZenreTix.Mail.Utils
{
    public static class EmailAddressHelper
    {
        /// <summary>
        /// Returns a full Email Address with the given name and address.
        /// </summary>
        /// <param name="name">The name that belongs to the Email Address</param>
        /// <param name="address">The Email Address</param>
        /// <returns></returns>
        public static String GetFullEmailAddress(String name, String address)
        {
            String fullAddress = String.Empty;

            string cleanedUpName = RemoveIllegalEmailNameCharacters(name);
            string cleanedUpAddress = RemoveIllegalEmailAddressCharacters(address);

            if (!string.IsNullOrEmpty(cleanedUpName) && !string.IsNullOrEmpty(cleanedUpAddress))
            {
                // The test uses the raw address and is case-sensitive. An address in this "/O="
                // path form is returned alone, without the name.
                if (address.Contains("/O="))
                {
                    fullAddress = cleanedUpAddress;
                }
                else
                {
                    // For the name "Doe, Jane" the comma is removed, which gives "Doe Jane <" plus
                    // the address plus ">".
                    fullAddress = cleanedUpName + " <" + cleanedUpAddress + ">";
                }
            }
            else if (!string.IsNullOrEmpty(address))
            {
                // This tests the raw address, so an address made only of removed characters, such
                // as "<>", yields an empty string even when a name is given.
                fullAddress = cleanedUpAddress;
            }
            else if (!string.IsNullOrEmpty(name))
            {
                // Reached only when the address is null or empty.
                fullAddress = cleanedUpName;
            }

            return fullAddress;
        }

        public static string RemoveIllegalEmailNameCharacters(string name)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                //Name must not contain <, >, ; or the @ symbol.
                result = name.Replace("<", string.Empty).Replace(">", string.Empty);
                result = result.Replace(";", string.Empty).Replace("@", string.Empty);
                // Commas are removed as well. The @ sign is removed from names but kept in
                // addresses.
                result = result.Replace(",", string.Empty);
            }
            return result;
        }

        public static string RemoveIllegalEmailAddressCharacters(string address)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(address))
            {
                result = address.Replace("<", string.Empty).Replace(">", string.Empty);
                result = result.Replace(";", string.Empty).Replace(",", string.Empty);
            }
            return result;
        }

        public static string GetStrippedEmailAddress(string fullRecipientString)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(fullRecipientString))
            {
                // Takes the shortest text between the first "<" or "[" and the next ">" or "]", so
                // "Jane <x>" and "Jane [x]" both give "x". The two brackets need not be of the
                // same kind.
                Regex ex = new Regex(@"[<[](.*?)[>\]]");
                Match match = ex.Match(fullRecipientString);
                if (match != null && match.Success && match.Groups.Count > 1) //Search for email address in braces
                {
                    result = match.Groups[1].Value;
                }
                else //Remove anything after the ,
                {
                    // Without brackets, this keeps the text before the first comma and then the
                    // text before the first semicolon, untrimmed, so "a, b; c" gives "a".
                    int pos = fullRecipientString.IndexOf(",");
                    if (pos != -1)
                    {
                        fullRecipientString = fullRecipientString.Substring(0, pos);
                    }
                    pos = fullRecipientString.IndexOf(";");
                    if (pos != -1)
                    {
                        fullRecipientString = fullRecipientString.Substring(0, pos);
                    }
                    result = fullRecipientString;
                }
            }
            return result;
        }
    }


}
