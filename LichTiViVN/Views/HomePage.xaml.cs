/*
 * Shows the channels saved in the local database and opens program listings for them. The list is
 * reloaded each time the page appears, and a message is shown when it is empty. Selecting a
 * channel sends its provider and channel identifiers, with the current time, as JSON to a
 * favorite-programs endpoint. A loading dialog stays up during that request. The reply decides the
 * next page: the channel listing when no programs came back and the channel loads programs itself,
 * otherwise the program list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using LichTiViVN.Helpers;
using Acr.UserDialogs;
using LichTiViVN.Models;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using LichTiViVN.ViewModels;
using System.Net.Http;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using LichTiViVN.Db;

namespace LichTiViVN.Views
{
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();
            Title = "HOME";
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            
            // Reloading on every appearance makes channels added or removed elsewhere show up when
            // the user returns here.
            List<ChannelDb> data = await App.Database.GetChannelsAsync();
            

            lstChannel.ItemsSource = data;




            // The empty view is assigned only when this load finds no rows. It stays assigned
            // afterwards, and the CollectionView displays it only while ItemsSource is empty.
            if (data.Count == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Label lable = new Label
                    {
                        FontAttributes = FontAttributes.Italic,
                        Margin = 10,
                        HorizontalTextAlignment = TextAlignment.Center,
                        
                        Text = "Bạn chưa có kênh yêu thích nào."
                    };

                    // Tablets get a larger font, while other idioms keep the label's default size.
                    if (Device.Idiom == TargetIdiom.Tablet)
                    {
                        lable.FontSize = 28;
                    }
                    lstChannel.EmptyView = new StackLayout { Children = { lable } };

                });
            }
        }

        private async void LstChannel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Single selection means the first selected item is the tapped channel; a cleared
            // selection has none.
            var item = e.CurrentSelection.FirstOrDefault() as ChannelDb;
            if (item == null)
                return;

            var dialogs = UserDialogs.Instance;
            dialogs.ShowLoading("Đang tải dữ liệu");
            ChannelPost model = new ChannelPost();
            // The provider ids are sent as strings, while ChannelId and Ident00 are copied
            // unchanged.
            model.NhaCungCapParentId = item.NhaCungCapParentId.ToString();
            model.NhaCungCapId = item.NhaCungCapId.ToString();
            model.Is_LoadProgram = item.Is_LoadProgram;
            model.dateTime = DateTime.Now;
            model.Ident00 = item.Ident00;
            model.ChannelId = item.ChannelId;
            var jsonRequest = JsonConvert.SerializeObject(model);

            var content = new StringContent(jsonRequest, Encoding.UTF8, "application/json");

            var data = await Helper.PostURI(new Uri(Contants.UrlContant.GetProgramsChannelFavorite), content);

            List<Program> programs;
            // An empty reply is treated as no programs and is never passed to the deserializer.
            if (data == "")
            {
                programs = new List<Program>();
            }
            else
            {
                programs = JsonConvert.DeserializeObject<List<Program>>(data);
            }
            dialogs.HideLoading();

            // Example: zero programs with Is_LoadProgram false still goes to the program page
            // below, with an empty list.
            if (programs.Count == 0 && item.Is_LoadProgram == true)
            {
                var navPageChannels = new Xamarin.Forms.NavigationPage(new ListChannels(item.name, item.NhaCungCapParentId.ToString(), item.ChannelId.ToString(), item.Is_LoadProgram, item.Ident00));
                navPageChannels.On<iOS>().SetPrefersLargeTitles(true);
                // This replaces the Detail of the application's MainPage, so the channel listing
                // is not pushed onto this page's navigation stack.
                MainPage currentPage = (MainPage)Xamarin.Forms.Application.Current.MainPage;
                currentPage.Detail = navPageChannels;
                Xamarin.Forms.Application.Current.MainPage = currentPage;
            }
            else
            {
                var channel = new Channel();
                channel.programs = programs;
                channel.ChannelCode = item.ChannelCode;
                // The stored record's ID becomes FavoriteId, and Is_Favorite is set to true
                // because every row here comes from the saved channels.
                channel.FavoriteId = item.ID;
                channel.id = item.ChannelId;
                channel.ident00 = item.Ident00;
                channel.image = item.image;
                channel.Is_Favorite = true;
                channel.name = item.ChannelName;
                channel.nhaCungCapId = item.NhaCungCapId;

                ListProgram navPage = new ListProgram(channel, true, DateTime.Now, item.NhaCungCapParentId.ToString(), false);
                Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.SetPrefersLargeTitles(navPage, true);
                // Unlike the branch above, this pushes the program page onto this page's own
                // navigation stack.
                await Navigation.PushAsync(navPage);
            }
        }
    }
}
