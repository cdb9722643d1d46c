using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix
{
	public class SquadViewModel : BaseViewModel
	{
		public SquadViewModel(Squad squad)
		{
			Squad = squad;
		}

		public Squad Squad { get; private set; }

		public Formation Formation
		{
			get { return Squad.Formation; }
			set
			{
				// Only the name is stored, and the squad resolves its Formation from that name.
				Squad.FormationName = value.Name;
				OnPropertyChanged("Formation");
			}
		}


		/// <summary>
		/// Retrieves a player and sets for the field or bench/reserve group
		/// </summary>
		/// <param name="isField"></param>
		/// <param name="fieldPosition"></param>
		/// <param name="playerId"></param>
		public void SetPlayer(bool isField, int fieldPosition, int playerId)
		{
			// Pull our player
			var player = ListingLoader.FetchListing(playerId);

			// Get the desired field player and slot associated with our player
			FieldPlayer fieldPlayer = new FieldPlayer();
			FieldSlot fieldSlot;
			if (isField)
			{
				// On the field
				fieldPlayer = Squad.Field[fieldPosition];
				fieldSlot = Squad.Formation.FieldSlots[fieldPosition];
			}
			else
			{
				// The bench and the reserves share the bench slot list, so reserve index 7 maps to
				// slot 0.
				if (fieldPosition < Squad.BENCH_SIZE)
				{
					// On the bench
					fieldPlayer = Squad.Bench[fieldPosition];
					fieldSlot = Formation.Bench.FieldSlots[fieldPosition];
				}
				else
				{
					// In the reserves
					fieldPlayer = Squad.Reserve[fieldPosition - Squad.BENCH_SIZE];
					fieldSlot = Formation.Bench.FieldSlots[fieldPosition - Squad.BENCH_SIZE];
				}
			}

			// Set solidly on the field player
			fieldPlayer.Player = player;

			// Determine position on set
			if (fieldPlayer.Player != null && fieldSlot != null)
			{
				// Substitute and reserve slots keep the player's current position. Other slots
				// pick the best fit for the slot.
				var newPosition = fieldSlot.Position == "SUB" || fieldSlot.Position == "RES" ?
					player.position :
					GetOptimalPosition(fieldSlot, player);

				fieldPlayer.Position = newPosition;
			}

			// Only field changes affect chemistry and rating, so the bench and reserves skip the
			// recalculation.
			if (isField)
			{
				// Recalculate chem and rating
				Squad.CalculateChemistry();
				Squad.CalculateRating();
			}
		}

		/// <summary>
		/// Tries the player's related positions in three passes: an exact match with the slot, then
		/// one related to the slot, then one unrelated to it. When none match, the natural position
		/// is returned.
		/// </summary>
		public string GetOptimalPosition(FieldSlot slot, Player player)
		{
			var idealPosition = slot.Position;
			var relatedPositions = Squad.AllRelatedPositions[player.position];

			// Check for ideal
			foreach (var position in relatedPositions)
			{
				if (position == idealPosition)
				{
					return position;
				}
			}

			// Check for related
			foreach (var position in relatedPositions)
			{
				if (Squad.RelatedPositions[idealPosition].Contains(position))
				{
					return position;
				}
			}

			// Check for out of position
			foreach (var position in relatedPositions)
			{
				if (Squad.UnrelatedPositions[idealPosition].Contains(position))
				{
					return position;
				}
			}

			// No matches, just return natural position
			return player.position;
		}

	}
}
