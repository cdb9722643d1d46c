using Xunit;

namespace Alvenix.Tests
{
	[Collection("Phone")]
	public class PhoneStartTests
	{
		private readonly PhoneFixture _fixture;

		public PhoneStartTests(PhoneFixture fixture)
		{
			_fixture = fixture;
		}

		[Fact]
		public void FirstStartShowsSplashThenPlayerList()
		{
			Assert.Contains("== SplashActivity", _fixture.SplashScreen);
			Assert.Contains("#NameTextView \"Rafael Moreira\"", _fixture.FirstScreen);
		}
	}
}
