using System;
using System.Collections.Generic;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Models;

namespace Dratavo.Media.Alvenix.ViewModels
{
	/// <summary>
	/// The save dialog of one squad: name, section and cover are written to the squad as they are
	/// given.
	/// </summary>
	public class SaveSquadModalViewModel : BaseViewModel
	{
		private readonly Squad _squad;

		public SaveSquadModalViewModel(Squad squad)
		{
			_squad = squad;
		}

		public event EventHandler UpdateSaveButton;

		public List<string> SectionOptions
		{
			get { return Squad.SquadSections; }
		}

		public List<FieldPlayer> SquadPlayers
		{
			get { return _squad.Players; }
		}

		public string SquadName
		{
			get { return _squad.Name; }
		}

		public bool IsSectionButtonEnabled
		{
			// Sections only matter for squads published on the server.
			get { return Authentication.IsLoggedIn; }
		}

		public int SelectedIndexForSection
		{
			get { return Math.Max(0, SectionOptions.IndexOf(_squad.Section)); }
		}

		public bool IsSaveButtonEnabled
		{
			get { return _squad.CanSave; }
		}

		public bool IsLocalSaveButtonVisible
		{
			// With nobody logged in the squad can only be saved on the phone.
			get { return Authentication.IsLoggedIn; }
		}

		public void UpdateName(string name)
		{
			_squad.Name = name;
			UpdateSaveButton?.Invoke(this, EventArgs.Empty);
		}

		public void UpdateSection(string section)
		{
			_squad.Section = section;
			UpdateSaveButton?.Invoke(this, EventArgs.Empty);
		}

		public void UpdateCoverUrl(string url)
		{
			_squad.CoverImageUrl = url;
			UpdateSaveButton?.Invoke(this, EventArgs.Empty);
		}

		public void SaveButtonClicked(bool saveLocally)
		{
			if (saveLocally || !Authentication.IsLoggedIn)
			{
				SquadManager.SaveLocalSquad(_squad);
			}
			else
			{
				// MY SQUADS shows once the server has the squad.
				_squad.Save().ContinueWith(t =>
				{
					SquadManager.UpdateUserSquads();
					MasterViewModel.Instance.InvokeOnMainThread(() => MasterViewModel.Instance.View.RefreshSideNavigationItems());
				});
			}

			MasterViewModel.Instance.View.NavigateBack();
			MasterViewModel.Instance.View.RefreshSideNavigationItems();
		}
	}
}
