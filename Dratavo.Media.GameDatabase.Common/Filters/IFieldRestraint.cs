namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// The overall WHERE clause for a specific database column. I.e. "(Cost >= 15 AND Cost <= 35)".
	/// </summary>
	public interface IFieldRestraint
	{
		/// <summary>
		/// When false, WhereClause should not be applied.
		/// </summary>
		bool Valid { get; }
		string DatabaseColumnName { get; }
		bool Inverted { get; set; }
		string WhereClause { get; }

		// Modifiers
		void Clear();
		/// <summary>
		/// Save and Revert work as a pair: Revert restores the last saved state.
		/// </summary>
		void Save();
		void Revert();
	}
}
