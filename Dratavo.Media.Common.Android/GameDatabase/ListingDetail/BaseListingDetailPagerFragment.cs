using System.Collections.Generic;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Dratavo.Media.Common.Android;

namespace Dratavo.Media.GameDatabase.Android.ListingDetail
{
	/// <summary>
	/// A header over tabbed pages: the header from GetHeaderView, the title view from GetTitleView in
	/// the toolbar, a tab per page from GetFragmentPages (named by ITitledFragment.Title), starting on
	/// the page in the arguments' "StartPage".
	/// </summary>
	public abstract class BaseListingDetailPagerFragment : GameDatabaseFragment
	{
		private const string START_PAGE_KEY = "StartPage";

		private List<Fragment> _pages;
		private TextView _titleView;

		protected abstract List<Fragment> GetFragmentPages();

		protected abstract View GetHeaderView(LayoutInflater inflater, ViewGroup container);

		protected abstract TextView GetTitleView();

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(Resource.Layout.fragment_listing_detail_pager, container, false);

			var headerContainer = view.FindViewById<FrameLayout>(Resource.Id.header_container);
			var header = GetHeaderView(inflater, headerContainer);
			if (header != null)
			{
				headerContainer.AddView(header);
			}

			_titleView = GetTitleView();

			// The pages are made once, so the child fragments kept while this view is gone are
			// shown again when it comes back.
			if (_pages == null)
			{
				_pages = GetFragmentPages();
			}

			var viewPager = view.FindViewById<ViewPager>(Resource.Id.view_pager);
			viewPager.Adapter = new PagesAdapter(ChildFragmentManager, _pages);
			view.FindViewById<TabLayout>(Resource.Id.tab_layout).SetupWithViewPager(viewPager);
			viewPager.CurrentItem = Arguments?.GetInt(START_PAGE_KEY, 0) ?? 0;

			return view;
		}

		public override void OnResume()
		{
			base.OnResume();

			(Activity as BaseMasterActivity)?.SetToolbarTitleView(_titleView);
		}

		public override void OnPause()
		{
			base.OnPause();

			(Activity as BaseMasterActivity)?.SetToolbarTitleView(null);
		}

		private class PagesAdapter : FragmentStatePagerAdapter
		{
			private readonly List<Fragment> _pages;

			public PagesAdapter(FragmentManager fragmentManager, List<Fragment> pages) : base(fragmentManager)
			{
				_pages = pages;
			}

			public override int Count => _pages.Count;

			public override Fragment GetItem(int position)
			{
				return _pages[position];
			}

			public override string GetPageTitle(int position)
			{
				return (_pages[position] as ITitledFragment)?.Title;
			}
		}
	}
}
