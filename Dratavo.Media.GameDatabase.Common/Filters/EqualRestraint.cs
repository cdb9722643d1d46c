using System;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// An IFieldRestraint that will be equal to a single value.
	/// </summary>
	/// <typeparam name="T">The type of value to be filtered by.</typeparam>
	public class EqualRestraint<T> : IFieldRestraint
	{
		/// <summary>
		/// Gets an indicator if this restraint is valid for selecting rows.
		/// </summary>
		public bool Valid { get { return RestraintValue != null && _set; } }

		/// <summary>
		/// Gets the value the value of the field is to be compared against.
		/// </summary>
		public T RestraintValue { get { return _restraintValue; } set { _restraintValue = value; _set = true; } }

		private T _restraintValue;
		// A value type such as bool is never null, so whether a value was given is kept apart.
		private bool _set;
		private bool _savedSet;

		/// <summary>
		/// Gets the database column name this restraint is to be applied to.
		/// </summary>
		public string DatabaseColumnName { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating if this restraint should be inverted in the generated where clause.
		/// </summary>
		public bool Inverted { get; set; }

		/// <summary>
		/// Gets the string that should be inserted into the where clause that represents this restraint.
		/// </summary>
		public string WhereClause
		{
			get
			{
				// Single quotes are doubled so a value such as O'Brien stays one SQL string
				// literal; a null value compares against an empty string, though Valid excludes
				// that case from queries.
				string value = RestraintValue == null ? string.Empty : RestraintValue.ToString().Replace("'", "''");
				if (Inverted)
				{
					// The value is always quoted, so a bool restraint compares the column against
					// the text 'True' or 'False' produced by ToString.
					return string.Format("{0} <> '{1}'", DatabaseColumnName, value);
				}
				return string.Format("{0} = '{1}'", DatabaseColumnName, value);
			}
		}

		private T SavedRestraintValue { get; set; }

		/// <summary>
		/// Creates a new instance of the equal restraint class.
		/// </summary>
		/// <param name="fieldName">The name of the field in the database table to be filtered.</param>
		/// <param name="restraintValue">The value that the database value is to be compared against.</param>
		public EqualRestraint(string fieldName, T restraintValue)
		{
			DatabaseColumnName = fieldName;
			RestraintValue = restraintValue;
		}

		/// <summary>
		/// Creates a new instance of the equal restraint class.
		/// </summary>
		/// <param name="fieldName">The name of the field in the datbase table to be filtered.</param>
		public EqualRestraint(string fieldName)
		{
			DatabaseColumnName = fieldName;
		}

		/// <summary>
		/// Clears all values in this restraint.
		/// </summary>
		public void Clear()
		{
			// Valid is false afterwards for a value type such as bool too.
			RestraintValue = default(T);
			_set = false;
		}

		/// <summary>
		/// Tells the filter to revert to the most recently saved status.
		/// </summary>
		public void Revert()
		{
			// The saved value is kept, so repeated reverts return to the same point.
			RestraintValue = SavedRestraintValue;
			_set = _savedSet;
		}

		/// <summary>
		/// Saves the current state so that future reverts return to this point.
		/// </summary>
		public void Save()
		{
			SavedRestraintValue = RestraintValue;
			_savedSet = _set;
		}

		/// <summary>
		/// Gets the string that represents the state of this restraint.
		/// </summary>
		/// <returns>The string representation of the state of this restraint.</returns>
		public override string ToString()
		{
			// Throws if RestraintValue is null, which is the state after the name-only constructor
			// with a reference type.
			return RestraintValue.ToString();
		}
	}
}
