using System;

namespace Dratavo.Media.Common
{
	/// <summary>
	/// Writes the app's log to standard error, one line an entry.
	/// </summary>
	public static class Logger
	{
		public static void Info(string message)
		{
			Write("INFO", message, null);
		}

		public static void Warn(string message, Exception exception = null)
		{
			Write("WARN", message, exception);
		}

		/// <summary>
		/// report asks for the error to go to crash reporting as well; here it is only logged.
		/// </summary>
		public static void Error(string message, Exception exception = null, bool report = false)
		{
			Write("ERROR", message, exception);
		}

		private static void Write(string level, string message, Exception exception)
		{
			Console.Error.WriteLine(exception == null ? $"[{level}] {message}" : $"[{level}] {message} {exception}");
		}
	}
}
