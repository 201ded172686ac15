/*
 * Entry point that copies a COM-release preference into a helper, then runs the protocol handler
 * with the arguments only if initialization succeeds.
 */
using System;
using SydaLor;
namespace ZenreTix.Mail.ProtocolHandlerX64
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				Utils.ComSafeHelper.DisableComReleaseForTaskProcesses = MailLink.Client.LocalSettings.LocalPreferences.Instance.DisableComReleaseForTaskProcesses;
				if (ProtocolHandlerImplementation.Init())
				{
					ProtocolHandlerImplementation.Main(args);
				}
			}
			catch (Exception x)
			{
				// Exceptions from every step, including reading settings, end here.
				ErrorHandler.Handle(x);
			}
		}
	}
}
