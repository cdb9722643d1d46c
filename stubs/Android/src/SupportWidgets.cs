// Stand-in for the Android support libraries' views (v4 view/widget/content, v7 app/widget, design,
// percent): RecyclerView binds every item at once, ViewPager makes all its pages and shows the
// current one, TabLayout has a tab per page; nothing is drawn or measured.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		/// <summary>
		/// An unknown colour gives 0 (transparent) here, whereas ContextCompat.GetColor throws
		/// Resources.NotFoundException.
		/// </summary>
		public static int GetColor(Context context, int id) => ResourceTable.Color("@color/" + ResourceTable.Name("Color", id)) ?? 0;
	}
}

namespace Android.Support.V4.View
{
	using View = Android.Views.View;

	public static class ViewCompat
	{
		/// <summary>
		/// Does nothing, and the view's nested scrolling flag is not stored.
		/// </summary>
		public static void SetNestedScrollingEnabled(View view, bool enabled) { }
	}

	public static class GravityCompat
	{
		public const int Start = 0x00800003;
		public const int End = 0x00800005;
	}

	public abstract class PagerAdapter
	{
		internal ViewPager Pager { get; set; }

		public abstract int Count { get; }
		public abstract bool IsViewFromObject(View view, object @object);
		public virtual object InstantiateItem(ViewGroup container, int position) => throw new NotSupportedException();
		public virtual void DestroyItem(ViewGroup container, int position, object @object) { }
		public virtual void StartUpdate(ViewGroup container) { }
		public virtual void SetPrimaryItem(ViewGroup container, int position, object @object) { }
		public virtual void FinishUpdate(ViewGroup container) { }
		public virtual string GetPageTitle(int position) => null;

		public void NotifyDataSetChanged() => Pager?.DataSetChanged();
	}

	/// <summary>Instantiates every page after the current UI work (as its first layout) and shows the current one.</summary>
	public class ViewPager : ViewGroup
	{
		private readonly Dictionary<int, object> _items = new Dictionary<int, object>();
		private PagerAdapter _adapter;
		private int _current;

		public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public PagerAdapter Adapter
		{
			get => _adapter;
			set
			{
				if (_adapter != null)
					_adapter.Pager = null;
				_adapter = value;
				// DestroyItem is not called for the old adapter's pages, unlike ViewPager, which
				// destroys them when the adapter changes.
				_items.Clear();
				_current = 0;
				if (value != null)
					value.Pager = this;
				PostPopulate();
				AdapterChanged?.Invoke();
			}
		}

		/// <summary>
		/// Only stored: every page is instantiated, whereas ViewPager keeps just this many pages on
		/// each side of the current one.
		/// </summary>
		public int OffscreenPageLimit { get; set; } = 1;

		public int CurrentItem
		{
			get => _current;
			set => SetCurrentItem(value, true);
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		internal event Action AdapterChanged;

		/// <summary>
		/// smoothScroll is ignored, and the page changes with no scrolling.
		/// </summary>
		public void SetCurrentItem(int item, bool smoothScroll)
		{
			if (_adapter == null || _adapter.Count == 0)
				return;
			item = Math.Max(0, Math.Min(_adapter.Count - 1, item));
			if (item == _current)
				return;
			_current = item;
			PostPopulate();
			PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
		}

		public override IEnumerable<View> ShownChildren
		{
			get
			{
				if (_adapter == null || !_items.TryGetValue(_current, out var item))
					return Enumerable.Empty<View>();
				return base.ShownChildren.Where(v => _adapter.IsViewFromObject(v, item));
			}
		}

		internal void DataSetChanged()
		{
			// Only missing positions are instantiated, and items are never destroyed or moved;
			// ViewPager asks the adapter for item positions and destroys the items it no longer
			// has.
			PostPopulate();
			AdapterChanged?.Invoke();
		}

		private void PostPopulate()
		{
			Looper.MainLooper.PostOnce((this, "populate"), () =>
			{
				var adapter = _adapter;
				if (adapter == null || adapter.Count == 0)
					return;
				adapter.StartUpdate(this);
				for (var i = 0; i < adapter.Count; i++)
					if (!_items.ContainsKey(i))
						_items[i] = adapter.InstantiateItem(this, i);
				adapter.SetPrimaryItem(this, _current, _items[_current]);
				adapter.FinishUpdate(this);
			});
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position) { Position = position; }

			public int Position { get; }
		}
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	/// <summary>Shows its drawers (children with a layout_gravity) only while open.</summary>
	public class DrawerLayout : ViewGroup
	{
		private bool _open;

		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// The gravity is ignored: one flag stands for every drawer, so opening any drawer opens
		/// all of them.
		/// </summary>
		public bool IsDrawerOpen(int gravity) => _open;
		public void OpenDrawer(int gravity) { _open = true; }
		public void CloseDrawer(int gravity) { _open = false; }
		public void CloseDrawers() { _open = false; }

