using System;
using System.Threading;

namespace ZenreTix.SuperId.WinClient.Util
{
	public static class ThreadHelper
	{
		/// <summary>
		/// Runs the given <i>action</i> synchronously on a STA thread.
		/// </summary>
		public static void RunInSTAThread(Action action)
		{
			if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
			{
				action();
				return;
			}

			var thread = new Thread(() => { action(); });

			thread.SetApartmentState(ApartmentState.STA);
			thread.Name = $"{nameof(ThreadHelper)} RunInSTAThread";
			thread.Start();
			thread.Join();
		}
	}
}
