// Stand-in for Android.Views: a view tree that keeps its state (id name, visibility, enabled, tag,
// listeners, children) with no measuring or rendering; taps and drags are delivered by the
// stand-in's Tap() and DragTo(), and Invalidate draws on a recording Canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
	/// <summary>
	/// Imitates Android's view classes as a tree that only keeps state. Layout parameters and
	/// padding are stored but never measured. Taps and drags are fed in through Tap and DragTo, and
	/// draws and global layout listeners run as once-only posts to the main looper. LayoutInflater
	/// builds views from layout XML by reflection on each view class's (Context, IAttributeSet)
	/// constructor.
	/// </summary>
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum SoftInput { AdjustPan = 0x20, AdjustResize = 0x10, StateHidden = 0x2 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	public enum DragAction { Started = 1, Location = 2, Drop = 3, Ended = 4, Entered = 5, Exited = 6 }

	[Flags]
	public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4 }

	public class InflateException : Exception
	{
		public InflateException(string message, Exception inner = null) : base(message, inner) { }
	}

	public class MotionEvent
	{
		public MotionEvent(MotionEventActions action, float rawX, float rawY)
		{
			Action = action;
			RawX = rawX;
			RawY = rawY;
		}

		public MotionEventActions Action { get; }
		public float RawX { get; }
		public float RawY { get; }
		/// <summary>
		/// Returns the raw screen coordinate, unlike Android, where GetX and GetY are relative to
		/// the view.
		/// </summary>
		public float GetX() => RawX;
		public float GetY() => RawY;
	}

	public class DragEvent
	{
		public DragEvent(DragAction action, ClipData clipData)
		{
			Action = action;
			ClipData = clipData;
		}

		public DragAction Action { get; }
		public ClipData ClipData { get; }
	}

	public class View
	{
		public const int NoId = -1;

		private static ClipData _dragData;
		private ViewTreeObserver _observer;
		private IOnClickListener _clickListener;
		private IOnTouchListener _touchListener;
		private IOnDragListener _dragListener;
		private ViewStates _visibility;
		private int _id = NoId;
		private string _idName;

		public View(Context context)
		{
			Context = context;
		}

		/// <summary>Reads the common attributes of a layout element, as Android's View does.</summary>
		public View(Context context, IAttributeSet attrs) : this(context)
		{
			// Reads only id, visibility, enabled, clickable, tag, padding and background, while
			// Android's View reads many more attributes.
			var a = attrs as XmlAttributeSet;
			if (a == null)
				return;
			var id = a.Get("id");
			if (id != null)
				IdName = id.Substring(id.IndexOf('/') + 1);
			Visibility = a.Get("visibility") == "gone" ? ViewStates.Gone : a.Get("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			Enabled = a.Get("enabled") != "false";
			Clickable = a.Get("clickable") == "true";
			Tag = a.Get("tag");
			var padding = a.Get("padding");
			int P(string side) => (int)ResourceTable.Dimension(a.Get(side) ?? padding);
			SetPadding(P("paddingLeft"), P("paddingTop"), P("paddingRight"), P("paddingBottom"));
			var background = ResourceTable.Color(a.Get("background"));
			if (background != null)
				SetBackgroundColor(new Color(background.Value));
			else if (a.Get("background") != null)
				Background = new Drawable { Source = a.Get("background") };
		}

		public Context Context { get; }

		/// <summary>The parent group, null for a root.</summary>
		public ViewGroup Parent { get; internal set; }

		public int Id
		{
			get => _id;
			set { _id = value; _idName = ResourceTable.Name("Id", value); }
		}

		/// <summary>The id's name as in Resource.Id ("SearchEditText"), or null.</summary>
		public string IdName
		{
			get => _idName;
			set { _idName = value; _id = value == null ? NoId : ResourceTable.Id("Id", value); }
		}

		public ViewStates Visibility
		{
			get => _visibility;
			set { _visibility = value; ViewTreeObserver.RequestLayout(); }
		}

		public virtual bool Enabled { get; set; } = true;
		public bool Clickable { get; set; }
		public bool Selected { get; set; }
		public object Tag { get; set; }
		public float Alpha { get; set; } = 1f;
		public Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }

		public void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
		}

		public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }

		public float X { get; set; }
		public float Y { get; set; }
		public void SetX(float x) { X = x; }
		public void SetY(float y) { Y = y; }
		public float GetX() => X;
		public float GetY() => Y;
		/// <summary>
		/// Fixed at 0 here, while Android gives the view's position in its parent after layout.
		/// </summary>
		public int Left => 0;
		public int Top => 0;

		/// <summary>The layout's size in pixels, else the parent's (the screen for a root).</summary>
		public int Width => LayoutParameters != null && LayoutParameters.Width > 0 ? LayoutParameters.Width : Parent?.Width ?? Resources.System.DisplayMetrics.WidthPixels;
		/// <summary>
		/// Derived from layout parameters or the parent, while Android reports 0 until the view has
		/// been laid out.
		/// </summary>
		public int Height => LayoutParameters != null && LayoutParameters.Height > 0 ? LayoutParameters.Height : Parent?.Height ?? Resources.System.DisplayMetrics.HeightPixels;

		/// <summary>
		/// Each view gets its own observer here, while in Android attached views share their
		/// window's observer.
		/// </summary>
		public ViewTreeObserver ViewTreeObserver => _observer ?? (_observer = new ViewTreeObserver(this));

		internal bool IsWindowRoot { get; set; }

		/// <summary>True while the view is in the tree of a live activity's window.</summary>
		public bool IsAttachedToWindow
		{
			get
			{
				var root = this;
				while (root.Parent != null)
					root = root.Parent;
				return root.IsWindowRoot;
			}
		}

		public View FindViewById(int id) => id == NoId ? null : FindByName(ResourceTable.Name("Id", id));

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		internal virtual View FindByName(string name) => name != null && IdName == name ? this : null;

		public event EventHandler Click;

		public void SetOnClickListener(IOnClickListener listener) { _clickListener = listener; }
		public void SetOnTouchListener(IOnTouchListener listener) { _touchListener = listener; }
		public void SetOnDragListener(IOnDragListener listener) { _dragListener = listener; }

		public virtual bool PerformClick()
		{
			_clickListener?.OnClick(this);
			Click?.Invoke(this, EventArgs.Empty);
			return _clickListener != null || Click != null;
		}

		/// <summary>Stand-in: true when a tap on this view does something (click or touch handling).</summary>
		public virtual bool HandlesTaps => Clickable || Click != null || _clickListener != null || _touchListener != null;

		public bool HasDragListener => _dragListener != null;

		private View Handler(Func<View, bool> handles)
		{
			var view = this;
			while (view != null && !handles(view))
				view = view.Parent;
			return view;
		}

		/// <summary>Stand-in: a finger tap, delivered to the nearest view up the tree that handles taps.</summary>
		public bool Tap()
		{
			var view = Handler(v => v.HandlesTaps);
			if (view == null || !view.Enabled)
				return false;
			if (view._touchListener != null && view._touchListener.OnTouch(view, new MotionEvent(MotionEventActions.Down, 0, 0)))
			{
				view._touchListener.OnTouch(view, new MotionEvent(MotionEventActions.Up, 0, 0));
				return true;
			}
			view.PerformClick();
			return true;
		}

		/// <summary>
		/// Stand-in: touches down on this view and moves; if that starts a drag, the drop goes to the
		/// nearest drag listener at the target (Started to all drag listeners, Location and Drop to it,
		/// Ended to all).
		/// </summary>
		public bool DragTo(View target)
		{
			var source = Handler(v => v._touchListener != null);
			if (source == null)
				return false;
			_dragData = null;
			source._touchListener.OnTouch(source, new MotionEvent(MotionEventActions.Down, 0, 0));
			source._touchListener.OnTouch(source, new MotionEvent(MotionEventActions.Move, 200, 200));
			var data = _dragData;
			_dragData = null;
			if (data == null)
			{
				source._touchListener.OnTouch(source, new MotionEvent(MotionEventActions.Up, 200, 200));
				return false;
			}
			var root = source;
			while (root.Parent != null)
				root = root.Parent;
			var listeners = root.Descendants().Where(v => v._dragListener != null).ToList();
			foreach (var view in listeners)
				view._dragListener.OnDrag(view, new DragEvent(DragAction.Started, data));
			var drop = target.Handler(v => v._dragListener != null);
			if (drop != null)
			{
				drop._dragListener.OnDrag(drop, new DragEvent(DragAction.Location, data));
				drop._dragListener.OnDrag(drop, new DragEvent(DragAction.Drop, data));
			}
			foreach (var view in listeners)
				view._dragListener.OnDrag(view, new DragEvent(DragAction.Ended, data));
			return true;
		}

		internal virtual IEnumerable<View> Descendants()
		{
			yield return this;
		}

		/// <summary>
		/// Ignores the shadow builder, local state and flags and only keeps the clip data for
		/// DragTo, while Android starts a system drag.
		/// </summary>
		public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, object myLocalState, int flags)
		{
			_dragData = data;
			return true;
		}

		/// <summary>What the last OnDraw drew (Canvas operations), or null before the first draw.</summary>
		public IList<string> LastDrawing { get; private set; }

		public void Invalidate()
		{
			Looper.MainLooper.PostOnce((this, "draw"), () =>
			{
				var canvas = new Canvas(Width, Height);
				OnDraw(canvas);
				LastDrawing = canvas.Operations;
			});
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		public interface IOnClickListener
		{
			void OnClick(View v);
		}

		public interface IOnTouchListener
		{
			bool OnTouch(View v, MotionEvent e);
		}

		public interface IOnDragListener
		{
			bool OnDrag(View v, DragEvent e);
		}

		public class DragShadowBuilder
		{
			public DragShadowBuilder(View view) { View = view; }

			public View View { get; }
		}
	}

	public class ViewGroup : View
	{
		private readonly List<View> _children = new List<View>();

		public ViewGroup(Context context) : base(context) { }

		public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int ChildCount => _children.Count;

		public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

		/// <summary>Stand-in: the children on screen (visibility aside); a pager gives only its current page.</summary>
		public virtual IEnumerable<View> ShownChildren => _children;

		public void AddView(View child) => AddView(child, -1);

		public virtual void AddView(View child, int index)
		{
			if (child.Parent != null)
				throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			if (child.LayoutParameters == null)
				child.LayoutParameters = new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
			child.Parent = this;
			_children.Insert(index < 0 ? _children.Count : index, child);
			if (IsAttachedToWindow)
				ViewTreeObserver.RequestLayout();
		}

		public void RemoveView(View child)
		{
			if (_children.Remove(child))
				child.Parent = null;
		}

		public void RemoveViews(int start, int count)
		{
			foreach (var child in _children.Skip(start).Take(count).ToList())
				RemoveView(child);
		}

		public void RemoveAllViews() => RemoveViews(0, _children.Count);

		internal virtual LayoutParams GenerateLayoutParams(XmlAttributeSet attrs) => new MarginLayoutParams(attrs);

		internal override View FindByName(string name)
		{
			if (base.FindByName(name) != null)
				return this;
			foreach (var child in _children)
			{
				var found = child.FindByName(name);
				if (found != null)
					return found;
			}
			return null;
		}

		internal override IEnumerable<View> Descendants()
		{
			yield return this;
			foreach (var child in _children.ToList())
				foreach (var view in child.Descendants())
					yield return view;
		}

		public class LayoutParams
		{
			public const int MatchParent = -1;
			public const int FillParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			internal LayoutParams(XmlAttributeSet a) : this(Size(a.Get("layout_width")), Size(a.Get("layout_height"))) { }

			private static int Size(string text) => text == null || text == "wrap_content" ? WrapContent : text == "match_parent" || text == "fill_parent" ? MatchParent : (int)ResourceTable.Dimension(text);

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height) { }

			internal MarginLayoutParams(XmlAttributeSet a) : base(a)
			{
				var margin = a.Get("layout_margin");
				int M(string side) => (int)ResourceTable.Dimension(a.Get(side) ?? margin);
				SetMargins(M("layout_marginLeft"), M("layout_marginTop"), M("layout_marginRight"), M("layout_marginBottom"));
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
			}
		}
	}

	/// <summary>
	/// Global layout listeners run in a layout pass: after the current UI work, for views that are
	/// attached to a window. A pass is asked for when a listener is added or a view is attached.
	/// </summary>
	public class ViewTreeObserver
	{
		private static readonly List<ViewTreeObserver> Observers = new List<ViewTreeObserver>();
		private readonly View _view;
		private readonly List<IOnGlobalLayoutListener> _listeners = new List<IOnGlobalLayoutListener>();

		internal ViewTreeObserver(View view) { _view = view; }

		/// <summary>
		/// Always true here, while Android reports false once the observer has died.
		/// </summary>
		public bool IsAlive => true;

		public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
		{
			_listeners.Add(listener);
			if (!Observers.Contains(this))
				Observers.Add(this);
			RequestLayout();
		}

		public void RemoveOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
		{
			_listeners.Remove(listener);
		}

		internal static void RequestLayout()
		{
			if (Observers.Count == 0)
				return;
			Looper.MainLooper.PostOnce(Observers, () =>
			{
				Observers.RemoveAll(o => o._listeners.Count == 0);
				foreach (var observer in Observers.Where(o => o._view.IsAttachedToWindow).ToList())
					foreach (var listener in observer._listeners.ToList())
						listener.OnGlobalLayout();
			});
		}

		public interface IOnGlobalLayoutListener
		{
			void OnGlobalLayout();
		}
	}

	public class LayoutInflater
	{
		private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();

		private static readonly Dictionary<string, string> JavaPackages = new Dictionary<string, string>
		{
			{ "android.support.v7.widget.", "Android.Support.V7.Widget." },
			{ "android.support.v4.view.", "Android.Support.V4.View." },
			{ "android.support.v4.widget.", "Android.Support.V4.Widget." },
			{ "android.support.design.widget.", "Android.Support.Design.Widget." },
			{ "android.support.percent.", "Android.Support.Percent." },
			{ "android.widget.", "Android.Widget." },
			{ "android.view.", "Android.Views." },
		};

		private readonly Context _context;

		private LayoutInflater(Context context) { _context = context; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			return Inflate(ResourceTable.Layout(resource).Root, root, attachToRoot);
		}

		private View Inflate(System.Xml.Linq.XElement element, ViewGroup root, bool attachToRoot)
		{
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(element, root);
				return root;
			}
			var view = Build(element, root);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		private View Build(System.Xml.Linq.XElement element, ViewGroup parent)
		{
			var attrs = new XmlAttributeSet(element);
			if (element.Name.LocalName == "include")
			{
				var layout = attrs.Get("layout") ?? throw new InflateException("<include> without a layout");
				var included = ResourceTable.Layout(layout.Substring(layout.IndexOf('/') + 1)).Root;
				var child = Build(included, parent);
				if (attrs.Get("id") != null)
					child.IdName = attrs.Get("id").Substring(attrs.Get("id").IndexOf('/') + 1);
				if (attrs.Get("layout_width") != null && parent != null)
					child.LayoutParameters = parent.GenerateLayoutParams(attrs);
				return child;
			}
			var type = Resolve(element.Name.LocalName);
			View view;
			try
			{
				view = (View)Activator.CreateInstance(type, _context, (IAttributeSet)attrs);
			}
			catch (Exception e)
			{
				throw new InflateException("Binary XML file: Error inflating class " + element.Name.LocalName, e is System.Reflection.TargetInvocationException ? e.InnerException : e);
			}
			view.LayoutParameters = parent != null ? parent.GenerateLayoutParams(attrs) : new ViewGroup.MarginLayoutParams(attrs);
			if (view is ViewGroup group)
				AddChildren(element, group);
			return view;
		}

		private void AddChildren(System.Xml.Linq.XElement element, ViewGroup group)
		{
			foreach (var child in element.Elements())
			{
				if (child.Name.LocalName == "merge")
					AddChildren(child, group);
				else
					group.AddView(Build(child, group));
			}
		}

		private static Type Resolve(string name)
		{
			lock (Types)
			{
				if (Types.TryGetValue(name, out var cached))
					return cached;
				var candidates = new List<string>();
				if (!name.Contains('.'))
				{
					candidates.Add("Android.Widget." + name);
					candidates.Add("Android.Views." + name);
				}
				else
				{
					foreach (var package in JavaPackages.Where(p => name.StartsWith(p.Key)))
						candidates.Add(package.Value + name.Substring(package.Key.Length));
					candidates.Add(name);
				}
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
				{
					foreach (var candidate in candidates)
					{
						// Matches names case-insensitively, while Android class names are
						// case-sensitive.
						var type = assembly.GetType(candidate, false, true);
						if (type != null && typeof(View).IsAssignableFrom(type))
							return Types[name] = type;
					}
				}
				throw new InflateException("Binary XML file: Error inflating class " + name + " (no such view class)");
			}
		}
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		string Title { get; }
		Drawable Icon { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		IMenuItem SetIcon(int iconRes);
		IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
		IMenuItem SetVisible(bool visible);
		IMenuItem SetEnabled(bool enabled);
	}

	public interface IMenu
	{
		IMenuItem Add(string title);
		IMenuItem Add(int groupId, int itemId, int order, string title);
		void Clear();
		int Size();
		IMenuItem GetItem(int index);
		IMenuItem FindItem(int id);
	}

	internal class Menu : IMenu
	{
		private readonly List<IMenuItem> _items = new List<IMenuItem>();

		public IMenuItem Add(string title) => Add(0, 0, 0, title);

		/// <summary>
		/// Group id and order are ignored, so items keep insertion order, while Android sorts them
		/// by order.
		/// </summary>
		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItem(itemId, title);
			_items.Add(item);
			return item;
		}

		public void Clear() => _items.Clear();
		public int Size() => _items.Count;
		public IMenuItem GetItem(int index) => _items[index];
		public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

		private class MenuItem : IMenuItem
		{
			public MenuItem(int id, string title)
			{
				ItemId = id;
				Title = title;
			}

			public int ItemId { get; }
			public string Title { get; }
			public Drawable Icon { get; private set; }
			public bool IsVisible { get; private set; } = true;
			public bool IsEnabled { get; private set; } = true;

			public IMenuItem SetIcon(int iconRes)
			{
				Icon = new Drawable { Source = "@drawable/" + ResourceTable.Name("Drawable", iconRes) };
				return this;
			}

			/// <summary>
			/// Ignores the flags, which Android applies to the action bar.
			/// </summary>
			public IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum) => this;

			public IMenuItem SetVisible(bool visible)
			{
				IsVisible = visible;
				return this;
			}

			public IMenuItem SetEnabled(bool enabled)
			{
				IsEnabled = enabled;
				return this;
			}
		}
	}

	/// <summary>
	/// Has no Inflate method, unlike Android's MenuInflater.
	/// </summary>
	public class MenuInflater
	{
	}
}
