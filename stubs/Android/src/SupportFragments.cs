// Stand-in for Android.Support.V4.App (support library fragments): fragments get their lifecycle
// calls in Android's order; transactions (add, replace, remove, back stack, pop) run after the
// current UI work, and a batch brings the fragments it leaves in place up only at its end.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class Fragment
	{
		internal const int Initial = 0, Created = 1, ViewCreated = 2, Started = 3, Resumed = 4;

		private FragmentManager _child;
		private bool _hasOptionsMenu;

		internal int State { get; set; }
		internal FragmentManager Manager { get; set; }
		internal int ContainerId { get; set; }

		public Bundle Arguments { get; set; }

		public FragmentActivity Activity => Manager?.Activity;

		public Context Context => Activity;

		public View View { get; internal set; }

		public Resources Resources => (Activity ?? throw new InvalidOperationException("Fragment " + this + " not attached to Activity")).Resources;

		public FragmentManager FragmentManager => Manager;

		public FragmentManager ChildFragmentManager => _child ?? (_child = new FragmentManager(null, this) { State = State });

		internal FragmentManager ChildManagerOrNull => _child;

		public Fragment ParentFragment => Manager?.Parent;

		public string Tag { get; internal set; }

		public int Id => ContainerId;

		public bool IsAdded => Manager != null && Manager.Added.Contains(this);

		public bool IsResumed => State == Resumed;

		public virtual bool UserVisibleHint { get; set; } = true;

		public bool HasOptionsMenu
		{
			get => _hasOptionsMenu;
			set
			{
				if (_hasOptionsMenu == value)
					return;
				_hasOptionsMenu = value;
				if (IsAdded)
					Activity?.InvalidateOptionsMenu();
			}
		}

		public virtual void OnAttach(Context context) { }
		public virtual void OnCreate(Bundle savedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated(Bundle savedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
	}

	public class FragmentActivity : Activity
	{
		public FragmentActivity()
		{
			SupportFragmentManager = new FragmentManager(this, null);
		}

		public FragmentManager SupportFragmentManager { get; }

		/// <summary>Pops the fragment back stack first; with nothing to pop the activity finishes.</summary>
		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate())
				base.OnBackPressed();
		}

		internal override void DispatchState(int state) => SupportFragmentManager.DispatchState(state == Destroyed ? Fragment.Initial : state + 1);

		internal override void CreateFragmentMenus(IMenu menu) => SupportFragmentManager.CreateMenus(menu, MenuInflater);

		internal override bool FragmentOptionsItemSelected(IMenuItem item) => SupportFragmentManager.OptionsItemSelected(item);
	}

	public class FragmentManager
	{
		public const int PopBackStackInclusive = 1;

		private readonly FragmentActivity _activity;
		private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
		private readonly List<Action> _pending = new List<Action>();
		private int _batch;

		internal FragmentManager(FragmentActivity activity, Fragment parent)
		{
			_activity = activity;
			Parent = parent;
		}

		internal Fragment Parent { get; }
		internal FragmentActivity Activity => _activity ?? Parent?.Activity;
		internal List<Fragment> Added { get; } = new List<Fragment>();
		internal int State { get; set; }

		public IList<Fragment> Fragments => Added.ToList();

		public int BackStackEntryCount => _backStack.Count;

		public event EventHandler BackStackChanged;

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		/// <summary>
		/// Only added fragments are searched, so one removed onto the back stack gives null here;
		/// the support library also searches its active fragments.
		/// </summary>
		public Fragment FindFragmentById(int id) => Added.LastOrDefault(f => f.ContainerId == id);

		/// <summary>
		/// As with FindFragmentById, only added fragments are searched.
		/// </summary>
		public Fragment FindFragmentByTag(string tag) => Added.LastOrDefault(f => f.Tag == tag);

		public void PopBackStack() => Enqueue(() => PopTo(null, 0));

		public void PopBackStack(string name, int flags) => Enqueue(() => PopTo(name, flags));

		public bool PopBackStackImmediate() => PopBackStackImmediate(null, 0);

		public bool PopBackStackImmediate(string name, int flags)
		{
			ExecutePendingTransactions();
			return Batch(() => PopTo(name, flags));
		}

		public bool ExecutePendingTransactions()
		{
			if (_pending.Count == 0)
				return false;
			Batch(() =>
			{
				while (_pending.Count > 0)
				{
					var action = _pending[0];
					_pending.RemoveAt(0);
					action();
				}
				return true;
			});
			return true;
		}

		internal void Enqueue(Action action)
		{
			_pending.Add(action);
			Looper.MainLooper.PostOnce((this, "execute"), () => ExecutePendingTransactions());
		}

		private bool Batch(Func<bool> work)
		{
			_batch++;
			try
			{
				return work();
			}
			finally
			{
				if (--_batch == 0)
					foreach (var fragment in Added.ToList())
						MoveTo(fragment, State);
			}
		}

		internal bool RunNow(FragmentTransaction transaction) => Batch(() => Run(transaction));

		internal bool Run(FragmentTransaction transaction)
		{
			var menus = false;
			foreach (var op in transaction.Ops)
			{
				menus |= op.Fragment.HasOptionsMenu;
				if (op.Command == FragmentTransaction.Cmd.Replace)
				{
					op.Removed = Added.Where(f => f.ContainerId == op.ContainerId).ToList();
					foreach (var old in op.Removed)
					{
						menus |= old.HasOptionsMenu;
						Remove(old, transaction.BackStackName != null);
					}
				}
				if (op.Command == FragmentTransaction.Cmd.Remove)
					Remove(op.Fragment, transaction.BackStackName != null);
				else
					Add(op.Fragment, op.ContainerId, op.Tag);
			}
			if (transaction.BackStackName != null)
			{
				_backStack.Add(transaction);
				BackStackChanged?.Invoke(this, EventArgs.Empty);
			}
			if (menus)
				Activity?.InvalidateOptionsMenu();
			return true;
		}

		private bool PopTo(string name, int flags)
		{
			var index = _backStack.Count - 1;
			if (name == null && (flags & PopBackStackInclusive) != 0)
				index = 0;
			else if (name != null)
			{
				index = _backStack.FindLastIndex(t => t.BackStackName == name);
				if (index < 0)
					return false;
				if ((flags & PopBackStackInclusive) == 0)
					index++;
			}
			if (index < 0 || index >= _backStack.Count)
				return false;
			var menus = false;
			while (_backStack.Count > index)
			{
				var transaction = _backStack[_backStack.Count - 1];
				_backStack.RemoveAt(_backStack.Count - 1);
				foreach (var op in Enumerable.Reverse(transaction.Ops))
				{
					menus |= op.Fragment.HasOptionsMenu;
					if (op.Command == FragmentTransaction.Cmd.Remove)
						Add(op.Fragment, op.ContainerId, op.Tag);
					else
						Remove(op.Fragment, false);
					foreach (var old in op.Removed ?? new List<Fragment>())
					{
						menus |= old.HasOptionsMenu;
						Add(old, old.ContainerId, old.Tag);
					}
				}
			}
			BackStackChanged?.Invoke(this, EventArgs.Empty);
			if (menus)
				Activity?.InvalidateOptionsMenu();
			return true;
		}

		private void Add(Fragment fragment, int containerId, string tag)
		{
			if (Added.Contains(fragment))
				throw new InvalidOperationException("Fragment already added: " + fragment);
			fragment.ContainerId = containerId;
			fragment.Tag = tag;
			fragment.Manager = this;
			Added.Add(fragment);
			if (_batch == 0)
				MoveTo(fragment, State);
		}

		/// <summary>A fragment kept for the back stack keeps its instance (Created) but loses its view.</summary>
		private void Remove(Fragment fragment, bool keep)
		{
			Added.Remove(fragment);
			MoveTo(fragment, keep ? Fragment.Created : Fragment.Initial);
		}

		internal void DispatchState(int state)
		{
			State = state;
			foreach (var fragment in Added.ToList())
				MoveTo(fragment, state);
			if (state == Fragment.Initial)
				foreach (var fragment in _backStack.SelectMany(t => t.Ops).SelectMany(o => (o.Removed ?? new List<Fragment>()).Append(o.Fragment)).Distinct().ToList())
					MoveTo(fragment, state);
		}

		private ViewGroup FindContainer(Fragment fragment)
		{
			if (fragment.ContainerId == 0)
				return null;
			var container = (Parent != null ? Parent.View?.FindViewById(fragment.ContainerId) : Activity.FindViewById(fragment.ContainerId)) as ViewGroup;
			if (container == null)
				throw new ArgumentException("No view found for id 0x" + fragment.ContainerId.ToString("x") + " (" + ResourceTable.Name("Id", fragment.ContainerId) + ") for fragment " + fragment.GetType().Name);
			return container;
		}

		private void MoveTo(Fragment f, int target)
		{
			while (f.State < target)
			{
				f.State++;
				switch (f.State)
				{
					case Fragment.Created:
						f.Manager = this;
						f.OnAttach(Activity);
						// The saved state passed to each callback is always null, since nothing is
						// saved or restored across re-creation.
						f.OnCreate(null);
						break;
					case Fragment.ViewCreated:
						var container = FindContainer(f);
						var view = f.OnCreateView(LayoutInflater.From(Activity), container, null);
						f.View = view;
						if (view != null)
						{
							container?.AddView(view);
							f.OnViewCreated(view, null);
						}
						f.OnActivityCreated(null);
						break;
					case Fragment.Started:
						f.OnStart();
						break;
					case Fragment.Resumed:
						f.OnResume();
						break;
				}
				f.ChildManagerOrNull?.DispatchState(f.State);
			}
			while (f.State > target)
			{
				f.ChildManagerOrNull?.DispatchState(f.State - 1);
				switch (f.State)
				{
					case Fragment.Resumed:
						f.OnPause();
						break;
					case Fragment.Started:
						f.OnStop();
						break;
					case Fragment.ViewCreated:
						f.OnDestroyView();
						f.View?.Parent?.RemoveView(f.View);
						f.View = null;
						break;
					case Fragment.Created:
						f.OnDestroy();
						f.OnDetach();
						break;
				}
				f.State--;
				if (f.State == Fragment.Initial && !Added.Contains(f))
					f.Manager = null;
			}
		}

		internal void CreateMenus(IMenu menu, MenuInflater inflater)
		{
			foreach (var fragment in Added.Where(f => f.State >= Fragment.ViewCreated).ToList())
			{
				if (fragment.HasOptionsMenu)
					fragment.OnCreateOptionsMenu(menu, inflater);
				fragment.ChildManagerOrNull?.CreateMenus(menu, inflater);
			}
		}

		internal bool OptionsItemSelected(IMenuItem item)
		{
			foreach (var fragment in Added.ToList())
			{
				if (fragment.HasOptionsMenu && fragment.OnOptionsItemSelected(item))
					return true;
				if (fragment.ChildManagerOrNull?.OptionsItemSelected(item) == true)
					return true;
			}
			return false;
		}
	}

	public class FragmentTransaction
	{
		internal enum Cmd { Add, Replace, Remove }

		internal class Op
		{
			public Cmd Command;
			public int ContainerId;
			public Fragment Fragment;
			public string Tag;
			public List<Fragment> Removed;
		}

		private readonly FragmentManager _manager;
		private bool _committed;

		internal FragmentTransaction(FragmentManager manager) { _manager = manager; }

		internal List<Op> Ops { get; } = new List<Op>();

		internal string BackStackName { get; private set; }

		private FragmentTransaction Push(Cmd command, int containerId, Fragment fragment, string tag)
		{
			Ops.Add(new Op { Command = command, ContainerId = containerId, Fragment = fragment, Tag = tag });
			return this;
		}

		public FragmentTransaction Add(int containerViewId, Fragment fragment) => Push(Cmd.Add, containerViewId, fragment, null);
		public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Push(Cmd.Add, containerViewId, fragment, tag);
		public FragmentTransaction Add(Fragment fragment, string tag) => Push(Cmd.Add, 0, fragment, tag);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Push(Cmd.Replace, containerViewId, fragment, null);
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Push(Cmd.Replace, containerViewId, fragment, tag);
		public FragmentTransaction Remove(Fragment fragment) => Push(Cmd.Remove, fragment.ContainerId, fragment, fragment.Tag);

		public FragmentTransaction AddToBackStack(string name)
		{
			// A null name is kept as the empty string, so PopBackStack("", flags) finds that
			// entry; the support library matches only non-null names and would not find it.
			BackStackName = name ?? string.Empty;
			return this;
		}

		private void Seal()
		{
			if (_committed)
				throw new InvalidOperationException("commit already called");
			_committed = true;
		}

		public int Commit()
		{
			Seal();
			_manager.Enqueue(() => _manager.Run(this));
			// Always 0, whereas the support library returns the back stack entry's identifier, or
			// a negative number when AddToBackStack was not called.
			return 0;
		}

		/// <summary>
		/// No saved-state check exists here, so Commit and CommitAllowingStateLoss behave alike;
		/// the support library's Commit throws once the activity has saved its state.
		/// </summary>
		public int CommitAllowingStateLoss() => Commit();

		/// <summary>
		/// The support library throws when AddToBackStack was called before CommitNow; here the
		/// transaction simply goes onto the back stack.
		/// </summary>
		public void CommitNow()
		{
			Seal();
			_manager.RunNow(this);
		}

		public void CommitNowAllowingStateLoss() => CommitNow();
	}

	/// <summary>Pages as fragments of the given manager, added when the pager instantiates them.</summary>
	public abstract class FragmentStatePagerAdapter : Android.Support.V4.View.PagerAdapter
	{
		private readonly FragmentManager _manager;
		private FragmentTransaction _transaction;
		private Fragment _primary;

		/// <summary>
		/// There is no DestroyItem override, so pages stay added; the support library removes a
		/// destroyed page's fragment and saves its state.
		/// </summary>
		protected FragmentStatePagerAdapter(FragmentManager fm) { _manager = fm; }

		public abstract Fragment GetItem(int position);

		/// <summary>
		/// GetItem runs on each call and no saved fragment state is restored; the support library
		/// reuses the fragment it keeps for the position and restores its saved state.
		/// </summary>
		public override object InstantiateItem(ViewGroup container, int position)
		{
			var fragment = GetItem(position);
			if (!fragment.IsAdded)
			{
				fragment.UserVisibleHint = false;
				(_transaction ?? (_transaction = _manager.BeginTransaction())).Add(container.Id, fragment);
			}
			return fragment;
		}

		public override void SetPrimaryItem(ViewGroup container, int position, object @object)
		{
			var fragment = @object as Fragment;
			if (fragment == _primary)
				return;
			if (_primary != null)
				_primary.UserVisibleHint = false;
			if (fragment != null)
				fragment.UserVisibleHint = true;
			_primary = fragment;
		}

		public override void FinishUpdate(ViewGroup container)
		{
			_transaction?.CommitNowAllowingStateLoss();
			_transaction = null;
		}

		public override bool IsViewFromObject(View view, object @object) => ((Fragment)@object).View == view;
	}
}
