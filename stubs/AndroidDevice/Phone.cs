// The stand-in phone's host part: launches the app's MainLauncher activity with the phone's
// storage in DEVICE_DATA_DIR, runs one command at a time on the UI thread, waits until the app is
// quiet and prints the screen as an indented tree.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidDevice
{
	/// <summary>
	/// Run reads the first word of a line as the command and handles show, wait, back, menu and
	/// option itself. Any other command has its targets split off and goes to Act on the UI thread
	/// through Looper.MainLooper.Send. There Find matches a target against the visible views,
	/// either by quoted text (an exact match on text or hint first, then one that contains it) or
	/// by id name with an optional #N. After each command, even a failed one, WaitQuiet polls until
	/// the UI looper is idle, no pool work is pending and no more workers are busy than the fewest
	/// seen. It returns once that has held for 700 ms, or after ten seconds. Screen then prints, on
	/// the UI thread, the browser URLs opened since the last screen, the activity name, the view
	/// tree, and the navigation and options items.
	/// </summary>
	public class Phone
	{
		private readonly List<string> _browserUrls = new List<string>();

		/// <summary>
		/// Pool threads that the host (a test runner, say) keeps busy: the fewest seen, since the
		/// count at launch may include the host's own passing work.
		/// </summary>
		private int _hostBusyWorkers = BusyWorkers();

		private Phone()
		{
		}

		private static int BusyWorkers()
		{
			ThreadPool.GetAvailableThreads(out var available, out _);
			ThreadPool.GetMaxThreads(out var max, out _);
			return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
		}

		/// <summary>
		/// Launches the app and returns at once, while the splash may still be at work.
		/// </summary>
		public static Phone Launch(string dataDir)
		{
			System.IO.Directory.CreateDirectory(dataDir);
			Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", System.IO.Path.GetFullPath(dataDir));
			var phone = new Phone();
			Looper.MainLooper.Send(() =>
			{
				Device.BrowserOpened += url => phone._browserUrls.Add(url);
				Device.LaunchMainLauncher(typeof(Dratavo.Media.Alvenix.Android.MainActivity).Assembly);
			});
			return phone;
		}

		/// <summary>
		/// Runs one command line and returns the screen after it.
		/// </summary>
		public string Run(string line)
		{
			var match = Regex.Match(line, "^(\\S+)\\s*(.*)$");
			var command = match.Groups[1].Value;
			var rest = match.Groups[2].Value.Trim();
			try
			{
				switch (command)
				{
					case "show":
						break;
					case "wait":
						Thread.Sleep(int.Parse(rest));
						break;
					case "back":
						Looper.MainLooper.Send(() => Device.Back());
						break;
					case "menu":
						Looper.MainLooper.Send(() => SelectNavigationItem(rest));
						break;
					case "option":
						Looper.MainLooper.Send(() => SelectOption(rest));
						break;
					default:
						var targets = Targets(rest);
						Looper.MainLooper.Send(() => Act(command, targets));
						break;
				}
			}
			catch (Exception ex)
			{
				WaitQuiet();
				return "ERROR: " + (ex.InnerException ?? ex).Message + "\n" + Screen();
			}
			WaitQuiet();
			return Screen();
		}

		private void Act(string command, string[] targets)
		{
			var view = Find(targets[0]);
			switch (command)
			{
				case "tap":
					while (view != null && !view.HandlesTaps)
						view = view.Parent as View;
					if (view == null)
						throw new InvalidOperationException("Nothing there handles a tap: " + targets[0]);
					view.Tap();
					break;
				case "type":
					((EditText)view).Text = targets[1];
					break;
				case "select":
					((Spinner)view).SetSelection(int.Parse(targets[1]));
					break;
				case "check":
					((CompoundButton)view).Toggle();
					break;
				case "drag":
					view.DragTo(Find(targets[1]));
					break;
				default:
					throw new InvalidOperationException("Unknown command: " + command);
			}
		}

		/// <summary>
		/// Splits "TARGET [ARGUMENT]": a target is an id name (with #N for the Nth) or "quoted text".
		/// </summary>
		private static string[] Targets(string rest)
		{
			var match = Regex.Match(rest, "^(\"[^\"]*\"|\\S+)\\s*(.*)$");
			var second = match.Groups[2].Value.Trim();
			if (second.Length > 1 && second.StartsWith("\"") && second.EndsWith("\""))
				second = second.Substring(1, second.Length - 2);
			return new[] { match.Groups[1].Value, second };
		}

		private View Find(string target)
		{
			var shown = Shown(Device.Current.ContentView).ToList();
			if (target.StartsWith("\""))
			{
				var text = target.Trim('"');
				return shown.FirstOrDefault(v => Text(v) == text)
					?? shown.FirstOrDefault(v => Text(v)?.Contains(text) == true)
					?? throw new InvalidOperationException("No view shows " + target);
			}
			var parts = target.Split('#');
			var index = parts.Length > 1 ? int.Parse(parts[1]) : 1;
			return shown.Where(v => v.IdName == parts[0]).Skip(index - 1).FirstOrDefault()
				?? throw new InvalidOperationException("No view " + target);
		}

		private static IEnumerable<View> Shown(View view)
		{
			if (view == null || view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			if (view is ViewGroup group)
				foreach (var child in group.ShownChildren)
					foreach (var shown in Shown(child))
						yield return shown;
		}

		private static string Text(View view)
		{
			var textView = view as TextView;
			return string.IsNullOrEmpty(textView?.Text) ? textView?.Hint : textView.Text;
		}

		private static IEnumerable<IMenuItem> Items(IMenu menu)
		{
			for (int i = 0; menu != null && i < menu.Size(); i++)
				if (menu.GetItem(i).IsVisible)
					yield return menu.GetItem(i);
		}

		private static NavigationView Navigation => AllViews(Device.Current.ContentView).OfType<NavigationView>().FirstOrDefault();

		private static IEnumerable<View> AllViews(View view)
		{
			if (view == null)
				yield break;
			yield return view;
			if (view is ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					foreach (var child in AllViews(group.GetChildAt(i)))
						yield return child;
		}

		private static void SelectNavigationItem(string title)
		{
			var navigation = Navigation ?? throw new InvalidOperationException("No side navigation");
			navigation.Select(Items(navigation.Menu).FirstOrDefault(i => i.Title == title) ?? throw new InvalidOperationException("No navigation item " + title));
		}

		private static void SelectOption(string title)
		{
			var activity = Device.Current;
			activity.PerformOptionsItemSelected(Items(activity.OptionsMenu).FirstOrDefault(i => i.Title == title) ?? throw new InvalidOperationException("No option " + title));
		}

		/// <summary>
		/// Waits until the UI queue is empty and no background work has run for a while (longer
		/// than the app's own pauses), ten seconds at most.
		/// </summary>
		public void WaitQuiet()
		{
			var watch = Stopwatch.StartNew();
			var quietSince = watch.ElapsedMilliseconds;
			while (watch.ElapsedMilliseconds < 10000)
			{
				var idle = Looper.MainLooper.WaitIdle(100);
				var busy = BusyWorkers();
				_hostBusyWorkers = Math.Min(_hostBusyWorkers, busy);
				if (!idle || ThreadPool.PendingWorkItemCount > 0 || busy > _hostBusyWorkers)
					quietSince = watch.ElapsedMilliseconds;
				else if (watch.ElapsedMilliseconds - quietSince >= 700)
					return;
				Thread.Sleep(50);
			}
		}

		/// <summary>
		/// The visible views as an indented tree, then the side navigation items and the options menu.
		/// </summary>
		public string Screen()
		{
			var screen = new StringBuilder();
			Looper.MainLooper.Send(() =>
			{
				foreach (var url in _browserUrls)
					screen.AppendLine("BROWSER " + url);
				_browserUrls.Clear();
				var activity = Device.Current;
				if (activity == null)
				{
					screen.AppendLine("(no activity)");
					return;
				}
				screen.AppendLine("== " + activity.GetType().Name);
				Describe(activity.ContentView, 0, screen);
				var navigation = Navigation;
				if (navigation != null)
					screen.AppendLine("-- navigation: " + string.Join(" | ", Items(navigation.Menu).Select(i => i.Title)));
				var options = Items(activity.OptionsMenu).Select(i => i.Title + (i.IsEnabled ? string.Empty : " (disabled)")).ToList();
				if (options.Count > 0)
					screen.AppendLine("-- options: " + string.Join(" | ", options));
			});
			return screen.ToString().TrimEnd();
		}

		private static void Describe(View view, int depth, StringBuilder screen)
		{
			if (view == null || view.Visibility != ViewStates.Visible || view is NavigationView)
				return;
			var line = new StringBuilder(new string(' ', depth * 2)).Append(view.GetType().Name);
			if (!string.IsNullOrEmpty(view.IdName))
				line.Append(" #").Append(view.IdName);
			if (view is TextView textView)
			{
				if (!string.IsNullOrEmpty(textView.Text))
					line.Append(" \"").Append(textView.Text.Replace("\n", "\\n")).Append('"');
				else if (!string.IsNullOrEmpty(textView.Hint))
					line.Append(" hint=\"").Append(textView.Hint).Append('"');
			}
			if (view is ImageView imageView && imageView.ImageSource != null)
				line.Append(" image=").Append(imageView.ImageSource);
			if (view is Spinner spinner && spinner.SelectedItem != null)
				line.Append(" \"").Append(spinner.SelectedItem).Append('"');
			if (view is CompoundButton button)
				line.Append(button.Checked ? " [x]" : " [ ]");
			if (view is ProgressBar progressBar)
				line.Append(" progress=").Append(progressBar.Progress).Append('/').Append(progressBar.Max);
			if (!view.Enabled)
				line.Append(" (disabled)");
			screen.AppendLine(line.ToString());
			if (view.LastDrawing != null)
				foreach (var drawn in view.LastDrawing)
					screen.Append(' ', depth * 2 + 2).Append("draw ").AppendLine(drawn);
			if (view is ViewGroup group)
				foreach (var child in group.ShownChildren)
					Describe(child, depth + 1, screen);
		}
	}
}
