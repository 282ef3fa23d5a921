/*
 * Shows one channel's programme schedule grouped by day and lets the user mark the channel as a
 * favourite in App.Database, reload the schedule for another date from the server, and share a
 * programme or add a calendar reminder for it. The constructor builds the first grouping from the
 * channel's own programmes, and DtePicker_DateSelected later replaces it with the server's list
 * for the picked date. The favourite toggle changes the shared _channel object in place
 * (Is_Favorite, FavoriteId), so the next toggle sees the new state. _is_LoadProgram is the inverse
 * of whether the date picker is shown; it blocks date reloads and is saved with a favourite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using LichTiViVN.Db;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using LichTiViVN.Views.DataTemplates;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Xamarin.Essentials;
using LichTiViVN.Ads;
using LichTiViVN.Selectors;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using LichTiViVN.ViewModels;

namespace LichTiViVN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListProgram : ContentPage
    {
        /// <summary>
        /// Channel on display; the toolbar handler flips its Is_Favorite and FavoriteId directly,
        /// so any other holder of this object sees the change.
        /// </summary>
        Channel _channel;
        /// <summary>
        /// True when the date picker frame is hidden; DtePicker_DateSelected then returns at once,
        /// and the value is copied into a saved favourite row.
        /// </summary>
        bool _is_LoadProgram = false;
        /// <summary>
        /// Copied into ChannelDb.NhaCungCapName when the channel is saved as a favourite.
        /// </summary>
        string _NhaCungCapName;
        /// <summary>
        /// Kept as a string because it is sent as-is in the schedule request, and converted with
        /// Convert.ToInt32 only when a favourite is saved, where a null value becomes 0.
        /// </summary>
        string _NhaCungCapParentId;
        bool _is_Load;
        /// <summary>
        /// Is_ShowDate drives both the date frame's visibility and whether date changes reload the
        /// schedule; date is the picker's starting value.
        /// </summary>
        public ListProgram(Channel data, bool Is_ShowDate, DateTime date, string NhaCungCapParentId, bool is_Load = false)
        {
            InitializeComponent();
            // These platform-specific settings apply only on iOS.
            On<iOS>().SetLargeTitleDisplay(LargeTitleDisplayMode.Always);
            On<iOS>().SetPrefersHomeIndicatorAutoHidden(true);
            On<iOS>().SetUseSafeArea(true);
            _channel = data;
            _NhaCungCapParentId = NhaCungCapParentId;
            Title = data.name;
            frameDate.IsVisible = Is_ShowDate;
            // Showing the date picker is what allows reloading by date, so the two flags are set
            // from the same argument.
            _is_LoadProgram = !Is_ShowDate;
            dtePicker.Date = date;
            dtePicker.Format = "dd/MM/yyyy";
            BindingContext = data;

            // LINQ grouping keeps groups in the order their ShowTimeDate key first appears; three
            // programmes over two days give two groups, the first holding the first two programmes
            // if they share a day.
            var programGrouping = from program in data.programs
                                  group program by program.ShowTimeDate into dayGroup
                                  select new Grouping<string, Program>(dayGroup.Key, dayGroup);
            lstProgram.ItemsSource = programGrouping;
            // The selector decides per programme which of the two item templates is used.
            lstProgram.ItemTemplate = new ProgramDataTemplateSelector()
            {
                ValidTemplate = new DataTemplate(typeof(ProgramItemTempalte)),
                InvalidTemplate = new DataTemplate(typeof(ProgramItemTempalte2))
            };
            // With no programmes, a centred bold message is shown as the list header in place of
            // rows, and separators are hidden so no empty lines appear.
            if (data.programs.Count == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    lstProgram.SeparatorVisibility = SeparatorVisibility.None;
                    lstProgram.Header = new StackLayout
                    {
                        Children =
                        {
                            new Label
                            {
                                Text = "Đang cập nhật dữ liệu.", Margin = new Thickness(10), FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center
                            }
                        }
                    };
                });
            }
            // The star icon reflects the current favourite state: star.png when favourite,
            // star2.png when not.
            var item = new ToolbarItem();
            if (data.Is_Favorite)
                item.IconImageSource = ImageSource.FromFile("star.png");
            else
                item.IconImageSource = ImageSource.FromFile("star2.png");
            // The handler casts sender back to this ToolbarItem to swap the icon after a toggle.
            item.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(item);
        }

        /// <summary>
        /// Toggles the favourite state stored in App.Database, on the channel and in the toolbar
        /// icon.
        /// </summary>
        async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (_channel.Is_Favorite)
            {
                var action = await DisplayActionSheet("Bỏ yêu thích kênh này ?", "Đóng", "Bỏ yêu thích");
                // Only the destructive button removes the favourite; cancelling or dismissing the
                // sheet returns other text and nothing changes.
                if (action == "Bỏ yêu thích")
                {
                    // FavoriteId is the row ID stored when the channel was favourited, so the row
                    // is looked up by it before deletion.
                    var model = await App.Database.GetChannelAsync(_channel.FavoriteId);
                    await App.Database.DeleteChannelAsync(model);
                    _channel.Is_Favorite = false;
                    ((ToolbarItem)sender).IconImageSource = ImageSource.FromFile("star2.png");
                    await DisplayAlert("Thông báo", "Đã bỏ yêu thích kênh này", "Đóng");
                }

            }
            else
            {
                // The favourite row copies channel data plus this page's provider fields so the
                // channel can be reopened later.
                var modelDb = new ChannelDb();
                modelDb.ChannelId = _channel.id;
                modelDb.ChannelName = _channel.name;
                modelDb.ChannelCode = _channel.ChannelCode;
                modelDb.Is_LoadProgram = _is_LoadProgram;
                modelDb.NhaCungCapId = _channel.nhaCungCapId;
                modelDb.NhaCungCapName = _NhaCungCapName;
                modelDb.NhaCungCapParentId = Convert.ToInt32(_NhaCungCapParentId);
                modelDb.image = _channel.image;
                modelDb.Ident00 = _channel.ident00;
                await App.Database.SaveChannelAsync(modelDb);
                _channel.Is_Favorite = true;
                // modelDb.ID is read after the save so a later unfavourite can find this exact
                // row.
                _channel.FavoriteId = modelDb.ID;
                ((ToolbarItem)sender).IconImageSource = ImageSource.FromFile("star.png");
                await DisplayAlert("Thông báo", "Đã yêu thích kênh này", "Đóng");
            }
        }
        async void DtePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Pages opened without a date picker keep their initial programme list.
            if (_is_LoadProgram)
                return;
            // The loading overlay stays up for the whole request and is hidden before the list is
            // updated.
            var dialog = UserDialogs.Instance;
            dialog.ShowLoading("Đang tải dữ liệu");
            var model = new ChannelPost();
            model.NhaCungCapParentId = _NhaCungCapParentId;
            // The request always sends NhaCungCapId as "0" and Is_LoadProgram as false; the
            // channel and the newly picked date identify the schedule.
            model.NhaCungCapId = "0";
            model.Is_LoadProgram = false;
            model.dateTime = e.NewDate;
            model.Ident00 = _channel.ident00;
            model.ChannelId = _channel.id;
            String content = JsonConvert.SerializeObject(model);
            HttpContent c = new StringContent(content, Encoding.UTF8, "application/json");
            var uri = new Uri(Contants.UrlContant.GetListProgramsUrl);

            // An empty response string is treated as an empty schedule; otherwise the body is
            // parsed as a JSON list of programmes.
            var data = await Helper.PostURI(uri, c);
            var programs = new List<Program>();
            if (data != "")
                programs = JsonConvert.DeserializeObject<List<Program>>(data);
            dialog.HideLoading();
            // When the day has no programmes the list is emptied and the header message is added;
            // when it has programmes, an earlier header message is removed.
            if (programs.Count == 0)
            {
                Device.BeginInvokeOnMainThread(() =>
            {
                // The old day's rows are cleared so they do not stay under the "no data" header.
                lstProgram.ItemsSource = new List<Grouping<string, Program>>();
                lstProgram.SeparatorVisibility = SeparatorVisibility.None;
                lstProgram.Header = new StackLayout
                {
                    Children =
                        {
                            new Label
                            {
                                Text = "Đang cập nhật dữ liệu.", Margin = new Thickness(10), FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center
                            }
                        }
                };
            });
            }
            else
            {
                // Same day grouping as the constructor, so both paths lay out the list the same
                // way.
                var programGrouping = from program in programs
                                      group program by program.ShowTimeDate into dayGroup
                                      select new Grouping<string, Program>(dayGroup.Key, dayGroup);
                Device.BeginInvokeOnMainThread(() =>
                {
                    lstProgram.ItemsSource = programGrouping;
                    // Removing the header clears a "no data" message left from an earlier empty
                    // day.
                    lstProgram.Header = null;
                    lstProgram.SeparatorVisibility = SeparatorVisibility.Default;
                });
            }
        }
        /// <summary>
        /// ItemSelected also fires when the selection is cleared, in which case item is null and
        /// nothing is shown.
        /// </summary>
        async void LstProgram_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The cast also yields null for anything that is not a Program, which likewise
            // returns.
            var item = e.SelectedItem as Program;
            if (item == null)
                return;
            // The text joins channel name, programme name and showing time (day/month/year
            // hour:minute) with " - ", and is used both as the sheet title and as the shared text.
            var mess = _channel.name + " - " + item.name + " - " + item.showingTime.ToString("dd/MM/yyyy HH:mm");
            // The action sheet returns the chosen button's text, so the branches compare against
            // the exact button labels.
            var result = await DisplayActionSheet(mess, "Hủy bỏ", "Chia sẻ", "Thêm nhắc nhở");
            if (result == "Chia sẻ")
            {
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = mess,
                    Title = "Share Text"
                });
                // An interstitial ad is shown after the share sheet is closed.
                DependencyService.Get<IAdInterstitial>().ShowAd();
            }
            else if (result == "Thêm nhắc nhở")
            {
                // Any exception from the permission or calendar calls is caught and reported with
                // one generic alert.
                try
                {
                    // An already granted permission skips the request and goes straight to the
                    // else branch.
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Calendar);
                    if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Calendar))
                        {
                            await DisplayAlert("Cần quyền truy cập", "Cần quyền truy cập vào lịch để tạo nhắc nhở", "OK");
                            await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Calendar);
                        }
                        // The request returns a dictionary keyed by permission; only the Calendar
                        // entry is acted on.
                        var dicResult = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Calendar);
                        foreach (var data in dicResult)
                        {
                            if (data.Key == Permission.Calendar && data.Value == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            {
                                // The calendar named after the channel is reused, or created for
                                // the first reminder.
                                var calendar = (await CrossCalendars.Current.GetCalendarsAsync()).FirstOrDefault(x => x.Name == "Xem Tivi kênh " + _channel.name) ?? await CrossCalendars.Current.CreateCalendarAsync("Xem Tivi kênh " + _channel.name);
                                // The event starts at the programme's showing time and lasts one
                                // hour, with an alert 10 minutes before; a programme at 20:00
                                // gives an event from 20:00 to 21:00 and an alert at 19:50.
                                var calevent = new CalendarEvent();
                                calevent.Location = "Chỗ nào có Tivi :)))";
                                calevent.Name = "Xem Tivi kênh " + _channel.name;
                                calevent.Start = item.showingTime;
                                calevent.End = item.showingTime.AddHours(1);
                                calevent.Description = "Xem " + item.name + " trên kênh " + _channel.name;
                                var reminder = new CalendarEventReminder();
                                reminder.Method = CalendarReminderMethod.Alert;
                                reminder.TimeBefore = TimeSpan.FromMinutes(10);
                                calevent.Reminders = new List<CalendarEventReminder> { reminder };
                                // The event is saved into the channel's calendar found or created
                                // just above.
                                await CrossCalendars.Current.AddOrUpdateEventAsync(calendar, calevent);
                                await DisplayAlert("Thông báo", "Đã thêm sự kiện và nhắc nhở", "Ok");
                                DependencyService.Get<IAdInterstitial>().ShowAd();
                            }
                            else if (data.Key == Permission.Calendar && data.Value != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                            {
                                // A denied or otherwise non-granted calendar permission ends with
                                // this alert and no event is created.
                                await DisplayAlert("Không có quyền", "Không có quyền truy cập lịch, không thể tạo nhắc nhở :(", "OK");
                            }
                        }

                    }
                    else
                    {
                        // Same reminder creation as the request path, run when permission was
                        // already granted.
                        var calendar = (await CrossCalendars.Current.GetCalendarsAsync()).FirstOrDefault(x => x.Name == "Xem Tivi kênh " + _channel.name) ?? await CrossCalendars.Current.CreateCalendarAsync("Xem Tivi kênh " + _channel.name);
                        var calevent = new CalendarEvent();
                        calevent.Location = "Chỗ nào có Tivi :)))";
                        calevent.Name = "Xem Tivi kênh " + _channel.name;
                        calevent.Start = item.showingTime;
                        calevent.End = item.showingTime.AddHours(1);
                        calevent.Description = "Xem " + item.name + " trên kênh " + _channel.name;
                        var reminder = new CalendarEventReminder();
                        reminder.Method = CalendarReminderMethod.Alert;
                        reminder.TimeBefore = TimeSpan.FromMinutes(10);
                        calevent.Reminders = new List<CalendarEventReminder> { reminder };
                        await CrossCalendars.Current.AddOrUpdateEventAsync(calendar, calevent);
                        await DisplayAlert("Thông báo", "Đã thêm sự kiện và nhắc nhở", "Ok");
                        DependencyService.Get<IAdInterstitial>().ShowAd();
                    }
                }
                catch (Exception)
                {
                    // Failures in any step, including calendar lookup or creation, end here
                    // without a partial success message.
                    await DisplayAlert("Thông báo", "Không thể tạo nhắc nhở", "OK");
                }
            }

        }
    }
}
