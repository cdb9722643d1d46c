/*
 * Launch screen that sets up crash reporting and the SQLite database layer, shows a background and
 * a logo, and then follows a SplashViewModel as it loads. Progress, visibility and status changes
 * update the progress bar and status text, and the FinishedLoading event starts MainActivity.
 * Handlers are attached in OnResume just before Initialize is called and detached in OnPause, so
 * view model events are ignored while the screen is paused.
 */
using System;
using CrashlyticsKit;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.GameDatabase.Common;
using FabricSdk;

using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;

using Dratavo.Media.Alvenix.Common;
using Dratavo.Media.Alvenix.ViewModels;

namespace Dratavo.Media.Alvenix.Android.Views
{
    /// <summary>
    /// NoHistory keeps this activity out of the back stack once MainActivity starts, so going back
    /// does not return to the splash.
    /// </summary>
    [Activity(MainLauncher = true, Icon = "@drawable/icon", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class SplashActivity : AppCompatActivity
    {
        private SplashViewModel _viewModel;
        private ProgressBar _progressBar;
        private TextView _statusTextView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Crash reporting and the database helper are set up before base.OnCreate and before
            // the view model is created.
            Initializer.Initialize(Crashlytics.Instance);
            FabricSdk.Initializer.Initialize(Fabric.Instance, Application.Context);
            
            DatabaseUtils.Initialize(new SQLiteUtils());

            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.view_splash);

            _viewModel = new SplashViewModel();

            _progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar);
            _statusTextView = FindViewById<TextView>(Resource.Id.statusTextView);

            var backgroundImageView = FindViewById<ImageView>(Resource.Id.backgroundImageView);
            backgroundImageView.CenterCropFit(Resource.Drawable.splash_bg);

            var logoImageView = FindViewById<ImageView>(Resource.Id.logoImageView);
            logoImageView.CenterInsideFit(Resource.Drawable.main_logo);
        }

        protected override void OnResume()
        {
            base.OnResume();

            _viewModel.PropertyChanged += OnPropertyChanged;
            _viewModel.FinishedLoading += OnFinishedLoading;
            // Initialize runs on every resume, not only the first one.
            _viewModel.Initialize();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _viewModel.PropertyChanged -= OnPropertyChanged;
            _viewModel.FinishedLoading -= OnFinishedLoading;
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Views are changed only through RunOnUiThread, whichever thread raised the event.
            RunOnUiThread(() =>
            {
                if (e.PropertyName == nameof(_viewModel.Progress))
                {
                    // Progress is scaled by 1000, so a value of 0.25 sets the bar to 250, and the
                    // int cast drops any remaining fraction.
                    _progressBar.Progress = (int)(_viewModel.Progress * 1000);
                }
                else if (e.PropertyName == nameof(_viewModel.IsProgressVisible))
                {
                    // Invisible rather than Gone keeps the layout space of both views while they
                    // are hidden.
                    _progressBar.Visibility = _viewModel.IsProgressVisible ? ViewStates.Visible : ViewStates.Invisible;
                    _statusTextView.Visibility = _viewModel.IsProgressVisible ? ViewStates.Visible : ViewStates.Invisible;
                }
                else if (e.PropertyName == nameof(_viewModel.Status))
                {
                    _statusTextView.Text = _viewModel.Status;
                }
            });
        }

        private void OnFinishedLoading(object sender, EventArgs e)
        {
            RunOnUiThread(() =>
            {
                StartActivity(new Intent(this, typeof(MainActivity)));
            });
        }
    }
}
