/*
 * Source database dialects whose column types GetSQLiteType can translate.
 */
namespace Dratavo.Media.GameDatabase.Common.DatabaseImporter
{
	public enum DatabaseType
	{
		MsSql,
		MySql
	}
}
