/*
 * Builds a graph of foreign-key links between tables from a Schema and turns it into an import
 * order. Parse adds an edge for each column that names both FKTable and FKColumn, pointing from
 * the referencing table to the referenced one, and keeps every table schema by name.
 * GetDependencies then walks depth-first from tables that nothing references, emitting referenced
 * tables before the tables that point at them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class DependencyTree
	{
		/// <summary>
		/// Nodes are created on demand by GetNode, so a table with no foreign-key link in either
		/// direction never gets a node.
		/// </summary>
		private Dictionary<string, DependencyTreeNode> _nodes;

		public DependencyTree()
		{
			_nodes = new Dictionary<string, DependencyTreeNode>();
		}

		public static DependencyTree Parse(Schema schema)
		{
			var ret = new DependencyTree();

			var tables = new Dictionary<string, TableSchema>();

			// Create the graph nodes from the table schemas.
			foreach (var table in schema.Tables)
			{
				tables.Add(table.Name, table);

				foreach (var column in table.Columns)
				{
					if (!string.IsNullOrEmpty(column.FKTable) && !string.IsNullOrEmpty(column.FKColumn))
					{
						ret.AddDependency(table.Name, column.FKTable);
					}
				}
			}

			ret.Tables = new ReadOnlyDictionary<string, TableSchema>(tables);

			return ret;
		}

		public ReadOnlyDictionary<string, TableSchema> Tables { get; set; }

		public void AddDependency(string parentTable, string childTable)
		{
			var parent = GetNode(parentTable);
			var child = GetNode(childTable);

			// A table that references itself needs no other table first, and a link to itself
			// would make the walk endless.
			if (parent == child)
				return;

			// The Contains checks keep a repeated link, such as two columns pointing at the same
			// table, from adding a second edge.
			if (!parent.Children.Contains(child))
			{
				parent.Children.Add(child);
			}

			if (!child.Parents.Contains(parent))
			{
				child.Parents.Add(parent);
			}
		}

		public List<DependencyTreeNode> GetDependencies()
		{
			var nodes = new List<DependencyTreeNode>();

			var rootNodes = new List<DependencyTreeNode>();
			foreach (var node in _nodes.Values)
			{
				// A node with no parents is a table no other table references. For example, Orders
				// with an FK to Customers makes Orders the root, and the walk emits Customers,
				// then Orders.
				if (node.Parents.Count == 0)
				{
					rootNodes.Add(node);
				}
			}

			foreach (var rootNode in rootNodes)
			{
				dfsRecursive(nodes, rootNode);
			}

			return nodes;
		}

		private void dfsRecursive(List<DependencyTreeNode> nodes, DependencyTreeNode node)
		{
			foreach (var child in node.Children)
			{
				dfsRecursive(nodes, child);
			}

			// Post-order: children are added first, and the Contains check drops a table already
			// reached through another path.
			if (!nodes.Contains(node))
			{
				nodes.Add(node);
			}
		}

		private DependencyTreeNode GetNode(string tableName)
		{
			if (_nodes.ContainsKey(tableName))
			{
				return _nodes[tableName];
			}

			var node = new DependencyTreeNode(tableName);
			_nodes.Add(tableName, node);

			return node;
		}
	}
}
