using System;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// An IFieldRestraint that restricts the database column's value to exist within a range of values.
	/// </summary>
	/// <typeparam name="T">The type of values to be filtered.</typeparam>
	public class RangeRestraint<T> : IFieldRestraint where T : IComparable
	{
		#region Fields

		/// <summary>
		/// Separate set flags are needed because default(T), such as 0 for int, is a legitimate
		/// bound and cannot mark "unset".
		/// </summary>
		private bool _savedLowerSet = false;
		private bool _lowerSet = false;
		private bool _savedUpperSet = false;
		private bool _upperSet = false;

		private T _savedLowerBound;
		private T _lowerBound;

		private T _savedUpperBound;
		private T _upperBound;

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the lower value for this restraint.
		/// </summary>
		public T LowerBound
		{
			get { return _lowerBound; }
			set
			{
				_lowerSet = true;
				_lowerBound = value;
			}
		}

		/// <summary>
		/// Gets or sets the upper value for this restraint.
		/// </summary>
		public T UpperBound
		{
			get { return _upperBound; }
			set
			{
				_upperSet = true;
				_upperBound = value;
			}
		}

		/// <summary>
		/// Gets an indicator if this restraint is in a valid condition.
		/// </summary>
		public bool Valid { get { return _lowerSet && _upperSet; } }

		/// <summary>
		/// Gets the name of the table's column this restraint affects.
		/// </summary>
		public string DatabaseColumnName { get; private set; }

		/// <summary>
		/// Gets or sets an indicator if this restraint should be inverted.
		/// </summary>
		public bool Inverted { get; set; }

		/// <summary>
		/// Gets the string that should be inserted into the where clause that represents this restraint.
		/// </summary>
		public string WhereClause
		{
			get
			{
				// Bounds are written unquoted, which suits numeric T; BETWEEN is inclusive, so 3
				// and 7 match 3 through 7.
				return string.Format("{0} {3}BETWEEN {1} AND {2}", DatabaseColumnName, LowerBound, UpperBound,
					!Inverted ? string.Empty : "NOT ");
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a new instance of the restraint.
		/// </summary>
		public RangeRestraint(string fieldName, T lowerBound, T upperBound)
		{
			// Only this constructor checks ordering; bounds set later through the properties are
			// not compared.
			if (lowerBound.CompareTo(upperBound) > 0)
			{
				throw new ArgumentException("The lower bound cannot be greater than the upper bound.");
			}

			DatabaseColumnName = fieldName;
			LowerBound = lowerBound;
			UpperBound = upperBound;
		}

		/// <summary>
		/// Creates a new instance of the restraint.
		/// </summary>
		/// <param name="fieldName">The name of the column in the database to filter by.</param>
		public RangeRestraint(string fieldName)
		{
			DatabaseColumnName = fieldName;
		}

		#endregion

		#region IRestraint methods

		/// <summary>
		/// Clears all values in this restraint.
		/// </summary>
		public void Clear()
		{
			// Assigning through the properties sets the flags to true, so they must be reset
			// afterwards for Valid to turn false.
			LowerBound = default(T);
			UpperBound = default(T);

			_lowerSet = false;
			_upperSet = false;
		}

		/// <summary>
		/// Saves the current state so that future reverts return to this point.
		/// </summary>
		public void Save()
		{
			_savedLowerBound = _lowerBound;
			_savedUpperBound = _upperBound;
			_savedLowerSet = _lowerSet;
			_savedUpperSet = _upperSet;
		}

		/// <summary>
		/// Tells the filter to revert to the most recently saved status.
		/// </summary>
		public void Revert()
		{
			// Writes the backing fields directly so the saved set flags are restored rather than
			// forced to true by the property setters.
			_lowerBound = _savedLowerBound;
			_upperBound = _savedUpperBound;
			_lowerSet = _savedLowerSet;
			_upperSet = _savedUpperSet;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Gets the string that represents the state of this restraint.
		/// </summary>
		/// <returns>The string representation of the state of this restraint.</returns>
		public override string ToString()
		{
			return string.Format("{0}-{1}", LowerBound, UpperBound);
		}

		#endregion
	}
}
