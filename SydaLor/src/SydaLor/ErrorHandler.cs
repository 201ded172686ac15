/*
 * Turns a caught exception into a short error dialog for the user. It logs the full exception,
 * walks to the innermost inner exception and then cleans that message in three passes. HTML
 * stripping runs only when the text contains a lowercase <html> tag. The SOAP and stack-trace
 * passes always run, in that order, so the text after the last arrow is then cut at its first
 * stack frame.
 */
using System;
using System.Windows.Forms;
using ZenreTix.Mail;

namespace SydaLor
{
    /// <summary>
    /// Handler for exceptions
    /// </summary>
    public static class ErrorHandler
    {
        /// <summary>
        /// Error handler
        /// </summary>
        /// <param name="ex">Exception caught</param>
        public static void Handle(Exception ex)
        {
            Log.TraceError("MailProtocolHandler: Error handling Mail Link Web-request!", ex);

            // Follows InnerException to the end of the chain, so the root cause's message is shown
            // instead of a wrapper's generic text.
            Exception innerEx = ex;
            while (innerEx.InnerException != null)
            {
                innerEx = innerEx.InnerException;
            }

            string exMessage = innerEx.Message;
            if (exMessage.IndexOf("<html>") != -1)
            {
                // Strip html and get just the relevant part
                exMessage = StripHTMLTags(exMessage);
            }

            exMessage = StripSOAPWrapping(exMessage);
            exMessage = StripStackTrace(exMessage);

            MessageBox.Show(exMessage, ResourceStrings.ML_PRODUCT_NAME, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }



        private static string StripStackTrace(string input)
        {
            string result = input;
            if (!string.IsNullOrEmpty(result))
            {
                // Frames in a .NET stack trace begin with three spaces and "at ", so everything
                // from the first such marker on is dropped: "Failed\n   at X.Y()" becomes
                // "Failed\n".
                int index = result.IndexOf("   at ");
                if (index != -1)
                {
                    result = result.Substring(0, index);
                }
            }

            return result;
        }


        private static string StripSOAPWrapping(string input)
        {
            string result = input;
            if (!string.IsNullOrEmpty(result))
            {
                // For "Outer ---> Inner" the arrow is at index 6, so the text from index 11,
                // "Inner", is kept. The length check leaves the input unchanged when nothing
                // follows the arrow and its space.
                int index = result.LastIndexOf("--->");
                if ((index != -1) && (result.Length > (index + 5)))
                {
                    result = result.Substring(index + 5);
                }
            }

            return result;
        }

        private static string StripHTMLTags(string input)
        {
            string result = input;
            if (!string.IsNullOrEmpty(result))
            {
                // Line breaks are removed first so that, in the result, only <br> tags produce
                // newlines.
                result = input.Replace("\n", string.Empty).Replace("\r", string.Empty);

                // First strip styles
                System.Text.RegularExpressions.Regex styleRegex = new System.Text.RegularExpressions.Regex("<style>[^<]*</style>");
                result = styleRegex.Replace(result, string.Empty);

                // Replace BR with new lines
                System.Text.RegularExpressions.Regex newLineRegex = new System.Text.RegularExpressions.Regex("<br>");
                result = newLineRegex.Replace(result, "\n");

                // This runs after the <br> pass, because this pattern would otherwise delete the
                // break tags too. All patterns are case-sensitive, so <BR> or <br/> is removed
                // here without leaving a newline.
                System.Text.RegularExpressions.Regex htmlRegex = new System.Text.RegularExpressions.Regex("<[^>]*>");
                result = htmlRegex.Replace(result, string.Empty);
            }

            return result;
        }
    }
}
