/*
 * Presents one player. LoadPlayer fetches the listing and the prior votes on background tasks,
 * then on the main thread passes the same Player to the card, detail and comments view models that
 * the constructor creates. Derived properties such as the names, image urls, header colour and
 * other versions read the current model and give null or empty values while none is loaded.
 * OtherVersionItem turns each alternate version into a rating string and two gradient colours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratavo.Media.Common;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Commands;
using Dratavo.Media.Alvenix.Models;
using Newtonsoft.Json;

namespace Dratavo.Media.Alvenix.ViewModels
{
	public class PlayerViewModel : BaseViewModel
	{
		public class OtherVersionItem
		{
			public OtherVersionItem (Player model)
			{
				PlayerId = model.Id;
				Rating = model.rating.ToString();

				// Index 0 is used as the start colour and index 1 as the end colour; when the
				// array is null, the quality's light and dark shades are used instead.
				SharedColor[] gradientColors = model.RevisionGradientColors;

				if (gradientColors == null)
				{
					GradientStartColor = AlvenixColors.GetQualityLightColor(model.Quality);
					GradientEndColor = AlvenixColors.GetQualityDarkColor(model.Quality);
				}
				else
				{
					GradientStartColor = gradientColors[0];
					GradientEndColor = gradientColors[1];

				}
			}

			public int PlayerId { get; private set; }

			public string Rating { get; private set; }

			public SharedColor GradientStartColor { get; private set; }

			public SharedColor GradientEndColor { get; private set; }
		}

		private Player _playerModel;
		private PriorPlayerVote _voteHistory;

		public PlayerViewModel()
		{
			// Initialize LargePlayerCardViewModel
			LargePlayerCardViewModel = new LargePlayerCardViewModel();

			// Initialize Details
			PlayerDetailViewModel = new PlayerDetailViewModel();

			// Initialize Comments
			PlayerCommentsViewModel = new CommentsViewModel();
		}

		public LargePlayerCardViewModel LargePlayerCardViewModel { get; private set; }

		public PlayerDetailViewModel PlayerDetailViewModel { get; private set; }

		public CommentsViewModel PlayerCommentsViewModel { get; private set; }

		public Player PlayerModel
		{
			get { return _playerModel; }
			set { SetProperty(ref _playerModel, value); }
		}

		public PriorPlayerVote VoteHistory
		{
			get { return _voteHistory; }
			set { SetProperty(ref _voteHistory, value); }
		}

		public string AvatarUrl
		{
			get { return PlayerModel?.PortraitUrl; }
		}

		public string SlashUrl
		{
			get { return PlayerModel?.SlashImageUrl; }
		}

		public string Revision
		{
			get { return _playerModel?.RevisionType; }
		}

		public SharedColor? HeaderGradientColor
		{
			get { return _playerModel?.BannerGradientColor; }
		}

		public List<OtherVersionItem> OtherVersionItems
		{
			get
			{
				// The null-conditional covers only a missing model. Sorting by rating descending
				// puts the highest-rated version first, so ratings 88, 91 and 85 become 91, 88 and
				// 85.
				return _playerModel?.OtherVersions
					.OrderByDescending(p => p.rating)
					.Select(p => new OtherVersionItem(p))
					.ToList();
			}
		}

		public string FirstName
		{
			get
			{
				var firstName = string.Empty;
				if (_playerModel != null)
				{
					// FirstName is the text before the first space, so "Ana Maria Silva" gives
					// "Ana"; a name without a space leaves FirstName empty.
					var firstSpaceIndex = _playerModel.full_name.IndexOf(' ');
					if (firstSpaceIndex > -1)
					{
						firstName = _playerModel.full_name.Substring(0, firstSpaceIndex);
					}
				}

				return firstName;
			}
		}

		public string LastName
		{
			get
			{
				var lastName = string.Empty;
				if (_playerModel != null)
				{
					var firstSpaceIndex = _playerModel.full_name.IndexOf(' ');
					if (firstSpaceIndex > -1)
					{
						// Takes every character after the first space, so "Ana Maria Silva" gives
						// "Maria Silva"; a name without a space is returned whole.
						lastName = _playerModel.full_name.Substring(firstSpaceIndex + 1, _playerModel.full_name.Length - firstSpaceIndex - 1);
					}
					else
					{
						lastName = _playerModel.full_name;
					}
				}

				return lastName;
			}
		}

		public void LoadPlayer(int playerId)
		{
			// The vote history and the listing load on separate tasks, so VoteHistory is set off
			// the main thread and may arrive before or after PlayerModel.
			System.Threading.Tasks.Task.Run(() =>
				VoteHistory = Authentication.LoadPriorVotes(playerId));

			System.Threading.Tasks.Task.Run(() =>
			{
				var player = ListingLoader.FetchListing(playerId);
				// A null fetch result leaves the current model and child view models unchanged.
				if (player != null)
				{
					// All four updates run inside one action handed to InvokeOnMainThread, so the
					// children receive the player in the same callback as PlayerModel.
					MasterViewModel.Instance.InvokeOnMainThread(() =>
					{
						PlayerModel = player;

						// Update the Large Player Card
						LargePlayerCardViewModel.PlayerModel = player;

						// Update Details
						PlayerDetailViewModel.PlayerModel = player;

						// Update Comments
						PlayerCommentsViewModel.SetContent(Player.CONTENT_TYPE, player.Id);
					});
				}
			});
		}
	}
}
