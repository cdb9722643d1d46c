using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common.Android.Extensions;
using Dratavo.Media.Common.Models;
using Dratavo.Media.Common.ViewModels;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Dratavo.Media.Common.Android
{
	/// <summary>
	/// The MasterViewModel's view: a side navigation drawer with the app's menu items, an app bar
	/// with a toolbar, and a content frame whose fragments form the navigation stack.
	/// </summary>
	public abstract class BaseMasterActivity : AppCompatActivity, IMasterView, NavigationView.IOnNavigationItemSelectedListener
	{
		private readonly List<NavigationMenuItem> _menuItems = new List<NavigationMenuItem>();

		private DrawerLayout _drawerLayout;
		private NavigationView _navigationView;
		private AppBarLayout _appBarLayout;
		private Toolbar _toolbar;
		private View _titleView;

		public abstract int LogoImageResourceId { get; }

		/// <summary>True while the shown fragment asks for the app bar to stay expanded.</summary>
		public bool IsAppBarDisabled { get; private set; }

		public abstract void PopulateMenuItems(List<NavigationMenuItem> items);

		/// <summary>The fragment that shows a view key with its parameter, or null for an unknown key.</summary>
		public abstract Fragment GetFragment(string viewKey, object parameter);

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			SetContentView(Resource.Layout.activity_master);

			_drawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
			_navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);
			_appBarLayout = FindViewById<AppBarLayout>(Resource.Id.app_bar);
			_toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(_toolbar);

			var header = _navigationView.InflateHeaderView(Resource.Layout.nav_header);
			header.FindViewById<ImageView>(Resource.Id.nav_header_logo).CenterInsideFit(LogoImageResourceId);

			PopulateMenuItems(_menuItems);
			for (var i = 0; i < _menuItems.Count; i++)
			{
				_navigationView.Menu.Add(0, i, i, _menuItems[i].Title);
			}
			_navigationView.SetNavigationItemSelectedListener(this);
			RefreshSideNavigationItems();

			MasterViewModel.Instance.View = this;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			if (MasterViewModel.Instance.View == this)
			{
				MasterViewModel.Instance.View = null;
			}
		}

		public override void OnBackPressed()
		{
			if (_drawerLayout.IsDrawerOpen(global::Android.Support.V4.View.GravityCompat.Start))
			{
				_drawerLayout.CloseDrawers();
				return;
			}

			base.OnBackPressed();
		}

		public bool OnNavigationItemSelected(IMenuItem menuItem)
		{
			var command = _menuItems[menuItem.ItemId].Command;
			if (command.CanExecute(null))
			{
				command.Execute(null);
			}

			CloseSideNavigation(true);
			return true;
		}

		public void RefreshSideNavigationItems()
		{
			for (var i = 0; i < _menuItems.Count; i++)
			{
				var canExecute = _menuItems[i].Command.CanExecute(null);
				_navigationView.Menu.GetItem(i).SetVisible(canExecute).SetEnabled(canExecute);
			}
		}

		public void NavigateTo(string viewKey, object parameter, bool animated)
		{
			var fragment = GetFragment(viewKey, parameter);
			if (fragment == null)
			{
				Logger.Warn("No view for the key " + viewKey);
				return;
			}

			SupportFragmentManager.BeginTransaction()
				.Replace(Resource.Id.content_frame, fragment)
				.AddToBackStack(viewKey)
				.Commit();
		}

		/// <summary>Clears the back stack, then shows the view as the only one.</summary>
		public void NavigateToRoot(string viewKey, object parameter = null)
		{
			var fragment = GetFragment(viewKey, parameter);
			if (fragment == null)
			{
				Logger.Warn("No view for the key " + viewKey);
				return;
			}

			SupportFragmentManager.PopBackStack(null, FragmentManager.PopBackStackInclusive);
			SupportFragmentManager.BeginTransaction()
				.Replace(Resource.Id.content_frame, fragment)
				.Commit();
			CloseSideNavigation(true);
		}

		public void NavigateBack()
		{
			SupportFragmentManager.PopBackStack();
		}

		/// <summary>Runs the first side navigation item that can run.</summary>
		public void NavigateToFirstContent()
		{
			foreach (var item in _menuItems)
			{
				if (item.Command.CanExecute(null))
				{
					item.Command.Execute(null);
					return;
				}
			}
		}

		public void NavigateToBrowser(string url)
		{
			StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(url)));
		}

		public void CloseSideNavigation(bool animated)
		{
			_drawerLayout.CloseDrawers();
		}

		public void SetAppBarExpanded(bool expanded)
		{
			_appBarLayout.SetExpanded(expanded, true);
		}

		/// <summary>A disabled app bar stays expanded while the fragment that asked for it is shown.</summary>
		public void SetAppBarDisabled(bool disabled)
		{
			IsAppBarDisabled = disabled;
			if (disabled)
			{
				SetAppBarExpanded(true);
			}
		}

		/// <summary>Shows the view as the toolbar's title, in place of the last one; null removes it.</summary>
		public void SetToolbarTitleView(View titleView)
		{
			if (_titleView != null)
			{
				_toolbar.RemoveView(_titleView);
			}

			_titleView = titleView;
			if (titleView != null)
			{
				titleView.Parent?.RemoveView(titleView);
				_toolbar.AddView(titleView);
			}
		}

		public void InvokeOnMainThread(Action action)
		{
			RunOnUiThread(action);
		}
	}
}
