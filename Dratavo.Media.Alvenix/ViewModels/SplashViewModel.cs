/*
 * Drives the splash screen. Initialize restores the saved session from settings, loads the asset
 * configuration, subscribes to DatabaseHelper's status, progress and completion events, and then
 * starts database initialization. When loading completes, the user's squads are refreshed if
 * someone is logged in, and FinishedLoading is raised.
 */
using System;
using Dratavo.Media.Common.ViewModels;
using Dratavo.Media.Alvenix.Helpers;
using Plugin.Settings;

namespace Dratavo.Media.Alvenix.ViewModels
{
	public class SplashViewModel : BaseViewModel
	{
		private float _progress;
		private string _status;

		public event EventHandler FinishedLoading;

		public SplashViewModel()
		{
		}

		public float Progress
		{
			get { return _progress; }
			set
			{
				SetProperty(ref _progress, value);
				OnPropertyChanged("IsProgressVisible");
			}
		}

		public bool IsProgressVisible
		{
			// True only strictly between 0 and 1, so both the starting 0 and a finished 1 hide the
			// bar.
			get { return Progress < 1f && Progress > 0f; }
		}

		public string Status
		{
			get { return _status; }
			set { SetProperty(ref _status, value); }
		}

		public void Initialize()
		{
			// Restore user session
			// If the id retrieved here is junk, we catch the exception and recover here
			try
			{
				Authentication.UserId = CrossSettings.Current.GetValueOrDefault("USERNAME", 0);
				Authentication.SessionId = CrossSettings.Current.GetValueOrDefault("SESSION_ID", null as string);
			}
			catch (Exception)
			{
				// If reading either setting throws, both keys are removed so the next launch reads
				// the defaults.
				CrossSettings.Current.Remove("USERNAME");
				CrossSettings.Current.Remove("SESSION_ID");
			}

			// Load asset configurations
			AlvenixAssetsHelper.InitializeAssetConfig();

			// Launch the database
			DatabaseHelper.StatusUpdated += (status) => Status = status;
			DatabaseHelper.ProgressUpdated += (progress) => Progress = progress;
			DatabaseHelper.DatabaseUpdateCompleted += DoneLoading;
			DatabaseHelper.InitializeDatabase();
		}

		private void DoneLoading()
		{
			if (Authentication.IsLoggedIn)
				SquadManager.UpdateUserSquads();
			// Copying the event to a local before the null check keeps an unsubscribe from racing
			// with the invoke.
			var callback = FinishedLoading;
			callback?.Invoke(this, EventArgs.Empty);
		}
	}
}
