using System.Collections.Generic;
using AnswersKit;
using Android.Support.V4.App;
using Dratavo.Media.Common.Android;

namespace Dratavo.Media.GameDatabase.Android
{
	/// <summary>
	/// A screen of the game database app: logs its AnalyticsScreenName when it resumes and tells the
	/// master activity whether the app bar is to be disabled while it shows.
	/// </summary>
	public abstract class GameDatabaseFragment : Fragment
	{
		public abstract string AnalyticsScreenName { get; }

		public bool ShouldDisableAppBar { get; set; } = true;

		public override void OnResume()
		{
			base.OnResume();

			if (!string.IsNullOrEmpty(AnalyticsScreenName))
			{
				Answers.Instance.LogCustom("Screen View", new Dictionary<string, object> { { "Screen", AnalyticsScreenName } });
			}

			(Activity as BaseMasterActivity)?.SetAppBarDisabled(ShouldDisableAppBar);
		}
	}

	/// <summary>A page that names its tab.</summary>
	public interface ITitledFragment
	{
		string Title { get; }

		int TitleColorResId { get; }
	}
}
