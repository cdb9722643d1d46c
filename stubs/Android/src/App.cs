// Stand-in for Android.App: activities get their lifecycle calls in Android's order from the
// stand-in host (Device), which starts activities from intents, keeps the activity stack and
// records browser intents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	public class Application : Context
	{
		public static Context Context { get; } = new Application();
	}

	public class Activity : Context
	{
		internal const int Destroyed = 0, Created = 1, Started = 2, Resumed = 3;

		private readonly Menu _optionsMenu = new Menu();
		private bool _wasStopped;
		private bool _shown;

		public Activity()
		{
			ContentView = new FrameLayout(this) { IdName = "content" };
		}

		/// <summary>Stand-in: the root of the activity's screen (its window's content frame).</summary>
		public FrameLayout ContentView { get; }

		public Intent Intent { get; internal set; }

		internal int State { get; private set; }

		public bool IsFinishing { get; internal set; }

		public bool IsDestroyed { get; private set; }

		/// <summary>Stand-in: the options menu as last built by OnCreateOptionsMenu.</summary>
		public IMenu OptionsMenu => _optionsMenu;

		public MenuInflater MenuInflater { get; } = new MenuInflater();

		protected virtual void OnCreate(Bundle savedInstanceState) { }
		protected virtual void OnRestart() { }
		protected virtual void OnStart() { }
		protected virtual void OnResume() { }
		protected virtual void OnPause() { }
		protected virtual void OnStop() { }
		protected virtual void OnDestroy() { }

		public virtual void OnBackPressed() => Finish();

		public virtual void SetContentView(int layoutResID)
		{
			ContentView.RemoveAllViews();
			LayoutInflater.From(this).Inflate(layoutResID, ContentView, true);
		}

		public View FindViewById(int id) => ContentView.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public void RunOnUiThread(Action action)
		{
			if (Looper.MainLooper.IsCurrentThread)
				action();
			else
				Looper.MainLooper.Post(action);
		}

		public override void StartActivity(Intent intent) => Device.Start(this, intent);

		public virtual void Finish()
		{
			IsFinishing = true;
			Looper.MainLooper.Post(() => Device.Finish(this));
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		/// <summary>Rebuilds the options menu after the current UI work.</summary>
		public void InvalidateOptionsMenu()
		{
			Looper.MainLooper.PostOnce((this, "menu"), () =>
			{
				if (IsDestroyed)
					return;
				_optionsMenu.Clear();
				OnCreateOptionsMenu(_optionsMenu);
				CreateFragmentMenus(_optionsMenu);
			});
		}

		/// <summary>Stand-in: choosing an options-menu item (the activity first, then its fragments).</summary>
		public bool PerformOptionsItemSelected(IMenuItem item) => OnOptionsItemSelected(item) || FragmentOptionsItemSelected(item);

		internal virtual void CreateFragmentMenus(IMenu menu) { }

		internal virtual bool FragmentOptionsItemSelected(IMenuItem item) => false;

		internal virtual void DispatchState(int state) { }

		internal void MoveTo(int target)
		{
			while (State < target)
			{
				State++;
				if (State == Created)
					OnCreate(null);
				else if (State == Started)
				{
					if (_wasStopped)
						OnRestart();
					OnStart();
				}
				else
				{
					OnResume();
					if (!_shown)
					{
						_shown = true;
						ContentView.IsWindowRoot = true;
						ViewTreeObserver.RequestLayout();
						InvalidateOptionsMenu();
					}
				}
				DispatchState(State);
			}
			while (State > target)
			{
				if (State == Resumed)
					OnPause();
				else if (State == Started)
				{
					_wasStopped = true;
					OnStop();
				}
				else
				{
					OnDestroy();
					IsDestroyed = true;
					ContentView.IsWindowRoot = false;
				}
				State--;
				DispatchState(State);
			}
		}
	}

	/// <summary>
	/// Stand-in for the phone's activity manager: the activity stack, StartActivity and Finish, the
	/// back button, and intents to view an address (recorded, not opened). Call it on the UI thread.
	/// </summary>
	public static class Device
	{
		private static readonly List<Activity> Stack = new List<Activity>();

		public static IReadOnlyList<Activity> Activities => Stack;

		/// <summary>The activity in front, or null once the app has closed.</summary>
		public static Activity Current => Stack.LastOrDefault();

		public static List<string> BrowserUrls { get; } = new List<string>();

		public static event Action<string> BrowserOpened;

		public static void Launch(Type activityType) => Start(null, new Intent(Application.Context, activityType));

		/// <summary>Starts the assembly's [Activity(MainLauncher = true)] class, as the launcher does.</summary>
		public static void LaunchMainLauncher(Assembly assembly)
		{
			Launch(assembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
		}

		public static void Back() => Current?.OnBackPressed();

		internal static void Start(Activity from, Intent intent)
		{
			if (intent.Action == Intent.ActionView)
			{
				var url = intent.Data?.ToString();
				BrowserUrls.Add(url);
				Console.Error.WriteLine("[Browser] " + url);
				BrowserOpened?.Invoke(url);
				return;
			}
			Looper.MainLooper.Post(() =>
			{
				var previous = Current;
				var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
				activity.Intent = intent;
				previous?.MoveTo(Activity.Started);
				Stack.Add(activity);
				activity.MoveTo(Activity.Resumed);
				if (previous != null)
				{
					previous.MoveTo(Activity.Created);
					if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
					{
						previous.IsFinishing = true;
						Finish(previous);
					}
				}
			});
		}

		internal static void Finish(Activity activity)
		{
			if (!Stack.Contains(activity))
				return;
			var wasCurrent = activity == Current;
			activity.MoveTo(Activity.Started);
			Stack.Remove(activity);
			if (wasCurrent)
				Current?.MoveTo(Activity.Resumed);
			activity.MoveTo(Activity.Destroyed);
		}
	}
}
