// SoMailParser: opens a mail file the CRM handed over (.somail/.eml, .msg, .ics) in an Outlook inspector.
// Written for this repo (it was not in it); SydaLor's Utils runs it in-process (Utils.ExecuteSoMailParserInProc).
using System;
using Microsoft.Office.Interop.Outlook;

namespace SoMailParser
{
    public static class SoMailParser
    {
        public static void Main(string[] args)
        {
            if (args == null || args.Length < 1 || string.IsNullOrEmpty(args[0]))
                throw new ArgumentException("No mail file given.");
            Application application = new Application();
            dynamic item = application.Session.OpenSharedItem(args[0]);
            item.Display(false);
        }
    }
}
