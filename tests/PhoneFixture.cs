using AndroidDevice;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Alvenix.Tests
{
	/// <summary>
	/// The app launched once on the stand-in phone, as a user starts it, against the stand-in web
	/// service, with a new storage folder (a first start).
	/// </summary>
	public class PhoneFixture : ServerFixture
	{
		public readonly Phone Phone;
		public readonly string SplashScreen;
		public readonly string FirstScreen;

		public PhoneFixture()
		{
			Phone = Phone.Launch(System.IO.Path.Combine(Folder, "phone"));
			SplashScreen = Phone.Screen();
			Phone.WaitQuiet();
			FirstScreen = Phone.Screen();
		}
	}

	[CollectionDefinition("Phone")]
	public class PhoneCollection : ICollectionFixture<PhoneFixture>
	{
	}
}
