// Stand-in for Android.Text, Android.Text.Style and Android.Text.Method: text is plain strings.
using System;
using System.Collections.Generic;
using Java.Lang;

namespace Android.Text
{
	/// <summary>
	/// Plain-string imitation of Android text classes; spans are only listed.
	/// </summary>
	public enum SpanTypes { ExclusiveExclusive = 33, InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveInclusive = 34 }

	public class SpannableString : ICharSequence
	{
		private readonly string _text;

		public SpannableString(string text) { _text = text ?? string.Empty; }

		public List<(object What, int Start, int End)> Spans { get; } = new List<(object, int, int)>();

		/// <summary>
		/// Ignores flags and skips Android's span bounds check.
		/// </summary>
		public void SetSpan(object what, int start, int end, SpanTypes flags) { Spans.Add((what, start, end)); }

		public override string ToString() => _text;
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
		{
			Text = text;
			Start = start;
			BeforeCount = before;
			AfterCount = after;
		}

		/// <summary>The new text; ToString() gives it as a string.</summary>
		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Text.Style
{
	public class ForegroundColorSpan
	{
		public ForegroundColorSpan(int color) { ForegroundColor = color; }

		public int ForegroundColor { get; }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod
	{
	}
}
