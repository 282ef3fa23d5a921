using System;

namespace LichTiViVN.Models
{
    public class Program
    {
        public string name { get; set; }
        public string genres { get; set; }
        public DateTime showingTime { get; set; }
        public Channel channel { get; set; }

        public string ShowingTimeDisplay => showingTime.ToString("HH:mm");

        public string ShowTimeDate => showingTime.ToString("dd/MM/yyyy");

        /// <summary>
        /// The search tab's group: the channel and the day.
        /// </summary>
        public string GroupForSearch => channel?.name + " - " + ShowTimeDate;
    }
}
