// Stand-in for Android.Widget: widgets keep their state (text, hint, image, checked, progress,
// selection) and raise their events as Android does; nothing is drawn or measured.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
	/// <summary>
	/// Widgets hold their state as plain properties, which a constructor fills from layout
	/// attributes through XmlAttributeSet and ResourceTable when it is given one. Events are raised
	/// from property setters: TextView on every Text set, CompoundButton on a change of Checked,
	/// and Spinner through a post to the main looper.
	/// </summary>
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public LinearLayout(Context context) : base(context) { }

		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Orientation = (attrs as XmlAttributeSet)?.Get("orientation") == "vertical" ? Vertical : Horizontal;
		}

		public int Orientation { get; set; }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }

			public float Weight { get; set; }
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context) : base(context) { }
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class TextView : View
	{
		private string _text = string.Empty;

		public TextView(Context context) : base(context) { }

		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (!(attrs is XmlAttributeSet a))
				return;
			_text = ResourceTable.Text(a.Get("text")) ?? string.Empty;
			Hint = ResourceTable.Text(a.Get("hint"));
			InputType = a.Get("inputType");
			var color = ResourceTable.Color(a.Get("textColor"));
			if (color != null)
				CurrentTextColor = color.Value;
			TextSize = ResourceTable.Dimension(a.Get("textSize"));
		}

		/// <summary>Setting it raises TextChanged at once, as Android's setText does.</summary>
		public string Text
		{
			get => _text;
			set
			{
				var before = _text.Length;
				_text = value ?? string.Empty;
				TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, before, _text.Length));
			}
		}

		/// <summary>
		/// Each read builds a fresh SpannableString of the plain text, and the setter keeps only
		/// ToString(), so styling is lost, unlike Android, which keeps the spans of the text it was
		/// given.
		/// </summary>
		public ICharSequence TextFormatted
		{
			get => new SpannableString(_text);
			set => Text = value?.ToString();
		}

		public string Hint { get; set; }

		/// <summary>The layout's android:inputType ("textPassword", "number"), or null.</summary>
		public string InputType { get; set; }

		public int CurrentTextColor { get; private set; } = Color.Black;

		public float TextSize { get; private set; }

		public IMovementMethod MovementMethod { get; set; }

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public void SetTextColor(Color color) { CurrentTextColor = color; }

		/// <summary>
		/// The unit is ignored and the size is kept as given, unlike Android, which converts it by
		/// the unit so that TextSize reads back in pixels.
		/// </summary>
		public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
	}

	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public override bool HandlesTaps => true;
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class CompoundButton : Button
	{
		private bool _checked;

		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			_checked = (attrs as XmlAttributeSet)?.Get("checked") == "true";
		}

		/// <summary>CheckedChange is raised only when the state changes.</summary>
		public bool Checked
		{
			get => _checked;
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public void Toggle() { Checked = !Checked; }

		public override bool HandlesTaps => true;

		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			return true;
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }

			public bool IsChecked { get; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			ImageSource = (attrs as XmlAttributeSet)?.Get("src") ?? (attrs as XmlAttributeSet)?.Get("srcCompat");
		}

		/// <summary>Stand-in: the image shown, as "@drawable/name" or a URL; null for none.</summary>
		public string ImageSource { get; set; }

		public Color? ColorFilter { get; private set; }

		public void SetImageResource(int resId) { ImageSource = "@drawable/" + ResourceTable.Name("Drawable", resId); }

		public void SetImageDrawable(Android.Graphics.Drawables.Drawable drawable) { ImageSource = drawable?.ToString(); }

		public void SetColorFilter(Color color, PorterDuff.Mode mode) { ColorFilter = color; }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ProgressBar : View
	{
		private int _progress;

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			if (!(attrs is XmlAttributeSet a))
				return;
			Indeterminate = a.Get("indeterminate") == "true" || a.Get("style")?.Contains("Horizontal") != true;
			if (int.TryParse(a.Get("max"), out var max))
				Max = max;
			if (int.TryParse(a.Get("progress"), out var progress))
				_progress = progress;
		}

		public bool Indeterminate { get; set; }

		/// <summary>
		/// Lowering Max leaves a larger Progress as it is in this stub, unlike Android, whose
		/// setMax also lowers the progress to the new maximum.
		/// </summary>
		public int Max { get; set; } = 100;

		public int Progress
		{
			get => _progress;
			// This clamps to 0..Max even while Indeterminate, unlike Android, which ignores
			// setProgress in indeterminate mode.
			set => _progress = Math.Max(0, Math.Min(Max, value));
		}

		public Android.Graphics.Drawables.Drawable ProgressDrawable { get; } = new Android.Graphics.Drawables.Drawable();
	}

	public interface ISpinnerAdapter
	{
		int Count { get; }
		object GetItem(int position);
	}

	public abstract class BaseAdapter : ISpinnerAdapter
	{
		public abstract int Count { get; }
		public abstract object GetItem(int position);
	}

	public class ArrayAdapter : BaseAdapter
	{
		private readonly IList _objects;

		public ArrayAdapter(Context context, int textViewResourceId, IList objects) { _objects = objects; }

		public override int Count => _objects.Count;

		public override object GetItem(int position) => _objects[position];
	}

	public class AdapterView : ViewGroup
	{
		public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	/// <summary>
	/// Reports its selection (the first one too) with ItemSelected after the current UI work, and
	/// only when it differs from the last one reported.
	/// </summary>
	public class Spinner : AdapterView
	{
		private ISpinnerAdapter _adapter;
		private int _reported = -1;

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ISpinnerAdapter Adapter
		{
			get => _adapter;
			set
			{
				_adapter = value;
				_reported = -1;
				SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1;
				PostReport();
			}
		}

		public int SelectedItemPosition { get; private set; } = -1;

		public object SelectedItem => SelectedItemPosition >= 0 ? _adapter.GetItem(SelectedItemPosition) : null;

		public override bool HandlesTaps => true;

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		public void SetSelection(int position)
		{
			SelectedItemPosition = _adapter != null && position >= 0 && position < _adapter.Count ? position : -1;
			PostReport();
		}

		private void PostReport()
		{
			Looper.MainLooper.PostOnce((this, "report"), () =>
			{
				if (SelectedItemPosition == _reported || SelectedItemPosition < 0)
					return;
				_reported = SelectedItemPosition;
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, _reported, _reported));
			});
		}
	}
}
