/*
 * Hosts the app's main screen. On creation it builds a MainViewModel and opens the players list as
 * the root view. GetFragment turns a string view key and an optional parameter into the matching
 * fragment. Most keys unpack that parameter, while the squad builder edit key reads the view model
 * instead. Back presses re-expand the app bar after the base handling.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.Design.Widget;
using Android.Views;

using Dratavo.Media.Common;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.Alvenix.Android.Views;
using Dratavo.Media.Common.Android;
using Dratavo.Media.Common.Models;
using Dratavo.Media.GameDatabase.Android.Filters;

namespace Dratavo.Media.Alvenix.Android
{
	[Activity(Label = "Alvenix", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan, ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation))]
	public class MainActivity : BaseMasterActivity, NavigationView.IOnNavigationItemSelectedListener
	{
		public override int LogoImageResourceId => Resource.Drawable.main_logo;

		private IMenuItem _loginMenuItem;
		private IMenuItem _logoutMenuItem;
		/// <summary>
		/// Created in OnCreate and read only by the squad builder edit case of GetFragment, so that
		/// key cannot be served before OnCreate has run.
		/// </summary>
		private MainViewModel _vm;
		
		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			_vm = new MainViewModel();

			// The null parameter is fine here because the players view case ignores it.
			NavigateToRoot("PLAYERS_VIEW", null);
		}

		protected override void OnResume()
		{
			base.OnResume();
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();

			// Runs after the base back handling, so the app bar ends up expanded once the back
			// step is done.
			SetAppBarExpanded(true);
		}

		public void InvalidateNavigationMenu()
		{
			_loginMenuItem.SetVisible(false);
			_logoutMenuItem.SetVisible(false);
		}

		#region menu
		public override void PopulateMenuItems(List<NavigationMenuItem> items)
		{
			items.AddRange(AlvenixMenuItems.Items);
		}
		#endregion

		public override Fragment GetFragment(string viewKey, object parameter)
		{
			// Stays null for any key not listed below, so an unknown view key yields null.
			Fragment fragment = null;
			
			switch (viewKey)
			{
				case "PLAYERS_VIEW":
					fragment = PlayersListFragment.NewInstance(null, false);
					break;

				case "TOP_SQUADS_VIEW":
					fragment = SquadsPagerFragment.NewInstance();
					break;

				case "MY_SQUADS_VIEW":
					// Every key that casts with (int) needs a boxed int parameter, and a null or
					// other type throws at the cast.
					fragment = UserSquadsPagerFragment.NewInstance((int)parameter);
					break;

				case "USER_SQUADS_VIEW":
					fragment = SquadsListFragment.NewInstance((int)parameter);
					break;

				case "SQUAD_BUILDER_EDIT_VIEW":
					// Ignores parameter and takes the id from the view model's current squad
					// builder, unlike the SquadBuilderView key, which takes it from parameter.
					fragment = SquadBuilderFragment.NewInstance(_vm.SquadBuilderViewModel.Id);
					break;

				case "TAX_CALC_VIEW":
					fragment = new TaxCalculatorFragment();
					break;

				case "LOGIN_VIEW":
					// The parameter must be a boxed bool here.
					fragment = LoginFragment.NewInstance((bool)parameter);
					break;

				case "PLAYER_DETAILS_VIEW":
					fragment = PlayerPagerFragment.NewInstance((int)parameter, PlayerPagerFragment.PlayerPages.Details);
					break;

				case "FORMATION_SELECTION_VIEW":
					fragment = FormationSelectionModalFragment.NewInstance((int)parameter);
					break;

				case "SAVE_SQUAD_VIEW":
					// Uses as instead of a cast, so a parameter that is not a
					// SquadBuilderViewModel becomes null instead of throwing.
					fragment = SaveSquadModalFragment.NewInstance(parameter as SquadBuilderViewModel);
					break;

				case "PlayersListFragmentModal":
					fragment = PlayersListFragment.NewInstance((int)parameter, true);
					break;

				case "EditPlayerViewModel":
					fragment = EditPlayerModalFragment.NewInstance((int)parameter);
					break;
				case "FiltersViewModelKey":
					fragment = FilterFragment.NewInstance((int)parameter);
					break;
				case "SquadBuilderView":
					fragment = SquadBuilderFragment.NewInstance((int)parameter);
					break;
				case "CommentsView":
					fragment = CommentsListFragment.NewInstance((int)parameter);
					break;
			}

			return fragment;
		}
	}
}
