/*
 * Shows a grouped list of TV programmes from a view model and lets the user share a programme or
 * add it to the device calendar. The constructor creates the view model, binds it to the page and
 * builds the group header template. Each time the page appears, OnAppearing awaits GetData and
 * then either shows a notice header or restores the normal list look. Tapping a row builds one
 * text line that serves as both the action sheet title and the shared text. It also feeds the
 * calendar entries, which go into one calendar per channel.
 */
using LichTiViVN.ViewModels;
using LichTiViVN.Views.DataTemplates;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchProgram : ContentPage
    {
        /// <summary>
        /// Created once per page; it is both the BindingContext and the object reloaded on every
        /// appearance.
        /// </summary>
        SearchProgramViewModel model;
        public SearchProgram()
        {
            InitializeComponent();
            this.Title = "C.TRÌNH ĐANG - SẮP PHÁT SÓNG";
            model = new SearchProgramViewModel();
            this.BindingContext = model;
            // Each group must expose a Key property, used both as the group's display text and by
            // the header label below.
            lstView.GroupDisplayBinding = new Binding("Key");
            // The factory runs once per header, so each group gets its own label bound to that
            // group's Key.
            lstView.GroupHeaderTemplate = new DataTemplate(() => {

                Label label = new Label();
                label.VerticalTextAlignment = TextAlignment.Center;
                label.SetBinding(Label.TextProperty, "Key");
                label.FontAttributes = FontAttributes.Bold;
                label.FontSize = 22;
                label.BackgroundColor =  Color.FromHex("#db7734");
                label.TextColor = Color.White;
                label.Margin = new Thickness(5, 10);

                return new ViewCell { View = label };
            });
        }
        /// <summary>
        /// Runs on every appearance, so returning to the page reloads data before the header state
        /// is decided.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await model.GetData();
            // An empty ProgramGroup after loading shows a notice as the list header instead of
            // rows; rows loaded later remove it.
            if (model.ProgramGroup.Count == 0)
            {
                // List changes are queued on the main thread, whichever thread the await resumed
                // on.
                Device.BeginInvokeOnMainThread(() =>
                {
                    lstView.SeparatorVisibility = SeparatorVisibility.None;
                    lstView.Header = new StackLayout() { Children = { new Label() { Text = "Đang cập nhật dữ liệu.", FontAttributes = FontAttributes.Bold, Margin=new Thickness(10), VerticalTextAlignment = TextAlignment.Center, HorizontalTextAlignment = TextAlignment.Center } } };
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Clears any notice left by an earlier empty load.
                    lstView.SeparatorVisibility = SeparatorVisibility.Default;
                    lstView.Header = null;
                });
            }

        }
        private async void LstView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as LichTiViVN.Models.Program;
            // Format is channel, programme, then day/month/year and 24-hour time, e.g. "A - B -
            // dd/MM/yyyy 20:00".
            string mess = item.channel.name + " - " + item.name + " - " + item.showingTime.ToString("dd/MM/yyyy HH:mm");
            // The result is the tapped button's text, so the branches compare exact strings;
            // cancelling matches neither and does nothing.
            var result = await this.DisplayActionSheet(mess, "Hủy bỏ", "Chia sẻ", "Thêm nhắc nhở");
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
                // Failures in lookup, creation or saving all end in the one alert below.
                try
                {
                    // The calendar named after the channel is reused, or created for the first
                    // reminder.
                    Calendar calendar = (await CrossCalendars.Current.GetCalendarsAsync()).FirstOrDefault(x => x.Name == "Xem Tivi kênh " + item.channel.name) ?? await CrossCalendars.Current.CreateCalendarAsync("Xem Tivi kênh " + item.channel.name);
                    CalendarEvent calevent = new CalendarEvent();
                    calevent.Location = "Chỗ nào có Tivi :)))";
                    calevent.Name = "Xem Tivi kênh " + item.channel.name;
                    calevent.Start = item.showingTime;
                    // The event is given a fixed one-hour length, e.g. a 20:00 start ends at
                    // 21:00.
                    calevent.End = item.showingTime.AddHours(1);
                    calevent.Description = "Xem " + item.name + " trên kênh " + item.channel.name;
                    CalendarEventReminder reminder = new CalendarEventReminder();
                    reminder.Method = CalendarReminderMethod.Alert;
                    // The alert fires ten minutes before the start, e.g. 19:50 for a 20:00
                    // showing.
                    reminder.TimeBefore = TimeSpan.FromMinutes(10);
                    calevent.Reminders = new List<CalendarEventReminder> { reminder };
                    await CrossCalendars.Current.AddOrUpdateEventAsync(calendar, calevent);
                    await this.DisplayAlert("Thông báo", "Đã thêm sự kiện và nhắc nhở", "Ok");
                }
                catch (Exception)
                {
                    // No calendar permission, or the calendar store failed.
                    await this.DisplayAlert("Thông báo", "Không thể tạo nhắc nhở", "OK");
                }
            }
        }
    }
}
