/*
 * A table's place in the foreign-key graph: Children are the tables it references, and Parents are
 * the tables that reference it.
 */
using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class DependencyTreeNode
	{
		public DependencyTreeNode(string tableName)
		{
			TableName = tableName;
			Parents = new List<DependencyTreeNode>();
			Children = new List<DependencyTreeNode>();
		}

		public string TableName { get; private set; }
		public List<DependencyTreeNode> Parents { get; private set; }
		public List<DependencyTreeNode> Children { get; private set; }
	}
}
