// Stand-in for Android.OS (Looper, Handler, Bundle) and Java.Lang.ICharSequence: one UI thread
// running a queue, as the app's main thread on a phone.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Java.Lang
{
	public interface ICharSequence
	{
	}
}

namespace Android.OS
{
	public sealed class Looper
	{
		public static Looper MainLooper { get; } = new Looper();

		/// <summary>Exceptions thrown by posted work (logged to standard error).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
		private readonly ConcurrentDictionary<object, bool> _postedOnce = new ConcurrentDictionary<object, bool>();
		private readonly Thread _thread;
		private int _pending;

		private Looper()
		{
			_thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
			_thread.Start();
		}

		public static Looper MyLooper() => MainLooper.IsCurrentThread ? MainLooper : null;

		public bool IsCurrentThread => Thread.CurrentThread == _thread;

		public void Post(Action action)
		{
			Interlocked.Increment(ref _pending);
			_queue.Add(action);
		}

		/// <summary>
		/// Posts the action unless one under the same key still waits in the queue, so that many
		/// requests before the next pass make one pass.
		/// </summary>
		public void PostOnce(object key, Action action)
		{
			if (!_postedOnce.TryAdd(key, true))
				return;
			Post(() =>
			{
				_postedOnce.TryRemove(key, out _);
				action();
			});
		}

		/// <summary>Runs the action on the UI thread and waits for it; its exception is rethrown here.</summary>
		public void Send(Action action)
		{
			if (IsCurrentThread)
			{
				action();
				return;
			}
			ExceptionDispatchInfo error = null;
			using (var done = new ManualResetEventSlim())
			{
				Post(() =>
				{
					try { action(); }
					catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
					finally { done.Set(); }
				});
				done.Wait();
			}
			error?.Throw();
		}

		public T Send<T>(Func<T> func)
		{
			T result = default(T);
			Send(() => { result = func(); });
			return result;
		}

		/// <summary>Waits until the queue is empty and nothing runs on the UI thread.</summary>
		public bool WaitIdle(int timeoutMs)
		{
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (Volatile.Read(ref _pending) > 0)
			{
				if (DateTime.UtcNow > end)
					return false;
				Thread.Sleep(5);
			}
			return true;
		}

		private void Loop()
		{
			foreach (var action in _queue.GetConsumingEnumerable())
			{
				try { action(); }
				catch (Exception e)
				{
					lock (Errors)
						Errors.Add(e);
					Console.Error.WriteLine("[UI thread] " + e);
				}
				finally { Interlocked.Decrement(ref _pending); }
			}
		}
	}

	public class Handler
	{
		private readonly Looper _looper;

		public Handler() : this(Looper.MainLooper) { }

		public Handler(Looper looper)
		{
			_looper = looper ?? Looper.MainLooper;
		}

		public bool Post(Action action)
		{
			_looper.Post(action);
			return true;
		}
	}

	public class Bundle
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public void PutInt(string key, int value) => _values[key] = value;
		public void PutBoolean(string key, bool value) => _values[key] = value;
		public void PutString(string key, string value) => _values[key] = value;

		public bool ContainsKey(string key) => _values.ContainsKey(key);

		public int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public bool GetBoolean(string key, bool defaultValue = false) => _values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
		public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;
	}
}
