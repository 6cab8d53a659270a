// Stand-in for the Android device: runs the app against the stand-in server, prints each page shown as text and reads the
// user's input from stdin (see Driver.cs and the README's "Start" section).
// Start: dotnet run --project stubs/Device -- --server http://127.0.0.1:5080/ [--data DIR]
using System;
using System.Threading;

namespace DeviceStandIn
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string server = "http://127.0.0.1:5080/", data = null;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--server") server = args[i + 1];
				else if (args[i] == "--data") data = args[i + 1];
			}
			// The screen goes to stdout; whatever the app writes to the console (analytics stand-ins) goes with its log to stderr.
			var screenOut = Console.Out;
			Console.SetOut(Console.Error);
			var device = Driver.Launch(server, data);
			string shown = null;
			// Prints the screen once it has settled, when it has changed; also while the user types nothing.
			void ShowSettled()
			{
				var screen = device.Settle();
				lock (device)
					if (screen != shown)
						screenOut.WriteLine(shown = screen);
			}
			new Thread(() => { for (;; Thread.Sleep(100)) ShowSettled(); }) { IsBackground = true }.Start();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				ShowSettled();
				try
				{
					if (!device.Execute(line))
					{
						Thread.Sleep(300);
						return 0;
					}
				}
				catch (Exception ex)
				{
					screenOut.WriteLine("! " + (ex.InnerException ?? ex).Message);
				}
			}
			return 0;
		}
	}
}