		public override IEnumerable<View> ShownChildren => base.ShownChildren.Where(v => _open || !(v.LayoutParameters is LayoutParams p && p.Gravity != null));

		internal override ViewGroup.LayoutParams GenerateLayoutParams(XmlAttributeSet attrs) => new LayoutParams(attrs);

		public new class LayoutParams : MarginLayoutParams
		{
			internal LayoutParams(XmlAttributeSet attrs) : base(attrs) { Gravity = attrs.Get("layout_gravity"); }

			public string Gravity { get; }
		}
	}

	public class NestedScrollView : FrameLayout
	{
		public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace Android.Support.V7.App
{
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		/// <summary>Stand-in: the toolbar given to SetSupportActionBar.</summary>
		public Android.Support.V7.Widget.Toolbar SupportToolbar { get; private set; }

		public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { SupportToolbar = toolbar; }
	}
}

namespace Android.Support.V7.Widget
{
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Title = ResourceTable.Text((attrs as XmlAttributeSet)?.Get("title"));
		}

		public string Title { get; set; }
	}

	public class CardView : FrameLayout
	{
		public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>Makes and binds a holder for every item on SetAdapter and on each change notice.</summary>
	public class RecyclerView : ViewGroup
	{
		private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
		private readonly List<ViewHolder> _holders = new List<ViewHolder>();
		private Adapter _adapter;
		private LayoutManager _layoutManager;

		public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool HasFixedSize { get; set; }

		public Adapter GetAdapter() => _adapter;

		public void SetAdapter(Adapter adapter)
		{
			_adapter?.Views.Remove(this);
			_adapter = adapter;
			adapter?.Views.Add(this);
			Rebuild();
		}

		public LayoutManager GetLayoutManager() => _layoutManager;

		/// <summary>
		/// Only stored: items are made and bound with or without a layout manager, whereas
		/// RecyclerView lays out nothing until one is set.
		/// </summary>
		public void SetLayoutManager(LayoutManager layout) { _layoutManager = layout; }

		public void AddItemDecoration(ItemDecoration decor) { _decorations.Add(decor); }

		public int GetChildAdapterPosition(View child) => _holders.FindIndex(h => h.ItemView == child);

		internal void Rebuild()
		{
			RemoveAllViews();
			_holders.Clear();
			if (_adapter == null)
				return;
			for (var i = 0; i < _adapter.ItemCount; i++)
			{
				var viewType = _adapter.GetItemViewType(i);
				var holder = _adapter.OnCreateViewHolder(this, viewType);
				holder.ItemViewType = viewType;
				holder.AdapterPosition = i;
				_adapter.OnBindViewHolder(holder, i);
				_holders.Add(holder);
				AddView(holder.ItemView);
				// Each decoration is asked for offsets with a fresh Rect that is then dropped, so
				// the offsets change nothing here.
				foreach (var decoration in _decorations)
					decoration.GetItemOffsets(new Rect(), holder.ItemView, this, new State());
			}
		}

		public abstract class Adapter
		{
			internal List<RecyclerView> Views { get; } = new List<RecyclerView>();

