/*
 * Holds one channel as the lists show it: its ids, name and image, its provider's id, the
 * programmes loaded with it, and whether it is a favourite along with its favourite row's id.
 * ProgramCount gives 0 when no programmes were loaded.
 */
using System.Collections.Generic;

namespace LichTiViVN.Models
{
    public class Channel
    {
        public int id { get; set; }
        public string name { get; set; }
        public string image { get; set; }
        public string ident00 { get; set; }
        public int nhaCungCapId { get; set; }
        public string ChannelCode { get; set; }
        public List<Program> programs { get; set; }
        public bool Is_Favorite { get; set; }
        public int FavoriteId { get; set; }

        /// <summary>
        /// The number of programmes loaded with the channel.
        /// </summary>
        public int ProgramCount => programs?.Count ?? 0;
    }
}
