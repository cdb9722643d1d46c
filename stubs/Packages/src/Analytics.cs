// Plain stand-ins for the Fabric SDK with its Crashlytics and Answers kits: analytics and crash
// reporting are not rebuilt; what they are told goes to the log (standard error).
using System;
using System.Collections.Generic;
using System.Linq;

namespace FabricSdk
{
	public class Fabric
	{
		public static Fabric Instance { get; } = new Fabric();
	}

	public static class Initializer
	{
		public static void Initialize(CrashlyticsKit.Crashlytics crashlytics)
		{
			Console.Error.WriteLine("[Fabric] Crashlytics initialized");
		}

		public static void Initialize(Fabric fabric, object context)
		{
			Console.Error.WriteLine("[Fabric] initialized");
		}
	}
}

namespace CrashlyticsKit
{
	public class Crashlytics
	{
		public static Crashlytics Instance { get; } = new Crashlytics();

		public void SetUserIdentifier(string identifier)
		{
			Console.Error.WriteLine("[Crashlytics] user " + identifier);
		}
	}
}

namespace AnswersKit
{
	public class Answers
	{
		public static Answers Instance { get; } = new Answers();

		public void LogCustom(string eventName, Dictionary<string, object> attributes = null)
		{
			Console.Error.WriteLine($"[Answers] {eventName} {Format(attributes)}");
		}

		public void LogLogin(string method, bool success, Dictionary<string, object> attributes = null)
		{
			Console.Error.WriteLine($"[Answers] Login {method} success={success} {Format(attributes)}");
		}

		private static string Format(Dictionary<string, object> attributes)
		{
			return attributes == null ? string.Empty : string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value));
		}
	}
}
