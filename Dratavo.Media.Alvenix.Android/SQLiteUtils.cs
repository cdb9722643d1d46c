using System.IO;
using Dratavo.Media.GameDatabase.Common;
using PCLStorage;
using SQLite;

namespace Dratavo.Media.Alvenix.Common
{
    /// <summary>
    /// One connection, shared by every caller, to the database file that DatabaseHelper copies
    /// into the local storage folder.
    /// </summary>
    public class SQLiteUtils : DatabaseUtils.ISQLite
    {
        private SQLiteConnection _connection;

        public SQLiteConnection GetConnection(string databaseName)
        {
            lock (this)
            {
                if (_connection == null)
                {
                    var path = Path.Combine(FileSystem.Current.LocalStorage.Path, databaseName);
                    _connection = new SQLiteConnection(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
                }

                return _connection;
            }
        }
    }
}
