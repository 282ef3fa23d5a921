using SQLite;

namespace LichTiViVN.Db
{
    /// <summary>
    /// A favourite channel, one row of the local database.
    /// </summary>
    public class ChannelDb
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int ChannelId { get; set; }
        public string ChannelName { get; set; }
        public string ChannelCode { get; set; }
        public bool Is_LoadProgram { get; set; }
        public int NhaCungCapId { get; set; }
        public string NhaCungCapName { get; set; }
        public int NhaCungCapParentId { get; set; }
        public string image { get; set; }
        public string Ident00 { get; set; }

        /// <summary>
        /// The channel's name as the pages and templates bind it; stored as ChannelName.
        /// </summary>
        [Ignore]
        public string name => ChannelName;
    }
}
