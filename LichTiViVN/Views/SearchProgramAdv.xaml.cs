/*
 * A search results page shows TV programs in a grouped list, with the constructor binding a new
 * SearchProgramAdvViewModel and building the group headers. Tapping a program opens an action
 * sheet that can share a text line about the program or add a calendar event with an alert. Two
 * check boxes, is_all and is_not_all, are kept opposite to each other, and both handlers write the
 * resulting choice into the view model's Is_All.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LichTiViVN.ViewModels;
using LichTiViVN.Models;
using Xamarin.Essentials;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;

namespace LichTiViVN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProgramAdv : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and reused by both check box handlers, so Is_All is
        /// always set on the same object the page is bound to.
        /// </summary>
        SearchProgramAdvViewModel model;
        public SearchProgramAdv()
        {
            InitializeComponent();
            Title = "TÌM KIẾM";
            model = new SearchProgramAdvViewModel();
            BindingContext = model;
            // Headers use each group's Key, so the bound items are groups that expose a Key
            // property.
            lstView.GroupDisplayBinding = new Binding("Key");
            lstView.GroupHeaderTemplate = new DataTemplate(() =>
            {
                Label lbl = new Label()
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                lbl.SetBinding(Label.TextProperty, "Key");
                lbl.FontAttributes = FontAttributes.Bold;
                lbl.FontSize = 22;
                lbl.BackgroundColor = Color.FromHex("#db7734");
                lbl.TextColor = Color.White;
                lbl.Margin = new Thickness(5, 10);
                return new ViewCell
                {
                    View = lbl
                };
            });
        }

        async void LstView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as Program;
            // One string serves as the sheet title and the shared text, with the time as
            // day/month/year and 24-hour hours:minutes.
            string mess = item.channel.name + " - " + item.name + " - " + item.showingTime.ToString("dd/MM/yyyy HH:mm");
            // The result is the text of the tapped button, so matching is by exact string, and
            // cancelling or dismissing matches neither branch and does nothing.
            string result = await DisplayActionSheet(mess, "Hủy bỏ", "Chia sẻ", "Thêm nhắc nhở");
            if (result == "Chia sẻ")
            {
                await Share.RequestAsync(new ShareTextRequest
                {
                    Text = mess,
                    Title = "Share Text"
                });
            }
            else if (result == "Thêm nhắc nhở")
            {
                try
                {
                    // The calendar named after the channel is reused, or created for the first
                    // reminder.
                    var calendar = (await CrossCalendars.Current.GetCalendarsAsync()).FirstOrDefault(x => x.Name == "Xem Tivi kênh " + item.channel.name) ?? await CrossCalendars.Current.CreateCalendarAsync("Xem Tivi kênh " + item.channel.name);
                    var calevent = new CalendarEvent();
                    calevent.Location = "Chỗ nào có Tivi :)))";
                    calevent.Name = "Xem Tivi kênh " + item.channel.name;
                    calevent.Start = item.showingTime;
                    // The event always lasts one hour from the showing time.
                    calevent.End = item.showingTime.AddHours(1);
                    calevent.Description = "Xem " + item.name + " trên kênh " + item.channel.name;

                    // The alert fires ten minutes early, so a program showing at 20:00 alerts at
                    // 19:50.
                    var reminder = new CalendarEventReminder()
                    {
                        Method = CalendarReminderMethod.Alert,
                        TimeBefore = TimeSpan.FromMinutes(10)
                    };
                    calevent.Reminders = new List<CalendarEventReminder> { reminder };

                    await CrossCalendars.Current.AddOrUpdateEventAsync(calendar, calevent);

                    await DisplayAlert("Thông báo", "Đã thêm sự kiện và nhắc nhở", "Ok");
                }
                catch (Exception)
                {
                    // No calendar permission, or the calendar store failed.
                    await DisplayAlert("Thông báo", "Không thể tạo nhắc nhở", "OK");
                }
            }
        }

        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Setting the other box raises its handler, which sets this box to the value it
            // already has, so the back-and-forth stops there.
            is_not_all.IsChecked = !e.Value;
            model.Is_All = e.Value;
        }

        void Is_not_all_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            is_all.IsChecked = !e.Value;
            // Is_All is the inverse of this box, so checking it sets Is_All to false.
            model.Is_All = !e.Value;
        }
    }
}
