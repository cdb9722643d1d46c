// The stand-in phone: reads `--data DIR`, launches the app and prints the screen after each
// command read from standard input (see ../../README.md).
using System;
using System.Threading;

namespace AndroidDevice
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var dataIndex = Array.IndexOf(args, "--data");
			if (dataIndex < 0 || dataIndex + 1 >= args.Length)
			{
				Console.Error.WriteLine("usage: AndroidDevice --data DIR");
				return 2;
			}

			var phone = Phone.Launch(args[dataIndex + 1]);
			Thread.Sleep(150);
			Console.WriteLine(phone.Screen());
			phone.WaitQuiet();
			Console.WriteLine(phone.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0)
					continue;
				if (line == "quit")
					break;
				Console.WriteLine(phone.Run(line));
			}
			return 0;
		}
	}
}
