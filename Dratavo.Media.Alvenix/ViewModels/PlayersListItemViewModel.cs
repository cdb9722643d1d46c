/*
 * Wraps one database listing row for a player list entry. SetListing must run before any property
 * is read, because the name, position, club and league getters index the stored listing's Titles
 * and Columns directly. SetListing parses the rating from column 0, builds the avatar, club and
 * nation image urls from the Images array, and chooses the rating gradient colours.
 */
using System;
using Dratavo.Media.Common;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;
using Dratavo.Media.GameDatabase.Common.Listings;

namespace Dratavo.Media.Alvenix.ViewModels
{
	public class PlayersListItemViewModel : BaseViewModel
	{
		private IListing _playerListing;

		public int Rating
		{
			get; private set;
		}

		public int Id
		{
			get { return _playerListing.ID; }
		}

		public string Name
		{
			get { return _playerListing.Titles[0]; }
		}

		public string Position
		{
			get { return _playerListing.Columns[1]; }
		}

		public string Club
		{
			get { return _playerListing.Columns[2]; }
		}

		public string League
		{
			get { return _playerListing.Columns[3]; }
		}

		public string AvatarUrl
		{
			get; private set;
		}

		public string ClubUrl
		{
			get; private set;
		}

		public string NationUrl
		{
			get; private set;
		}

		public SharedColor RatingGradientStart
		{
			get; private set;
		}

		public SharedColor RatingGradientEnd
		{
			get; private set;
		}

		public void SetListing(IListing listing)
		{
			_playerListing = listing;

			// If column 0 is not numeric, Convert.ToInt32 throws after the listing is stored, and
			// the url and colour properties are left unset.
			Rating = Convert.ToInt32(listing.Columns[0]);

			AvatarUrl = GetAvatarUrl();
			ClubUrl = string.Format("http://images.example/static/img/17/clubs/{0}.png", listing.Images[1]);
			NationUrl = string.Format("http://images.example/static/img/17/nations/{0}.png", listing.Images[2]);

			SetRatingGradientColors();
		}

		private string GetAvatarUrl()
		{
			// The comparison is case-sensitive: only "True" or "true" selects the alternate image
			// from Images[5], and any other value, "TRUE" included, uses Images[0].
			switch (_playerListing.Images[4])
			{
				case "True":
				case "true":
					return string.Format("http://images.example/static/img/17/players_alt/p{0}.png", _playerListing.Images[5]);
			}

			return string.Format("http://images.example/static/img/17/players/{0}.png", _playerListing.Images[0]);
		}

		private void SetRatingGradientColors()
		{
			// Column 0 is parsed again instead of reusing Rating. Images[6] is lowercased before
			// the revision lookup, and a null result falls back to the quality's shades.
			var rating = Convert.ToInt32(_playerListing.Columns[0]);
			var quality = QualityMethods.GetQuality(rating);
			var revision = _playerListing.Images[6].ToLower();
			var gradientColors = Player.GetRevisionGradientColors(revision, quality);
			if (gradientColors == null)
			{
				RatingGradientStart = AlvenixColors.GetQualityLightColor(quality);
				RatingGradientEnd = AlvenixColors.GetQualityDarkColor(quality);
			}
			else
			{
				RatingGradientStart = gradientColors[0];
				RatingGradientEnd = gradientColors[1];
			}
		}
	}
}
