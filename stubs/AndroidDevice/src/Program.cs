// Stand-in for the Android phone, as a program: boots the app on a data folder and runs the commands of a file
// (or of standard input), one a line, printing each (after "> ") and what it prints
// (dotnet run --project stubs/AndroidDevice -- [--data DIR] [--wipe] [--assets DIR] [FILE]).
using System;
using System.IO;

namespace AndroidDevice
{
	public static class Program
	{
		public static int Main (string[] args)
		{
			string data = null, assets = null, file = null;
			var wipe = false;
			for (var i = 0; i < args.Length; i++) {
				switch (args [i]) {
				case "--data": data = args [++i]; break;
				case "--assets": assets = args [++i]; break;
				case "--wipe": wipe = true; break;
				default: file = args [i]; break;
				}
			}
			data = data ?? DefaultDataDir ();
			if (wipe)
				Device.Wipe (data);
			using var input = file == null ? Console.In : new StreamReader (file);
			// The app's log goes to standard error, the device's output to standard output.
			var output = Console.Out;
			Console.SetOut (Console.Error);
			using var device = new Device (data, assets);
			device.Boot ();
			string line;
			while ((line = input.ReadLine ()) != null) {
				line = line.Trim ();
				if (line.Length == 0 || line.StartsWith ("#", StringComparison.Ordinal))
					continue;
				output.WriteLine ("> " + line);
				if (line == "quit")
					break;
				var text = device.Run (line);
				if (text.Length > 0)
					output.Write (text.EndsWith ("\n", StringComparison.Ordinal) ? text : text + "\n");
				output.Flush ();
			}
			return 0;
		}

		// stubs/AndroidDevice/phone in the first folder above the program (or the working folder) that has stubs/AndroidDevice.
		static string DefaultDataDir ()
		{
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory () }) {
				for (var dir = new DirectoryInfo (start); dir != null; dir = dir.Parent) {
					var project = Path.Combine (dir.FullName, "stubs", "AndroidDevice");
					if (Directory.Exists (project))
						return Path.Combine (project, "phone");
				}
			}
			return Path.Combine (Directory.GetCurrentDirectory (), "phone");
		}
	}
}
