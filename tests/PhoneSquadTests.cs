using System.Linq;
using Xunit;

namespace Alvenix.Tests
{
	/// <summary>
	/// My squads, the squad builder, the edit dialog, saving and deleting, run on the phone as a
	/// user would. The menu's squad builder keeps its squad, so each test empties it again.
	/// </summary>
	[Collection("Phone")]
	public class PhoneSquadTests
	{
		private readonly PhoneFixture _fixture;

		public PhoneSquadTests(PhoneFixture fixture)
		{
			_fixture = fixture;
		}

		private string Run(params string[] lines) => lines.Aggregate("", (screen, line) => _fixture.Phone.Run(line));

		private void Builder433()
		{
			if (!Run("menu SQUAD BUILDER").Contains("#formationRecyclerView"))
				Run("tap formationButton");
			Run("tap formation_view#13");
		}

		[Fact]
		public void BuilderWorksOutChemistryRatingAndLinks()
		{
			Builder433();
			// LB 78 and CB 82 of one club, league and nation linked in 433: 3.5 x 3 = 10.5, capped
			// at 10 each; rating floor(round(160 + 130.9) / 11) = 26, half a star; a green link.
			var pitch = Run("tap backgroundImage#7", "tap \"Jack Whitfield\"", "tap backgroundImage#8", "tap \"Harry Caldwell\"");
			Assert.Contains("#chemistryProgressBar progress=20/100", pitch);
			Assert.Contains("#ratingProgressBar progress=26/100", pitch);
			Assert.Contains("#ratingTextView \"0.5\"", pitch);
			Assert.Contains("draw line 43.2,358.6 115.2,373 #FF06FF00 width=6.5", pitch);
			// Swapped, each is in an unrelated position: 3.5 x 1.5 = 5.25, so 5 each.
			Assert.Contains("#chemistryProgressBar progress=10/100", Run("drag backgroundImage#7 backgroundImage#8"));
			// The CB to the bench: the LB alone, 0.9 x 1.5 = 1; rating floor(round(78 + 64.7 + 34 + 82) / 12) = 21.
			var benched = Run("drag backgroundImage#7 benchButton");
			Assert.Contains("#chemistryProgressBar progress=1/100", benched);
			Assert.Contains("#ratingProgressBar progress=21/100", benched);
			Assert.Contains("#pedestalPositionTextView \"SUB\"", Run("tap benchButton"));
			Run("tap backgroundImage#1", "tap btn_remove_player", "tap benchButton", "tap backgroundImage#8", "tap btn_remove_player", "menu PLAYERS");
		}

		[Fact]
		public void SaveToPhoneSaveEditAndDelete()
		{
			Builder433();
			Run("tap backgroundImage#7", "tap \"Jack Whitfield\"", "tap saveButton", "type nameEditText Phone Squad", "tap img_item#1");
			Assert.EndsWith("-- options: Delete", Run("tap saveButton").TrimEnd());
			var squad = Run("menu MY SQUADS", "tap \"Device\"", "tap \"Phone Squad\"");
			Assert.Contains("#ratingProgressBar progress=13/100", squad);
			// Moved to the bench and saved: floor(round(78 + 35) / 12) = 9 when opened again.
			Run("drag backgroundImage#7 benchButton", "tap saveButton", "tap saveButton");
			Assert.Contains("#ratingProgressBar progress=9/100", Run("menu MY SQUADS", "tap \"Device\"", "tap \"Phone Squad\""));
			Assert.Contains("-- navigation: PLAYERS | SQUADS | SQUAD BUILDER | TAX CALCULATOR", Run("option Delete"));
			Run("menu SQUAD BUILDER", "tap backgroundImage#7", "tap btn_remove_player", "menu PLAYERS");
		}

		[Fact]
		public void MySquadsListsServerSquadsAndOpensOneForEditing()
		{
			Run("menu LOGIN", "type username_field kevin_ut", "type password_field pitch2017", "tap login_button");
			Assert.Contains("#squad_name_text_view \"Albion All-Stars\"", Run("menu MY SQUADS"));
			var squad = Run("tap \"Albion All-Stars\"");
			Assert.Contains("#formationButton \"442\"", squad);
			Assert.Contains("#chemistryProgressBar progress=100/100", squad);
			Assert.Contains("#saveButton \"SAVE\" (disabled)", squad);
			Assert.EndsWith("-- options: Delete", squad.TrimEnd());
			Run("menu LOGOUT", "menu PLAYERS");
		}
	}
}
