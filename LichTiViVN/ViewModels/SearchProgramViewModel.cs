/*
 * Time-based program listing with local filtering. GetData downloads programs once, groups them by
 * channel name and caches the full list in programTemp. After that, SearchCommand filters only
 * that cache, so searching before GetData has succeeded shows nothing new. Both paths replace
 * ProgramGroup with a fresh collection instead of editing the bound one.
 */
using Acr.UserDialogs;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Linq;
using Xamarin.Forms;

namespace LichTiViVN.ViewModels
{
    public class SearchProgramViewModel : BaseViewModel
    {
        private ObservableCollection<Grouping<string, Program>> programGroup = new ObservableCollection<Grouping<string, Program>>();
        
        /// <summary>
        /// Holds the last successfully loaded list. Search reads it as its only data source.
        /// </summary>
        private List<Models.Program> programTemp;
        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                // Search is synchronous, so each command execution rebuilds ProgramGroup right
                // away.
                return _searchCommand ?? (_searchCommand = new Command<string>((text) =>
                {
                    Search(text);
                }));
            }
        }

        public ObservableCollection<Grouping<string, Program>> ProgramGroup
        {
            get { return programGroup; }
            set { SetProperty(ref programGroup, value); }
        }

        public SearchProgramViewModel()
        {

        }

        /// <summary>
        /// Filters locally without a server call. Before GetData has loaded data, programTemp is
        /// still null and there is nothing to filter.
        /// </summary>
        private void Search(string key)
        {
            if (programTemp == null)
                return;
            if (!string.IsNullOrEmpty(key))
            {
                // Programs with a null name or null genres are dropped before matching. The name
                // match is an ordinal, case-sensitive substring test, so key "Phim" matches the
                // name "Phim truyện" but not "phim". Every kept program must have a non-null
                // channel, since channel.name is the group key.
                IEnumerable<Grouping<string, Models.Program>> programGrouping = from program in programTemp
                                                                where program.name != null && program.genres != null
                                                                where program.name.Contains(key) || program.genres.Contains(key)
                                                                group program by program.channel.name into channelGroup
                                                                select new Grouping<string, Models.Program>(channelGroup.Key, channelGroup);

                ProgramGroup = new ObservableCollection<Grouping<string, Models.Program>>(programGrouping);
            }
            else
            {
                // A null or empty key restores the full channel grouping of the cache. Unlike the
                // filtered branch, this includes programs with a null name or null genres.
                IEnumerable<Grouping<string, Models.Program>> programGrouping = from program in programTemp
                                                                                group program by program.channel.name into channelGroup
                                                                                select new Grouping<string, Models.Program>(channelGroup.Key, channelGroup);

                ProgramGroup = new ObservableCollection<Grouping<string, Models.Program>>(programGrouping);
            }
        }

        /// <summary>
        /// Meant to run before searching, because it is the only shown code that fills programTemp.
        /// </summary>
        public async Task GetData()
        {
            var dialogs = UserDialogs.Instance;
            dialogs.ShowLoading("Đang tải dữ liệu");
            string uri = Contants.UrlContant.GetProgramsByTime;
            var content = await Helper.GetStringAsync(uri);
            dialogs.HideLoading();

            // An empty reply returns early and leaves both ProgramGroup and the cache as they
            // were.
            if (content == "" || content == "[]")
            {
                return;
            }
            List<Models.Program> model = JsonConvert.DeserializeObject<List<Models.Program>>(content);


            IEnumerable<Grouping<string, Models.Program>> programGrouping = from program in model
                                                                            group program by program.channel.name into channelGroup
                                                                            select new Grouping<string, Models.Program>(channelGroup.Key, channelGroup);

            ProgramGroup = new ObservableCollection<Grouping<string, Models.Program>>(programGrouping);
            // The cache is updated only after the grouped collection has been built from the same
            // list, so both hold the same data.
            programTemp = model;

        }
    }
}
