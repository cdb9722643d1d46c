using System;

namespace Dratavo.Media.Common.ViewModels
{
	/// <summary>
	/// The navigation a platform's master screen offers to the shared code.
	/// </summary>
	public interface IMasterView
	{
		void NavigateTo(string viewKey, object parameter, bool animated);

		void NavigateToRoot(string viewKey, object parameter = null);

		void NavigateBack();

		void NavigateToBrowser(string url);

		void NavigateToFirstContent();

		void CloseSideNavigation(bool animated);

		void RefreshSideNavigationItems();

		void InvokeOnMainThread(Action action);
	}

	public class MasterViewModel : BaseViewModel
	{
		public static MasterViewModel Instance { get; } = new MasterViewModel();

		public IMasterView View { get; set; }

		/// <summary>
		/// Runs the action on the view's main thread, or at once while no view is attached.
		/// </summary>
		public void InvokeOnMainThread(Action action)
		{
			if (View != null)
				View.InvokeOnMainThread(action);
			else
				action();
		}
	}
}
