/*
 * Tests social features through the phone: player votes, comment threads, community squads and a
 * commenter's squads. Each test that logs in logs out and clears the search in finally, so the
 * shared app is returned to a known state even after a failed assertion. Hype reads the shown
 * hype, which may be negative, so that tests can compare it before and after a vote.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>
	/// Player votes, comments, community squads and a commenter's squads, run on the phone as a
	/// user would.
	/// </summary>
	[Collection("Phone")]
	public class PhoneSocialTests
	{
		private readonly PhoneFixture _fixture;

		public PhoneSocialTests(PhoneFixture fixture)
		{
			_fixture = fixture;
		}

		/// <summary>
		/// Only the screen after the last line is returned.
		/// </summary>
		private string Run(params string[] lines) => lines.Aggregate("", (_, line) => _fixture.Phone.Run(line));

		private string Login(string user, string password) => Run("menu LOGIN", "type username_field " + user, "type password_field " + password, "tap login_button");

		private static int Hype(string screen) => int.Parse(Regex.Match(screen, "#hype_view \"(-?\\d+)\"").Groups[1].Value);

		[Fact]
		public void VoteChangesHypeAndIsRestored()
		{
			Login("rheinfan", "schwarzgelb");
			try
			{
				var before = Run("menu PLAYERS", "type SearchEditText Girard", "tap \"Théo Girard\"");
				// The newline right after the id means the button has no "(disabled)" suffix yet.
				Assert.Contains("ImageButton #upvote_button\n", before);
				var voted = Run("tap upvote_button");
				Assert.Equal(Hype(before) + 1, Hype(voted));
				Assert.Contains("ImageButton #downvote_button (disabled)", voted);
				// Reopened, the server's count and this user's vote are restored, with the up
				// button now disabled.
				var again = Run("back", "tap \"Théo Girard\"");
				Assert.Equal(Hype(before) + 1, Hype(again));
				Assert.Contains("ImageButton #upvote_button (disabled)", again);
				// Logged out, the vote is no longer restored.
				Assert.Contains("ImageButton #upvote_button\n", Run("menu LOGOUT", "type SearchEditText Girard", "tap \"Théo Girard\""));
			}
			finally { Run("menu LOGOUT", "type SearchEditText \"\""); }
		}

		[Fact]
		public void PlayerCommentsShowMorePostReplyAndVote()
		{
			Login("marta.fc", "golazo!");
			try
			{
				// Opens the thread of the version rated 88.
				var thread = Run("menu PLAYERS", "type SearchEditText Reed", "tap \"Marcus Reed\"", "tap \"88\"", "tap \"Comments\"");
				Assert.Contains("#commentMessage \"Weak foot lets him down for me.\"", thread);
				Assert.DoesNotContain("Fair, saves 200k too.", thread);
				// The reply only shows after "more" is tapped.
				Assert.Contains("#commentMessage \"Fair, saves 200k too.\"", Run("tap commentMoreButton"));
				// A reply to a comment that has no replies yet.
				Assert.Contains("hint=\"Reply to rheinfan\"", Run("tap commentReply#3"));
				Run("type commentField Only against weak defences.");
				Assert.Contains("#commentMessage \"Only against weak defences.\"", Run("tap commentSubmitButton"));
				// The karma shown next to the first comment's now-disabled up button becomes 1.
				var voted = Run("tap commentUpVote#1");
				Assert.Contains("ImageButton #commentUpVote (disabled)\n                      TextView #commentKarma \"1\"", voted);
				// A starred comment keeps its star.
				Assert.Contains("ImageButton #commentUpVote (disabled)\n                      TextView #commentKarma \"★\"", Run("tap commentUpVote#8"));
				// A new top-level post, with an accent in its text.
				Run("tap commentPostButton", "type commentField Reed or Gómez up front?");
				Assert.Contains("#commentMessage \"Reed or Gómez up front?\"", Run("tap commentSubmitButton"));
			}
			finally { Run("menu LOGOUT", "type SearchEditText \"\""); }
		}

		[Fact]
		public void CommunitySquadsInThreeOrdersOpenReadOnlyWithComments()
		{
			Assert.Contains("#squad_name_text_view \"Solaria Weekend\"", Run("menu SQUADS"));
			// The weekly order leaves a squad out that the all-time order puts first.
			Assert.DoesNotContain("Rheinland Press", Run("tap \"Weekly\""));
			var allTime = Run("tap \"All Time\"");
			Assert.Equal("Rheinland Press", Regex.Match(allTime, "#squad_name_text_view \"(.*)\"").Groups[1].Value);
			var squad = Run("tap \"Legends Midfield\"");
			// A community squad opens read-only: the formation can't be changed and there is no
			// save button.
			Assert.Contains("Button #formationButton \"433\" (disabled)", squad);
			Assert.DoesNotContain("#saveButton", squad);
			Assert.Contains("#commentMessage \"Two legends at the back is a bit much.\"", Run("tap commentButton"));
			// Opening the commenter's page and going back returns to the same thread.
			Assert.Contains("#commentMessage \"Two legends at the back is a bit much.\"", Run("tap \"rheinfan\"", "back"));
			Run("menu PLAYERS");
		}

		[Fact]
		public void CommenterNameOpensTheirSquads()
		{
			// Tapping a commenter's name opens a list of their squads only.
			var squads = Run("menu PLAYERS", "type SearchEditText Martinez", "tap \"Álvaro Martínez\"", "tap \"Comments\"", "tap \"kevin_ut\"");
			Assert.Contains("#user_title_text_view \"kevin_ut's Squads\"", squads);
			Assert.Contains("#squad_name_text_view \"Bronze Budget\"", squads);
			Assert.DoesNotContain("Legends Midfield", squads);
			Assert.Contains("Button #formationButton \"442\" (disabled)", Run("tap \"Albion All-Stars\""));
			Run("menu PLAYERS", "type SearchEditText \"\"");
		}
	}
}
