/*
 * Request body for the program search: SearchProgramAdvViewModel fills an instance, serializes it
 * with Json.NET and posts it as the JSON search request.
 */
using LichTiViVN.Helpers;
using Newtonsoft.Json;
using System;

namespace LichTiViVN.ViewModels
{
    public class ChannelPost
    {
        public DateTime dateTime { get; set; }
        public string NhaCungCapParentId { get; set; }
        public string Ident00 { get; set; }
        public bool Is_LoadProgram { get; set; }
        public string NhaCungCapId { get; set; }
        public int ChannelId { get; set; }
        public string Key { get; set; }

        public bool Is_All { get; set; }
    }
}
