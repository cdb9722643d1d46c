/*
 * Redraws itself whenever Percent or Color is set. OnDraw fits an oval to the canvas, inset on
 * every side by half the 8-pixel stroke so the stroke stays inside the view. It strokes the whole
 * arc in gray, then strokes part of the same arc in the chosen colour, reusing one Paint for both.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Dratavo.Media.Common.Android.Views
{
	/// <summary>A 270° arc filled by Percent (0 to 100) in Color over a light gray track.</summary>
	public class ArcProgressBar : View
	{
		private const float START_ANGLE = 135;
		private const float SWEEP_ANGLE = 270;
		private const float STROKE_WIDTH = 8;

		private readonly Paint _paint = new Paint();
		private int _percent;
		private Color _color = Color.Black;

		public ArcProgressBar(Context context) : base(context) { }

		public ArcProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public int Percent
		{
			get { return _percent; }
			set
			{
				_percent = value;
				Invalidate();
			}
		}

		public Color Color
		{
			get { return _color; }
			set
			{
				_color = value;
				Invalidate();
			}
		}

		protected override void OnDraw(Canvas canvas)
		{
			base.OnDraw(canvas);

			var inset = STROKE_WIDTH / 2;
			var oval = new RectF(inset, inset, canvas.Width - inset, canvas.Height - inset);
			_paint.SetStyle(Paint.Style.Stroke);
			_paint.StrokeWidth = STROKE_WIDTH;

			_paint.Color = Color.LightGray;
			canvas.DrawArc(oval, START_ANGLE, SWEEP_ANGLE, false, _paint);

			_paint.Color = _color;
			// Percent 50 sweeps 135°, half the track; values outside 0 to 100 are drawn as given.
			canvas.DrawArc(oval, START_ANGLE, SWEEP_ANGLE * _percent / 100f, false, _paint);
		}
	}
}
