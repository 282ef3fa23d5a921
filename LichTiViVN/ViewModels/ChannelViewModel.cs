/*
 * Loads a provider's channel list for a given date from a web endpoint and flags the user's
 * favorite channels before exposing the list. Init starts reading favorites, posts the serialized
 * request and deserializes the reply, then awaits the favorites and matches them to channels by
 * id. The list property is assigned once, at the end, after any flags are set.
 */
using LichTiViVN.Db;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace LichTiViVN.ViewModels
{
    public class ChannelViewModel : BaseViewModel
    {
        private List<Channel> observableCollection;

        public ChannelViewModel()
        {
        }

        public List<Channel> ObservableCollection { get => observableCollection; set => SetProperty(ref observableCollection, value); }

        public async Task Init(string NhaCungCapParentId, string NhaCungCapId, bool Is_LoadProgram, DateTime date, string Ident00)
        {
            var model = new ChannelPost();
            model.NhaCungCapParentId = NhaCungCapParentId;
            model.NhaCungCapId = NhaCungCapId;
            model.Is_LoadProgram = Is_LoadProgram;
            model.dateTime = date;
            model.Ident00 = Ident00;

            // The favorites task is started before the HTTP post and awaited only after it, so the
            // two can overlap.
            var favoritesTask = Helper.GetListFavorite();

            var content = JsonConvert.SerializeObject(model);
            HttpContent httpContent = new StringContent(content, Encoding.UTF8, "application/json");
            var result = await Helper.PostURI(new Uri(Contants.UrlContant.GetListChannelsUrl), httpContent);
            var channels = JsonConvert.DeserializeObject<List<Channel>>(result);


            var favorites = await favoritesTask;

            // With no favorites, the matching loop is skipped and the channels are used as
            // received.
            if (favorites.Count == 0)
            {
                ObservableCollection = channels;
            }
            else
            {
                foreach (Channel item in channels)
                {
                    // A favorite matches when its ChannelId equals the channel id; if several
                    // match, the first one supplies FavoriteId.
                    var check = favorites.FirstOrDefault(x => x.ChannelId == item.id);
                    if (check != null)
                    {
                        item.Is_Favorite = true;
                        item.FavoriteId = check.ID;
                    }
                }

                ObservableCollection = channels;
            }


        }

    }
}
