/*
 * A table's name and columns, whose foreign keys DependencyTree reads.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class TableSchema
	{
		public TableSchema()
		{
		}

		public string Name { get; set; }
		public List<ColumnSchema> Columns { get; set; }
	}
}
