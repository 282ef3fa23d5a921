using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using LichTiViVN.Db;

namespace LichTiViVN.Helpers
{
    public static class Helper
    {
        /// <summary>
        /// The response's body, or "" when the response is not a success.
        /// </summary>
        public static async Task<string> GetStringAsync(string uri)
        {
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(uri))
            {
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : "";
            }
        }

        /// <summary>
        /// Posts the content; the response's body, or "" when the response is not a success.
        /// </summary>
        public static async Task<string> PostURI(Uri uri, HttpContent content)
        {
            using (var client = new HttpClient())
            using (var response = await client.PostAsync(uri, content))
            {
                return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync() : "";
            }
        }

        public static Task<List<ChannelDb>> GetListFavorite()
        {
            return App.Database.GetChannelsAsync();
        }
    }
}
