namespace Dratavo.Media.GameDatabase.Common.Filters
{
	/// <summary>
	/// Serves as an identifier for what type of data is to be restrained by a column.
	/// </summary>
	public class FieldType
	{
		/// <summary>
		/// Specifies that the column is an integer that will be filtered with a range filters.
		/// </summary>
		public const int RANGE_INT = 0;

		/// <summary>
		/// Specifies that the column is a text value that is not cosntrained to a specified number of values.
		/// </summary>
		public const int FREE_TEXT = 1;

		/// <summary>
		/// Specifies that the column is a boolean.
		/// </summary>
		public const int BOOLEAN = 2;

		/// <summary>
		/// Specifies that the column is a constrained text value.
		/// </summary>
		public const int ENUMERATION = 3;

		/// <summary>
		/// Specifies that the column is a constrained text value and there can be many selected.
		/// </summary>
		public const int MULTISELECT = 4;
	}
}
