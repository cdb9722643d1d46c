/*
 * Builds an SQL SELECT for one table from GUI filter fields plus extra restraints. GenerateSql
 * joins the pieces in a fixed order: the column list, the table, joins from ForeignKeys, a WHERE
 * of valid restraints combined with AND, GROUP BY the table's ID, a descending ORDER BY, and a
 * 1000-row limit. The Groups list is stored as given, so field edits made elsewhere show up in the
 * next query.
 */
using Dratavo.Media.Common;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dratavo.Media.GameDatabase.Common.Filters
{
	public class FieldFilter
	{
		/// <summary>
		/// When true, selected columns get positional aliases such as title1, column2 or image1,
		/// numbered from one within each prefix.
		/// </summary>
		public bool Aliased = true;

		public List<FieldGroup> Groups { get; private set; }

		public List<IFieldRestraint> Restraints { get; private set; }

		public string Table { get; private set; }

		public List<ForeignKey> ForeignKeys { get; set; }

		public List<string> TitleColumnNames { get; set; }

		public List<string> ColumnsColumnNames { get; set; }

		public List<string> ColorsColumnNames { get; set; }

		public List<string> ImageColumnNames { get; set; }

		public List<IDatabaseColorMap> ColorMaps { get; set; }

		public List<string> OrderByColumnNames { get; set; }

		/// <summary>
		/// This leaves Groups, ForeignKeys, the column lists and OrderByColumnNames null, but
		/// GenerateSql reads all of them; Groups can be set through AddRestraints.
		/// </summary>
		public FieldFilter(string table)
		{
			Table = table;
			Restraints = new List<IFieldRestraint>();
		}

		public FieldFilter(string table, List<ForeignKey> foreignKeys, string[] titleColumnNames, string[] columnNames,
			string[] colorColumnNames, string[] imageColumnNames, List<IDatabaseColorMap> colorMaps)
		{
			Groups = new List<FieldGroup>();

			Table = table;
			ForeignKeys = foreignKeys;
			// The arrays are copied into new lists, and a null array throws ArgumentNullException.
			TitleColumnNames = new List<string>(titleColumnNames);
			ColumnsColumnNames = new List<string>(columnNames);
			ColorsColumnNames = new List<string>(colorColumnNames);
			ImageColumnNames = new List<string>(imageColumnNames);
			ColorMaps = colorMaps;
			Restraints = new List<IFieldRestraint>();
			OrderByColumnNames = new List<string>();
		}

		/// <summary>
		/// Determines if this filter has any valid paramaters to check with.
		/// </summary>
		/// <returns>True if this filter will get at least one row from the database.</returns>
		public bool HasActiveFilters()
		{
			// Only group fields are checked; restraints added through AddRestraint are not
			// counted.
			return Groups.SelectMany(g => g.Fields).Any(f => f.Restraint != null && f.Restraint.Valid);
		}

		public void AddRestraints(List<FieldGroup> groups)
		{
			// This replaces any earlier groups rather than appending to them.
			Groups = groups;
		}

		public void AddRestraint(IFieldRestraint restraint)
		{
			Restraints.Add(restraint);
		}

		public void ResetRestraints()
		{
			// Only group fields are cleared; the extra Restraints list keeps its values.
			foreach (var group in Groups)
			{
				foreach (var field in group.Fields)
				{
					field.Clear();
				}
			}
		}

		public string GenerateSql()
		{
			// For example: SELECT Games.ID,Games.Name AS title1 FROM Games LEFT JOIN Platforms ON
			// Games.PlatformID = Platforms.ID WHERE ... GROUP BY Games.ID ORDER BY Games.Year DESC
			// LIMIT 1000;
			return string.Format("SELECT {0} FROM {1}{2}{3}{4}{5} LIMIT 1000;", GetColumns(), Table, GetJoinClause(), GetWhereClause(), " GROUP BY " + Table + ".ID", GetOrderByClause());
		}

		private string GetColumns()
		{
			// This falls back to * when there are no title or plain column names, even if color or
			// image names are set.
			if (TitleColumnNames.Count > 0 || ColumnsColumnNames.Count > 0)
			{
				List<string> columns = new List<string>();

				// The table's ID is always the first column and is never aliased.
				columns.Add(Table + ".ID");

				AddColumnStrings(ref columns, TitleColumnNames, "title");
				AddColumnStrings(ref columns, ColumnsColumnNames, "column");
				AddColumnStrings(ref columns, ColorsColumnNames, "color");
				AddColumnStrings(ref columns, ImageColumnNames, "image");

				return string.Join(",", columns);
			}
			return "*";
		}

		private void AddColumnStrings(ref List<string> columnContainer, List<string> columnNames, string asPrefix)
		{
			for (int i = 0; i < columnNames.Count; i++)
			{
				if (Aliased)
				{
					columnContainer.Add(string.Format("{0} AS {1}{2}", columnNames[i], asPrefix, i + 1));
				}
				else
				{
					columnContainer.Add(columnNames[i]);
				}
			}
		}

		private string GetJoinClause()
		{
			List<string> joinClauses = new List<string>();

			foreach (ForeignKey key in ForeignKeys)
			{
				string join = string.Empty;

				// Outer becomes LEFT OUTER, and each clause reads JOIN ForeignTable ON LocalColumn
				// = ForeignTable.ForeignColumn.
				if (key.Join == ForeignKey.JoinType.Left)
				{
					join = "LEFT ";
				}
				else if (key.Join == ForeignKey.JoinType.Inner)
				{
					join = "INNER ";
				}
				else if (key.Join == ForeignKey.JoinType.Outer)
				{
					join = "LEFT OUTER ";
				}

				joinClauses.Add(string.Format("{3}JOIN {1} ON {0} = {1}.{2}", key.LocalColumn, key.ForeignTable, key.ForeignColumn, join));
			}

			// The leading space keeps the joins apart from the table name.
			return joinClauses.Count > 0 ? " " + string.Join(" ", joinClauses) : string.Empty;
		}

		private string GetWhereClause()
		{
			List<IFieldRestraint> restraints = new List<IFieldRestraint>();

			foreach (FieldGroup group in Groups)
			{
				foreach (Field field in group.Fields)
				{
					if (field.Restraint != null && field.Restraint.Valid)
					{
						restraints.Add(field.Restraint);
					}
				}
			}

			foreach (IFieldRestraint restraint in Restraints)
			{
				// A valid group field wins over an extra restraint on the same column, and the
				// else branch logs both skipped duplicates and invalid restraints. SingleOrDefault
				// throws if two collected restraints already share the column.
				if (restraints.SingleOrDefault(x => x.DatabaseColumnName == restraint.DatabaseColumnName) == null && restraint.Valid)
				{
					restraints.Add(restraint);
				}
				else
				{
					Logger.Info("Not adding restraint: " + restraint.WhereClause);
				}
			}

			if (restraints.Count > 0)
			{
				List<string> clauses = new List<string>();

				foreach (IFieldRestraint restraint in restraints)
				{
					if (restraint.Valid)
					{
						clauses.Add(restraint.WhereClause);
					}
				}

				if (clauses.Count > 0)
				{
					// Restraint clauses are inserted exactly as each restraint writes them.
					return " WHERE " + string.Join(" AND ", clauses);
				}
			}

			return string.Empty;
		}

		private string GetOrderByClause()
		{
			if (OrderByColumnNames.Count > 0)
			{
				StringBuilder orderBy = new StringBuilder();

				orderBy.Append(" ORDER BY ");
				// Every column sorts descending, so [Year, Name] gives " ORDER BY Year DESC,Name
				// DESC".
				orderBy.Append(string.Join(" DESC,", OrderByColumnNames));
				orderBy.Append(" DESC");

				return orderBy.ToString();
			}

			return string.Empty;
		}

		public class ForeignKey
		{
			public enum JoinType
			{
				Left,
				Inner,
				Outer,
			}

			public ForeignKey(string localColumn, string foreignTable, string foreignColumn, JoinType join = JoinType.Left)
			{
				LocalColumn = localColumn;
				ForeignTable = foreignTable;
				ForeignColumn = foreignColumn;
				Join = join;
			}

			public JoinType Join { get; set; }

			public string LocalColumn { get; set; }

			public string ForeignTable { get; set; }

			public string ForeignColumn { get; set; }
		}
	}
}
