/*
 * Deserializes a JSON export into a Database and upserts its rows into SQLite. Parse takes tables
 * in the dependency tree's order first, then any tables the tree does not name, and passes each
 * one to InsertData. InsertData tries an UPDATE keyed on the row's ID column and falls back to an
 * INSERT. Progress is reported as rows done over the total row count of all tables.
 */
using Dratavo.Media.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SQLite;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class DataParser : BaseParser
	{
		public DataParser() : base()
		{
		}

		public static Database GetDatabase(string json)
		{
			return JsonConvert.DeserializeObject<Database>(json);
		}

		public static bool Parse(SQLiteConnection connection, Database db, DependencyTree tree, DatabaseUtils.ProgressUpdateEvent updateProgress)
		{
			string sql = string.Empty;
			try
			{
				int currentProgress = 0;
				// This is counted before any table is removed below, so the total covers every
				// table.
				int maxProgress = db.Data.Sum(x => x.Data.Count);

				List<DependencyTreeNode> tables = tree.GetDependencies();

				for (int i = 0; i < tables.Count; i++)
				{
					var node = tables[i];
					// Tables are matched by exact, case-sensitive name; a tree table with no data
					// is logged and skipped.
					TableData table = db.Data.FirstOrDefault(data => data.TableName == node.TableName);

					if (table == null)
					{
						Logger.Warn("Failed to find table from DependencyTree in the Database Data.");
						continue;
					}

					InsertData(connection, table, updateProgress, currentProgress, maxProgress);

					if (updateProgress != null)
					{
						currentProgress += table.Data.Count;
						updateProgress((float)currentProgress / maxProgress);
					}
					// Removing the handled table leaves db.Data holding only tables outside the
					// tree for the loop below, and it also changes the caller's Database.
					db.Data.Remove(table);
				}

				foreach (TableData table in db.Data)
				{
					// These tables continue the running total after the tree's tables.
					InsertData(connection, table, updateProgress, currentProgress, maxProgress);
					currentProgress += table.Data.Count;
				}

				return true;
			}
			catch (Exception ex)
			{
				Logger.Error("DataParser => Parse: Failed to insert into table(s). SQL: " + sql, ex, true);
				return false;
			}
		}
		/// <summary>
		/// Errors are logged and rethrown, so Parse's catch returns false and no further tables are
		/// processed. Per-row progress is (baseProgress + i) / maxProgress; for example, base 100,
		/// row 4 and total 400 give 0.26.
		/// </summary>
		private static void InsertData(SQLiteConnection connection, TableData table, DatabaseUtils.ProgressUpdateEvent updateProgress, float baseProgress, float maxProgress)
		{
			string sql = null;
			try
			{
				StringBuilder columns = new StringBuilder();
				StringBuilder values = new StringBuilder();
				StringBuilder setValues = new StringBuilder();

				int updated = 0;
				int inserted = 0;

				for (int i = 0; i < table.Data.Count; i++)
				{
					var dataRow = table.Data[i];

					setValues.Clear();
					columns.Clear();
					values.Clear();

					// A row without an ID key gets WHERE "ID" = '', which normally matches nothing
					// and so leads to an INSERT.
					string filterColumn = "ID";
					string filterValue = string.Empty;

					foreach (var column in dataRow)
					{
						// Null keys or values are left out of both statements, so an UPDATE keeps
						// that column's existing value.
						if (column.Key == null || column.Value == null)
							continue;

						string value = column.Value.Replace("'", "''");

						if (column.Key.Equals("ID", StringComparison.OrdinalIgnoreCase))
						{
							filterColumn = column.Key;
							filterValue = value;
						}

						columns.Append(QuoteIdentifier(column.Key));
						columns.Append(",");

						values.Append("'");
						values.Append(value);
						values.Append("',");

						setValues.Append(QuoteIdentifier(column.Key));
						setValues.Append("='");
						setValues.Append(value);
						setValues.Append("',");
					}

					string setClause = setValues.ToString().TrimEnd(',');

					// For a row {ID: 5, Name: O'Brien} in Games, this gives UPDATE "Games" SET
					// "ID"='5',"Name"='O''Brien' WHERE "ID" = '5'. Zero affected rows means the ID
					// is new.
					sql = string.Format("UPDATE {0} SET {1} WHERE {2} = '{3}';", QuoteIdentifier(table.TableName), setClause, QuoteIdentifier(filterColumn), filterValue);
					int affectedRows = connection.Execute(sql);
					if (affectedRows == 0)
					{
						var vals = values.ToString().TrimEnd(',');
						var cols = columns.ToString().TrimEnd(',');

						inserted++;
						sql = string.Format("INSERT INTO {0} ({1}) VALUES ({2});", QuoteIdentifier(table.TableName), cols, vals);
						affectedRows = connection.Execute(sql);
					}
					else
					{
						updated++;
					}

					// Any count other than one, such as an UPDATE that matches duplicate IDs, is
					// only logged and is not treated as a failure.
					if (affectedRows != 1)
					{
						Logger.Warn(string.Format("Database upsert affected {0} rows. Table Name: {1}, SQL: {2}", affectedRows, table.TableName, sql));
					}

					if (updateProgress != null)
					{
						updateProgress((baseProgress + i) / maxProgress);
					}
				}

				Logger.Info(string.Format("Table {0} Modified - Inserted: {1}, Updated: {2}", table.TableName, inserted, updated));
			}
			catch (Exception ex)
			{
				Logger.Error("Failed to insert data into table. SQL: " + sql, ex, true);
				throw;
			}
		}

		/// <summary>
		/// Wraps a name in double quotes and doubles any embedded ones, so a"b becomes "a""b"; null
		/// becomes an empty quoted name.
		/// </summary>
		private static string QuoteIdentifier(string name)
		{
			return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
		}
	}
}
