/*
 * Server-side program search. SearchCommand passes the entered text to Search, which builds a
 * ChannelPost carrying the key and the Is_All flag. Search posts that ChannelPost as JSON under a
 * loading dialog and deserializes the reply into Program objects. The results are grouped by
 * GroupForSearch and published through ProgramGroup. An empty reply shows a notice and leaves
 * ProgramGroup empty.
 */
using Acr.UserDialogs;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LichTiViVN.ViewModels
{
    public class SearchProgramAdvViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts true and is copied into each request, so searches cover everything until a
        /// binding sets Is_All to false.
        /// </summary>
        private bool is_All = true;
        private ObservableCollection<Grouping<string, Program>> programGroup = new ObservableCollection<Grouping<string, Program>>();
        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get
            {
                // The command is created on first access and then reused. The async lambda runs as
                // fire-and-forget, so the caller does not wait for the search to finish.
                return _searchCommand ?? (_searchCommand = new Command<string>(async (text) =>
                {
                    await Search(text);
                }));
            }
        }

        public ObservableCollection<Grouping<string, Program>> ProgramGroup
        {
            get { return programGroup; }
            set { SetProperty(ref programGroup, value); }
        }

        public bool Is_All
        {
            get { return is_All; }
            set { SetProperty(ref is_All, value); }
        }

        public SearchProgramAdvViewModel()
        {

        }

        private async Task Search(string key)
        {
            var modelPost = new ChannelPost();
            modelPost.Key = key;
            modelPost.Is_All = is_All;
            // The provider, parent provider, channel and Ident00 filters are all fixed at zero.
            // Only Key and Is_All vary between requests, and dateTime and Is_LoadProgram keep
            // their defaults.
            modelPost.NhaCungCapId = "0";
            modelPost.NhaCungCapParentId = "0";
            modelPost.ChannelId = 0;
            modelPost.Ident00 = "0";

            var dialogs = UserDialogs.Instance;
            dialogs.ShowLoading("Đang tải dữ liệu");
          
            var json = JsonConvert.SerializeObject(modelPost);

            var c = new StringContent(json, Encoding.UTF8, "application/json");

            string data = await Helper.PostURI(new Uri(Contants.UrlContant.GetProgramsSearch), c);
            dialogs.HideLoading();
            //Neu API tra du lieu ve rong thi hien thong bao
            // neu co du lieu thi convert du lieu ra List model, tao List Group
            List<Models.Program> model;
            // Both an empty body and an empty JSON array count as no results. In that case the
            // user is alerted and an empty list is grouped, which clears any earlier results.
            if (data == "" || data == "[]")
            {
                model = new List<Models.Program>();
                await Application.Current.MainPage.DisplayAlert("Thông báo", "Xin lỗi! Không có chương trình hoặc chưa được cập nhật", "OKE");
            }
            else
            {
                model = JsonConvert.DeserializeObject<List<Models.Program>>(data);
            }

            // Results are grouped by each program's GroupForSearch value rather than by channel.
            // Group order follows the first appearance of each key in the reply.
            IEnumerable<Grouping<string, Models.Program>> programGrouping = from program in model
                                                                            group program by program.GroupForSearch into searchGroup
                                                                            select new Grouping<string, Models.Program>(searchGroup.Key, searchGroup);
            if (programGrouping == null)
            {
                programGrouping = new ObservableCollection<Grouping<string, Models.Program>>();
            }
            ProgramGroup = new ObservableCollection<Grouping<string, Models.Program>>(programGrouping);
        }
    }
}
