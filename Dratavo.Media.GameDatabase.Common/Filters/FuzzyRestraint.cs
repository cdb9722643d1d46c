using System;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// An IFieldRestraint that allows partial matches.
	/// </summary>
	public class FuzzyRestraint : IFieldRestraint
	{
		/// <summary>
		/// Creates a new instance of the FuzzyRestraint class.
		/// </summary>
		/// <param name="columnName">The name of the column in the database to filter by.</param>
		public FuzzyRestraint(string columnName)
		{
			DatabaseColumnName = columnName;
		}

		/// <summary>
		/// Gets the value that the database value is to be fuzzily compared with.
		/// </summary>
		public string RestraintValue { get; set; }

		/// <summary>
		/// Gets an indicator if this restraint is in a valid condition.
		/// </summary>
		public bool Valid { get { return !string.IsNullOrEmpty(RestraintValue); } }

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
			// Wraps the value in % on both sides, so "fire" matches "Wildfire"; quotes are
			// doubled, while % and _ inside the value still act as LIKE wildcards.
			get { return string.Format("{0} {2}LIKE '%{1}%'", DatabaseColumnName, (RestraintValue ?? string.Empty).Replace("'", "''"), !Inverted ? string.Empty : "NOT "); }
		}

		private string SavedRestraintValue { get; set; }

		/// <summary>
		/// Clears all values in this restraint.
		/// </summary>
		public void Clear()
		{
			// Null and an empty string both leave the restraint invalid, so it drops out of the
			// where clause.
			RestraintValue = null;
		}

		/// <summary>
		/// Tells the filter to revert to the most recently saved status.
		/// </summary>
		public void Revert()
		{
			// The saved value is kept, so repeated reverts return to the same point.
			RestraintValue = SavedRestraintValue;
		}

		/// <summary>
		/// Saves the current state so that future reverts return to this point.
		/// </summary>
		public void Save()
		{
			SavedRestraintValue = RestraintValue;
		}

		/// <summary>
		/// Gets the string that represents the state of this restraint.
		/// </summary>
		/// <returns>The string representation of the state of this restraint.</returns>
		public override string ToString()
		{
			return RestraintValue;
		}
	}
}
