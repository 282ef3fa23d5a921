/*
 * Lists channels for the given _NhaCungCapParentId and _NhaCungCapId, loaded by
 * ChannelViewModel.Init for a date and bound to lstChannel. The constructor keeps the page
 * arguments in fields and starts the first load in a background task, and a new date in dtePicker
 * repeats that load. Picking a channel opens ListProgram, and when _is_LoadProgram is false the
 * page first fetches that channel's programs. A HOME toolbar item swaps the MainPage detail for a
 * new HomeTabbedPage.
 */
using LichTiViVN.Views.DataTemplates;
using Acr.UserDialogs;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using LichTiViVN.ViewModels;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListChannels : ContentPage
    {
        ChannelViewModel model;
        private string _NhaCungCapParentId;
        private string _NhaCungCapId;
        private bool _is_LoadProgram;
        private string _ident00;
        public ListChannels(string title, string NhaCungCapParentId, string NhaCungCapId, bool Is_LoadProgram, string Ident00)
        {
            InitializeComponent();
            On<iOS>().SetLargeTitleDisplay(LargeTitleDisplayMode.Always);
            Title = title;
            _NhaCungCapParentId = NhaCungCapParentId;
            _NhaCungCapId = NhaCungCapId;
            _is_LoadProgram = Is_LoadProgram;
            // A null Ident00 becomes an empty string, so Init and later requests get a non-null
            // value.
            _ident00 = Ident00 ?? "";
            model = new ChannelViewModel();
            BindingContext = model;
            dtePicker.Date = DateTime.Now;
            dtePicker.Format = "dd/MM/yyyy";
            // The same flag shows the date picker and picks the item template with a program
            // count.
            frmDate.IsVisible = Is_LoadProgram;
            if (_is_LoadProgram)
                lstChannel.ItemTemplate = new DataTemplate(typeof(ChannelItemWithProgramCountTemplate));
            else
                lstChannel.ItemTemplate = new DataTemplate(typeof(ChannelItemTemplate));
            // Init runs off the main thread while a loading dialog shows. Hiding the dialog and
            // setting ItemsSource are posted back with BeginInvokeOnMainThread, since
            // Xamarin.Forms views must be updated on the main thread.
            Task.Factory.StartNew(async () =>
            {
                var dialogs = UserDialogs.Instance;
                dialogs.ShowLoading("Đang tải dữ liệu");
                await model.Init(_NhaCungCapParentId, _NhaCungCapId, _is_LoadProgram, dtePicker.Date, _ident00);
                Device.BeginInvokeOnMainThread(() =>
                {
                    dialogs.HideLoading();
                    lstChannel.ItemsSource = model.ObservableCollection;
                });
            });
            ToolbarItem item = new ToolbarItem
            {
                Text = "HOME",
            };

            item.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(item);
        }
        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // The cast expects the app's root page to be a MainPage. Any other root throws
            // InvalidCastException.
            MainPage mainPage = (MainPage)Xamarin.Forms.Application.Current.MainPage;
            mainPage.Detail = new Xamarin.Forms.NavigationPage(new HomeTabbedPage());
            Xamarin.Forms.Application.Current.MainPage = mainPage;
        }
        private async void LstChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection can be cleared, which makes CurrentSelection empty and item null; then
            // nothing opens.
            var item = e.CurrentSelection.FirstOrDefault() as Channel;
            if (item == null)
                return;
            if (_is_LoadProgram)
            {
                // With _is_LoadProgram set, no request is made here. The channel goes to
                // ListProgram as it came from the list.
                var detailPage = new ListProgram(item, false, dtePicker.Date, _NhaCungCapParentId,false);
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.SetPrefersLargeTitles(detailPage, true);
                await Navigation.PushAsync(detailPage);
            }
            else
            {
                IUserDialogs dialogs = UserDialogs.Instance;
                dialogs.ShowLoading("Đang tải dữ liệu");
                // The request covers one channel. NhaCungCapId is sent as "0" and Is_LoadProgram
                // as false, while the channel's own ident00 and id choose the programs for the
                // picker's date.
                var ChannelModel = new ChannelPost();
                ChannelModel.NhaCungCapParentId = _NhaCungCapParentId;
                ChannelModel.NhaCungCapId = "0";
                ChannelModel.Is_LoadProgram = false;
                ChannelModel.dateTime = dtePicker.Date;
                ChannelModel.Ident00 = item.ident00;
                ChannelModel.ChannelId = item.id;
                string jsonString = JsonConvert.SerializeObject(ChannelModel);
                HttpContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                var data = await Helper.PostURI(new Uri(Contants.UrlContant.GetListProgramsUrl), content);
                List<Program> programs;
                // An empty reply becomes an empty list instead of reaching the deserializer, so
                // the page opens with no programs.
                if (data == "")
                {
                    programs = new List<Program>();
                }
                else {
                    programs = JsonConvert.DeserializeObject<List<Program>>(data);
                }
                dialogs.HideLoading();
                // The fetched programs are stored on the selected Channel object itself before it
                // is passed on with true.
                item.programs = programs;
                var detailPage = new ListProgram(item, true, dtePicker.Date, _NhaCungCapParentId,false);
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.SetPrefersLargeTitles(detailPage, true);
                await Navigation.PushAsync(detailPage);
            }
        }

        private async void DtePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            var dialogs = UserDialogs.Instance;
            dialogs.ShowLoading("Đang tải dữ liệu");
            // This reloads for e.NewDate, the date just picked.
            await model.Init(_NhaCungCapParentId, _NhaCungCapId, _is_LoadProgram, e.NewDate, _ident00);
            Device.BeginInvokeOnMainThread(() =>
            {
                dialogs.HideLoading();
                lstChannel.ItemsSource = model.ObservableCollection;
            });
        }
    }
}