			public abstract int ItemCount { get; }
			public abstract void OnBindViewHolder(ViewHolder holder, int position);
			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
			public virtual int GetItemViewType(int position) => 0;

			public void NotifyDataSetChanged()
			{
				foreach (var view in Views.ToList())
					view.Rebuild();
			}
		}

		public abstract class ViewHolder
		{
			protected ViewHolder(View itemView)
			{
				ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
			}

			public View ItemView { get; }
			public int AdapterPosition { get; internal set; } = -1;
			public int LayoutPosition => AdapterPosition;
			public int ItemViewType { get; internal set; }
		}

		public abstract class LayoutManager
		{
		}

		public abstract class ItemDecoration
		{
			public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
		}

		public class State
		{
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

		/// <summary>
		/// reverseLayout is ignored.
		/// </summary>
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; }

		public int Orientation { get; set; }
	}

	public class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }

		public int SpanCount { get; set; }
	}

	public class DividerItemDecoration : RecyclerView.ItemDecoration
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public DividerItemDecoration(Context context, int orientation) { }
	}
}

namespace Android.Support.Design.Widget
{
	public class CoordinatorLayout : ViewGroup
	{
		public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class AppBarLayout : LinearLayout
	{
		public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Expanded { get; private set; } = true;

		public void SetExpanded(bool expanded) { Expanded = expanded; }

		/// <summary>
		/// animate is ignored.
		/// </summary>
		public void SetExpanded(bool expanded, bool animate) { Expanded = expanded; }
	}

	public class CollapsingToolbarLayout : FrameLayout
	{
		public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	/// <summary>The side navigation: a header and a menu whose chosen item goes to the listener.</summary>
	public class NavigationView : FrameLayout
	{
		private readonly global::Android.Views.Menu _menu = new global::Android.Views.Menu();
		private readonly List<View> _headers = new List<View>();
		private IOnNavigationItemSelectedListener _listener;

		public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IMenu Menu => _menu;

		public int HeaderCount => _headers.Count;

		public View InflateHeaderView(int res)
		{
			var header = LayoutInflater.From(Context).Inflate(res, this, false);
			_headers.Add(header);
			AddView(header);
			return header;
		}

		public View GetHeaderView(int index) => _headers[index];

		public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) { _listener = listener; }

		/// <summary>Stand-in: a tap on a visible, enabled item.</summary>
		public bool Select(IMenuItem item) => item.IsVisible && item.IsEnabled && _listener != null && _listener.OnNavigationItemSelected(item);

		public interface IOnNavigationItemSelectedListener
		{
			bool OnNavigationItemSelected(IMenuItem menuItem);
		}
	}

	/// <summary>A tab (a TextView child) per page of the pager; a tap on a tab shows its page.</summary>
	public class TabLayout : HorizontalScrollView
	{
		private Android.Support.V4.View.ViewPager _pager;

		public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int TabCount => ChildCount;

		/// <summary>
		/// With no tabs this still gives the pager's current item (0), while TabLayout gives -1
		/// when no tab is selected.
		/// </summary>
		public int SelectedTabPosition => _pager?.CurrentItem ?? -1;

		public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
		{
			_pager = viewPager;
			viewPager.PageSelected += (sender, e) => UpdateSelection();
			viewPager.AdapterChanged += Rebuild;
			Rebuild();
		}

		private void Rebuild()
		{
			RemoveAllViews();
			var adapter = _pager.Adapter;
			for (var i = 0; adapter != null && i < adapter.Count; i++)
			{
				var position = i;
				var tab = new TextView(Context) { Text = adapter.GetPageTitle(i) };
				tab.Click += (sender, e) => _pager.CurrentItem = position;
				AddView(tab);
			}
			UpdateSelection();
		}

		private void UpdateSelection()
		{
			for (var i = 0; i < ChildCount; i++)
				GetChildAt(i).Selected = i == _pager.CurrentItem;
		}
	}
}

namespace Android.Support.Percent
{
	public class PercentRelativeLayout : RelativeLayout
	{
		public PercentRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
