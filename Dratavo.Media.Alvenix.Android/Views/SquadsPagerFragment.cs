/*
 * Builds a pager with three squad-list tabs: Hot, Weekly and All Time. Each tab is a
 * SquadsListFragment created with a title, a sort key and an empty dictionary. The pager has no
 * header, and its toolbar title is a custom inflated view.
 */
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.OS;
using Dratavo.Media.Alvenix.ViewModels;
using Dratavo.Media.GameDatabase.Android.ListingDetail;
using Android.Support.V4.View;

namespace Dratavo.Media.Alvenix.Android.Views
{
	public class SquadsPagerFragment : BaseListingDetailPagerFragment
	{
		/// <summary>
		/// The values 0, 1 and 2 line up with the order of the pages in GetFragmentPages.
		/// </summary>
		public enum SquadsListPages
		{
			Hot,
			Weekly,
			AllTime
		}

		public SquadsPagerFragment() : base()
		{
		}

		public static SquadsPagerFragment NewInstance()
		{
			return new SquadsPagerFragment();
		}

		public override string AnalyticsScreenName => null;

		/// <summary>
		/// Page order matters: each tab's position matches its index in this list.
		/// </summary>
		protected override List<Fragment> GetFragmentPages()
		{
			var fragments = new List<Fragment>();
			fragments.Add(SquadsListFragment.NewInstance("Hot", "hot", new Dictionary<string, string>()));
			fragments.Add(SquadsListFragment.NewInstance("Weekly", "top_week", new Dictionary<string, string>()));
			fragments.Add(SquadsListFragment.NewInstance("All Time", "top", new Dictionary<string, string>()));
			return fragments;
		}

		protected override View GetHeaderView(LayoutInflater inflater, ViewGroup container)
		{
			return null;
		}

		protected override TextView GetTitleView()
		{
			// Inflated with a null root, so the title view has no parent layout parameters until
			// it is added somewhere.
			return (TextView)LayoutInflater.From(Activity).Inflate(Resource.Layout.toolbar_title_squads, null, false);
		}
	}
}
