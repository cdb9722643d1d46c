/*
 * Item decoration that splits a fixed pixel spacing between grid columns so every gap, including
 * the outer edges, ends up the same width.
 */
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Dratavo.Media.Common.Android.Adapters
{
	/// <summary>Even spacing (in pixels) around the items of a grid with spanCount columns.</summary>
	public class GridSpacingItemDecoration : RecyclerView.ItemDecoration
	{
		private readonly int _spanCount;
		private readonly int _spacing;

		public GridSpacingItemDecoration(int spanCount, int spacing)
		{
			_spanCount = spanCount;
			_spacing = spacing;
		}

		public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
		{
			var position = parent.GetChildAdapterPosition(view);
			// With spanCount 3 and spacing 12, columns 0, 1 and 2 get left/right insets 12/4, 8/8
			// and 4/12, so each inner gap adds up to 4 + 8 = 12.
			var column = position % _spanCount;

			outRect.Left = _spacing - column * _spacing / _spanCount;
			outRect.Right = (column + 1) * _spacing / _spanCount;
			// Only the first row gets top spacing; every item has bottom spacing, which forms the
			// gap between rows.
			outRect.Top = position < _spanCount ? _spacing : 0;
			outRect.Bottom = _spacing;
		}
	}
}
