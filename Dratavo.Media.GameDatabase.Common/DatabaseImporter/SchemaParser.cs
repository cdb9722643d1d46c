using System;
using System.Collections.Generic;
using System.Text;
using Dratavo.Media.Common;
using System.Linq;
using SQLite;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class SchemaParser : BaseParser
	{
		public SchemaParser() : base()
		{
		}

		/// <summary>
		/// Parses a <see cref="Schema"/> and inserting the parsed information into the specified database.
		/// </summary>
		/// <param name="connection">The database connection to be inserted into.</param>
		/// <param name="schema">The schema to be parsed.</param>
		/// <param name="tree">The table dependencies that decide the order tables are dropped and created in.</param>
		/// <param name="databaseType">The type of database the column types come from.</param>
		/// <returns><value>true</value> if successful, <value>false</value> if an error occured.</returns>
		public static bool Parse(SQLiteConnection connection, Schema schema, DependencyTree tree, DatabaseType databaseType = DatabaseType.MsSql)
		{
			try
			{
				// Tracks tables not yet created so that tables absent from the dependency order
				// are still created afterwards.
				Dictionary<string, TableSchema> remainingTables = new Dictionary<string, TableSchema>(tree.Tables);

				// Drops in reverse dependency order so dependent tables are removed before the
				// tables they depend on.
				for (int i = tree.GetDependencies().Count - 1; i >= 0; i--)
				{
					connection.Execute(string.Format("DROP TABLE IF EXISTS {0};", QuoteIdentifier(tree.GetDependencies()[i].TableName)));
				}

				foreach (DependencyTreeNode node in tree.GetDependencies())
				{
					TableSchema t = remainingTables[node.TableName];
					CreateTable(connection, t, databaseType);
					remainingTables.Remove(node.TableName);
				}

				foreach (TableSchema t in remainingTables.Values)
				{
					connection.Execute(string.Format("DROP TABLE IF EXISTS {0};", QuoteIdentifier(t.Name)));
					CreateTable(connection, t, databaseType);
				}

				return true;
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to parse schema.", ex, true);
				return false;
			}
		}

		/// <summary>
		/// Failures are logged and passed on, so Parse returns false when a single table fails to
		/// create.
		/// </summary>
		private static void CreateTable(SQLiteConnection connection, TableSchema table, DatabaseType databaseType)
		{
			string sql = null;
			try
			{
				StringBuilder columns = new StringBuilder();
				// Nothing is ever appended to constraints, so only the trailing comma on the
				// columns is trimmed.
				StringBuilder constraints = new StringBuilder();

				foreach (ColumnSchema column in table.Columns)
				{
					columns.Append(QuoteIdentifier(column.Name));
					columns.Append(" ");
					columns.Append(column.GetSQLiteType(databaseType));
					columns.Append(",");
				}

				string columnStr = columns.ToString();
				string constraintStr = constraints.ToString();

				if (string.IsNullOrEmpty(constraintStr))
				{
					columnStr = columnStr.TrimEnd(',');
				}
				else
				{
					columnStr += constraintStr.TrimEnd(',');
				}

					sql = string.Format("CREATE TABLE {0} ({1});", QuoteIdentifier(table.Name), columnStr);
					connection.Execute(sql);

					Logger.Info(string.Format("Created sql table {0}.", table.Name));
				}
			catch (Exception ex)
			{
				Logger.Error("Failed to create table. SQL: " + sql, ex, true);
				throw;
			}
		}

		private static string QuoteIdentifier(string name)
		{
			// Wraps a name in double quotes and doubles embedded quotes; a null name becomes "".
			return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
		}
	}
}
