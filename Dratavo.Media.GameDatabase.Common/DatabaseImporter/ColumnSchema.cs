/*
 * Describes one column of an imported table: its name, its SQL type text, and an optional foreign
 * key given as FKTable plus FKColumn. It can translate the type through a small lookup kept per
 * source database.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public class ColumnSchema
	{
		private static Dictionary<string, string> MsSqlDataTypeMapping;
		private static Dictionary<string, string> MySqlDataTypeMapping;

		static ColumnSchema()
		{
			MsSqlDataTypeMapping = new Dictionary<string, string>();
			MsSqlDataTypeMapping.Add("nvarchar(max)", "nvarchar(4000)");

			MySqlDataTypeMapping = new Dictionary<string, string>();
		}

		public ColumnSchema()
		{
		}

		public string Name { get; set; }
		public string Type { get; set; }
		public string FKTable { get; set; }
		public string FKColumn { get; set; }

		/// <summary>
		/// Looks up the lowercased Type in the map for dbType, returning the mapped text or else
		/// Type exactly as written. For example, MsSql with "NVARCHAR(MAX)" gives "nvarchar(4000)",
		/// while the MySql map is empty, so MySql types come back unchanged.
		/// </summary>
		public string GetSQLiteType(DatabaseType dbType)
		{
			Dictionary<string, string> typeMapping = null;
			switch (dbType)
			{
				case DatabaseType.MsSql:
					typeMapping = MsSqlDataTypeMapping;
					break;
				case DatabaseType.MySql:
					typeMapping = MySqlDataTypeMapping;
					break;
			}

			if (typeMapping == null)
				return Type;

			return typeMapping.ContainsKey(Type.ToLower()) ? typeMapping[Type.ToLower()] : Type;
		}
	}
}
