// Stand-in, not the real service: starts the stand-in sign-in service (an OpenID provider) on the
// URL it is given, or with -browse <url> acts as the desktop's browser (see browser/xdg-open).
using System;
using System.Threading;

namespace SignIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length == 2 && args[0] == "-browse")
			{
				try
				{
					Console.WriteLine(StandInBrowser.Browse(args[1]));
					return 0;
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("SignInServer -browse: " + ex.Message);
					return 1;
				}
			}

			if (args.Length != 1 || !Uri.TryCreate(args[0], UriKind.Absolute, out _))
			{
				Console.Error.WriteLine("Usage: SignInServer.exe http://127.0.0.1:8090/login/   (serve)");
				Console.Error.WriteLine("       SignInServer.exe -browse <url>                  (stand-in browser)");
				return 1;
			}

			using (var service = new SignInService(args[0]))
			{
				service.Start();
				Console.WriteLine("Sign-in service stand-in at " + service.RootUrl);
				Console.WriteLine("Discovery document: " + service.WellKnownUrl);
				new ManualResetEvent(false).WaitOne();
			}

			return 0;
		}
	}
}
