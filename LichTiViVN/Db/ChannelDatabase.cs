/*
 * Wraps one SQLite-net async connection to the ChannelDb table. The constructor opens the file and
 * blocks until the table exists. Each method then hands back the library's own task to read all
 * rows, read one row by ID (null when no row matches), insert a row or delete one.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace LichTiViVN.Db
{
    public class ChannelDatabase
    {
        readonly SQLiteAsyncConnection database;

        public ChannelDatabase(string dbPath)
        {
            database = new SQLiteAsyncConnection(dbPath);
            database.CreateTableAsync<ChannelDb>().Wait();
        }

        public Task<List<ChannelDb>> GetChannelsAsync()
        {
            return database.Table<ChannelDb>().ToListAsync();
        }

        public Task<ChannelDb> GetChannelAsync(int id)
        {
            return database.Table<ChannelDb>().Where(i => i.ID == id).FirstOrDefaultAsync();
        }

        public Task<int> SaveChannelAsync(ChannelDb item)
        {
            return database.InsertAsync(item);
        }

        public Task<int> DeleteChannelAsync(ChannelDb item)
        {
            return database.DeleteAsync(item);
        }
    }
}
