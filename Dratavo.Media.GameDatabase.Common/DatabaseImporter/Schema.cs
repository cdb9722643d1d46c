/*
 * The list of table schemas that DependencyTree.Parse walks.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class Schema
	{
		public Schema()
		{
		}

		public List<TableSchema> Tables { get; set; }
	}
}
