/*
 * Runs each of the app's jobs end to end through its real pages. A test launches the app and acts
 * as a user would: it selects list items, sets dates and search text, or presses toolbar items. It
 * then waits for the asynchronous loads and checks the pages' item sources, the favourites in
 * App.Database, the shared texts, the calendar events and the alerts. The favourites, calendar
 * events, permission answers, SheetAnswer and Alerts all outlive a test, so a test that depends on
 * them resets them first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LichTiViVN.Db;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using LichTiViVN.ViewModels;
using LichTiViVN.Views;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static LichTiViVN.Tests.AppHarness;
using Program = LichTiViVN.Models.Program;

namespace LichTiViVN.Tests
{
    /// <summary>
    /// One test a job of the app, through its own pages as App and the host join them.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Formatted as dd/MM/yyyy because the programme lists key each day group, and each
        /// programme's ShowTimeDate, with that text.
        /// </summary>
        static readonly string Today = DateTime.Today.ToString("dd/MM/yyyy");
        static readonly string Tomorrow = DateTime.Today.AddDays(1).ToString("dd/MM/yyyy");

        /// <summary>
        /// The tests spot a reload of the channels when this list reference changes, as after a new
        /// date is picked.
        /// </summary>
        static List<Channel> Channels(ListChannels page) => (List<Channel>)Named<CollectionView>(page, "lstChannel").ItemsSource;

        static List<Grouping<string, Program>> Days(ListProgram page) =>
            ((IEnumerable<Grouping<string, Program>>)Named<ListView>(page, "lstProgram").ItemsSource).ToList();

        /// <summary>
        /// Selecting a channel is what opens its programme page, so this waits until that page is
        /// current before returning it.
        /// </summary>
        static ListProgram OpenChannel(MainPage main, string provider, string channel)
        {
            var channels = OpenProvider(main, provider);
            Named<CollectionView>(channels, "lstChannel").SelectedItem = Channels(channels).First(c => c.name == channel);
            WaitFor(() => Current(main) is ListProgram);
            return (ListProgram)Current(main);
        }

        /// <summary>
        /// Builds one cell from the list's item template, binds it to the channel and keeps its
        /// visible views. A test can then see what the row would show without the list drawing it.
        /// </summary>
        static List<View> Row(ListChannels page, Channel channel)
        {
            var cell = (View)Named<CollectionView>(page, "lstChannel").ItemTemplate.CreateContent();
            cell.BindingContext = channel;
            return cell.Descendants().OfType<View>().Where(v => v.IsVisible).ToList();
        }

        /// <summary>
        /// Activating through IMenuItemController runs the item's command as a tap would.
        /// </summary>
        static void Press(ToolbarItem item) => ((IMenuItemController)item).Activate();

        /// <summary>
        /// Throws InvalidCastException when the current page is not the tabbed home.
        /// </summary>
        static TabbedPage Tabs(MainPage main) => (TabbedPage)Current(main);

        /// <summary>
        /// Shows the on-air tab and waits for its programmes.
        /// </summary>
        static SearchProgram OnAirTab(MainPage main)
        {
            // The tab loads only when it appears, so SendAppearing starts the load. The wait ends
            // once at least one channel group has arrived.
            var tab = (SearchProgram)Tabs(main).Children[1];
            tab.SendAppearing();
            WaitFor(() => ((SearchProgramViewModel)tab.BindingContext).ProgramGroup.Count > 0);
            return tab;
        }

        /// <summary>
        /// Searches the word on the search tab and waits for the new result.
        /// </summary>
        static void Search(SearchProgramAdv tab, string word)
        {
            var model = (SearchProgramAdvViewModel)tab.BindingContext;
            // The old collection is kept so the wait can tell the new result from it. A search
            // with no match still swaps in a new, empty collection, which the search test relies
            // on.
            var before = model.ProgramGroup;
            var bar = Named<SearchBar>(tab, "SearchBar");
            bar.Text = word;
            ((ISearchBarController)bar).OnSearchButtonPressed();
            WaitFor(() => model.ProgramGroup != before);
        }

        [Fact]
        public void Start_ShowsTheProvidersUnderTheirGroupsAndTheThreeTabs()
        {
            var main = Launch();
            var groups = ((IEnumerable<Grouping<string, Child>>)Menu(main).ListView.ItemsSource).ToList();
            Assert.Equal(new[] { "Truyền hình quốc gia", "Truyền hình cáp", "Truyền hình địa phương" }, groups.Select(g => g.Key));
            Assert.Equal(new[] { "VTV", "VTC" }, groups[0].Select(p => p.name));
            // The helpers rely on this tab order: Children[0] is home, [1] is on air, [2] is
            // search.
            Assert.Collection(Tabs(main).Children, p => Assert.IsType<HomePage>(p), p => Assert.IsType<SearchProgram>(p), p => Assert.IsType<SearchProgramAdv>(p));
        }

        [Fact]
        public void Provider_OpensItsChannels_MarksFavourites_LoadsAnotherDay_AndHomeGoesBack()
        {
            // Favourites persist in App.Database across tests, so the table is emptied first.
            // VTC7's row is then saved before launch so the list marks it.
            ClearFavourites();
            var favourite = new ChannelDb { ChannelId = 202, ChannelName = "VTC7" };
            App.Database.SaveChannelAsync(favourite).Wait();
            var main = Launch();

            var vtc = OpenProvider(main, "VTC");
            Assert.Equal("VTC", vtc.Title);
            Assert.Equal(new[] { "VTC1", "VTC7" }, Channels(vtc).Select(c => c.name));
            Assert.Equal(new[] { false, true }, Channels(vtc).Select(c => c.Is_Favorite));
            // FavoriteId carries the ID that the insert gave the favourite row.
            Assert.Equal(favourite.ID, Channels(vtc)[1].FavoriteId);
            var row = Row(vtc, Channels(vtc)[1]);
            Assert.Contains(row.OfType<Label>(), l => l.Text == "VTC7");
            // A favourite's row shows the star.png image.
            Assert.Contains(row.OfType<Image>(), i => i.Source is FileImageSource file && file.File == "star.png");

            var vtv = OpenProvider(main, "VTV");
            var today = Channels(vtv);
            // Picking another date reloads every channel of the provider with that day's
            // programmes.
            Named<DatePicker>(vtv, "dtePicker").Date = DateTime.Today.AddDays(1);
            WaitFor(() => Channels(vtv) != today);
            Assert.Equal(new[] { 7, 6, 4 }, Channels(vtv).Select(c => c.ProgramCount));
            Assert.All(Channels(vtv).SelectMany(c => c.programs), p => Assert.Equal(Tomorrow, p.ShowTimeDate));
            // Each row's second label shows the channel's programme count as text, so the first
            // VTV channel shows 7.
            Assert.Equal(new[] { Channels(vtv)[0].name, "7" }, Row(vtv, Channels(vtv)[0]).OfType<Label>().Select(l => l.Text));
            var list = Named<CollectionView>(vtv, "lstChannel");
            list.SelectedItem = Channels(vtv)[0];
            WaitFor(() => Current(main) is ListProgram);
            list.SelectedItem = null;

            // The first toolbar item leads back to the home tabs.
            Press(vtv.ToolbarItems[0]);
            Assert.IsType<HomeTabbedPage>(Current(main));
        }

        [Fact]
        public void Channel_OpensItsProgrammesByDay_AndAnotherDayLoads()
        {
            var page = OpenChannel(Launch(), "SCTV", "SCTV2");
            Assert.Equal("SCTV2", page.Title);
            // The programme page opens on today's date with a single day group.
            var day = Assert.Single(Days(page));
            Assert.Equal(Today, day.Key);
            Assert.Equal(new[] { "Phim truyện", "Du lịch", "Âm nhạc" }, day.Select(p => p.name));

            var lstProgram = Named<ListView>(page, "lstProgram");
            // Ten days ahead has no programmes, so the list stays empty and gets a header instead.
            // The header is cleared again once a day with programmes loads.
            Named<DatePicker>(page, "dtePicker").Date = DateTime.Today.AddDays(10);
            WaitFor(() => lstProgram.Header != null);
            Assert.Empty(Days(page));

            Named<DatePicker>(page, "dtePicker").Date = DateTime.Today.AddDays(1);
            // The old day group stays until the new load ends, so the wait checks the key and not
            // just the count.
            WaitFor(() => Days(page).Count > 0 && Days(page)[0].Key == Tomorrow);
            Assert.Equal(3, Assert.Single(Days(page)).Count);
            Assert.Null(lstProgram.Header);
        }

        [Fact]
        public void Star_SavesTheFavourite_AndUnfavouriteRemovesIt()
        {
            ClearFavourites();
            var main = Launch();
            var page = OpenChannel(main, "VTV", "VTV3");
            Assert.Equal(6, Days(page).Single().Count);
            // Pressing the star on a channel that is not yet a favourite saves it. The channel's
            // and provider's fields are copied into the row checked below.
            Press(page.ToolbarItems[0]);
            WaitFor(() => App.Database.GetChannelsAsync().Result.Count == 1);
            var saved = App.Database.GetChannelsAsync().Result[0];
            Assert.Equal((102, "VTV3", "VTV3", 11, 1, "vtv3", true), (saved.ChannelId, saved.ChannelName, saved.ChannelCode, saved.NhaCungCapId, saved.NhaCungCapParentId, saved.Ident00, saved.Is_LoadProgram));
            Assert.Equal("star.png", ((FileImageSource)page.ToolbarItems[0].IconImageSource).File);

            // Once the channel is saved, pressing the star asks through a sheet. This answer
            // removes the favourite and turns the icon back to star2.png.
            SheetAnswer = "Bỏ yêu thích";
            Press(page.ToolbarItems[0]);
            WaitFor(() => App.Database.GetChannelsAsync().Result.Count == 0);
            Assert.Equal("star2.png", ((FileImageSource)page.ToolbarItems[0].IconImageSource).File);
            Press(page.ToolbarItems[0]);
            WaitFor(() => App.Database.GetChannelsAsync().Result.Count == 1);
            // A freshly opened page reads the favourite from the database, so its star removes it
            // too, using the same sheet answer.
            Press(OpenChannel(main, "VTV", "VTV3").ToolbarItems[0]);
            WaitFor(() => App.Database.GetChannelsAsync().Result.Count == 0);
        }

        [Fact]
        public void HomeTab_ListsTheFavourites_OrSaysThereIsNone_AndOpensTheirProgrammes()
        {
            ClearFavourites();
            // With no favourites, the home tab's list gets an empty view whose first label holds
            // the message checked here.
            var none = Named<CollectionView>(Tabs(Launch()).Children[0], "lstChannel");
            WaitFor(() => none.EmptyView != null);
            Assert.Equal("Bạn chưa có kênh yêu thích nào.", ((Label)((StackLayout)none.EmptyView).Children[0]).Text);

            // Favourites load when the app launches, so the app is launched again after one is
            // saved.
            App.Database.SaveChannelAsync(new ChannelDb { ChannelId = 501, ChannelName = "HTV7", NhaCungCapId = 31, NhaCungCapParentId = 3 }).Wait();
            var main = Launch();
            var list = Named<CollectionView>(Tabs(main).Children[0], "lstChannel");
            WaitFor(() => list.ItemsSource != null);
            // The home tab lists the ChannelDb rows themselves.
            var favourite = Assert.Single((List<ChannelDb>)list.ItemsSource);
            Assert.Equal("HTV7", favourite.name);

            list.SelectedItem = favourite;
            WaitFor(() => Current(main) is ListProgram);
            var page = (ListProgram)Current(main);
            // A favourite opens on its programmes from today onward, grouped by day, with four per
            // day.
            Assert.Equal(new[] { Today, Tomorrow }, Days(page).Take(2).Select(d => d.Key));
            Assert.All(Days(page), d => Assert.Equal(4, d.Count));
            list.SelectedItem = null;
            // The loading indicator is hidden again once the programmes are shown.
            Assert.False(((Acr.UserDialogs.UserDialogs)Acr.UserDialogs.UserDialogs.Instance).IsLoading);
        }

        [Fact]
        public void OnAirTab_ListsNowAndSoonByChannel_AndItsSearchBarFilters()
        {
            var main = Launch();
            // Search text set before the tab appears filters nothing, since nothing has been
            // loaded yet.
            Named<SearchBar>(Tabs(main).Children[1], "SearchBar").Text = "Ph";
            Assert.Empty(((SearchProgramViewModel)Tabs(main).Children[1].BindingContext).ProgramGroup);
            var tab = OnAirTab(main);
            var model = (SearchProgramViewModel)tab.BindingContext;
            // There is one group per channel, keyed by the channel's name. Each group starts with
            // a programme already on air and holds only programmes starting within HoursAhead of
            // now. The bound is read from TvGuideApi.Program, so the test follows that setting.
            Assert.Equal(11, model.ProgramGroup.Count);
            Assert.All(model.ProgramGroup, g =>
            {
                Assert.Equal(g.Key, g[0].channel.name);
                Assert.True(g[0].showingTime <= DateTime.Now && g.All(p => p.showingTime <= DateTime.Now.AddHours(TvGuideApi.Program.HoursAhead)));
            });

            var bar = Named<SearchBar>(tab, "SearchBar");
            // Typing filters at once, with no search button and no wait, keeping programmes whose
            // name or genres contain the text. Clearing the text brings back all 11 groups.
            bar.Text = "Phim";
            var found = model.ProgramGroup.SelectMany(g => g).ToList();
            Assert.All(found, p => Assert.True(p.name.Contains("Phim") || p.genres.Contains("Phim")));
            bar.Text = "";
            Assert.Equal(11, model.ProgramGroup.Count);
        }

        [Fact]
        public void SearchTab_FindsByWord_TodayOnLeavesOutPastDays_AndNoMatchAlerts()
        {
            var tab = (SearchProgramAdv)Tabs(Launch()).Children[2];
            var model = (SearchProgramAdvViewModel)tab.BindingContext;

            // Results are grouped by channel and date, keyed as "VTV3 - dd/MM/yyyy". While the box
            // is unchecked, past days are left in, so yesterday appears.
            Search(tab, "Olympia");
            Assert.Equal(15, model.ProgramGroup.Count);
            Assert.Contains("VTV3 - " + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), model.ProgramGroup.Select(g => g.Key));
            // Once the box is checked, only today onward remains. The first groups become today's
            // and tomorrow's, and the count falls from 15 to 8.
            Named<CheckBox>(tab, "is_not_all").IsChecked = true;
            Search(tab, "Olympia");
            Assert.Equal(new[] { "VTV3 - " + Today, "VTV3 - " + Tomorrow }, model.ProgramGroup.Take(2).Select(g => g.Key));
            Assert.Equal(8, model.ProgramGroup.Count);

            // A search with no match leaves the list empty and raises an alert.
            Search(tab, "không có từ này");
            Assert.Empty(model.ProgramGroup);
            Assert.Contains(Alerts, a => a.Contains("Không có chương trình"));
        }

        /// <summary>
        /// Taps a programme and shares it, then taps another and adds its reminder.
        /// </summary>
        static void ShareAndRemind(Action<Program> tap, string channel, Program shared, Program reminded)
        {
            // This answer makes the tap share. The shared text is the channel, the programme name
            // and its dd/MM/yyyy HH:mm time, joined by " - ".
            SheetAnswer = "Chia sẻ";
            tap(shared);
            Assert.Equal(channel + " - " + shared.name + " - " + shared.showingTime.ToString("dd/MM/yyyy HH:mm"), Share.Shared.Last().Text);
            Remind(tap, channel, reminded);
        }

        static void Remind(Action<Program> tap, string channel, Program program)
        {
            // Cleared so that the single calendar present after the tap is the one this reminder
            // made.
            CrossCalendars.Current.Events.Clear();
            SheetAnswer = "Thêm nhắc nhở";
            tap(program);
            WaitFor(() => CrossCalendars.Current.Events.Count == 1);
            var calendar = CrossCalendars.Current.Events.Single();
            // The reminder creates a calendar named after the channel, holding one event that
            // lasts an hour from the showing time with one alert ten minutes before. A 20:00
            // programme gives an event from 20:00 to 21:00 and an alert at 19:50.
            Assert.Equal("Xem Tivi kênh " + channel, calendar.Key.Name);
            var added = Assert.Single(calendar.Value);
            Assert.Equal((program.showingTime, program.showingTime.AddHours(1)), (added.Start, added.End));
            var reminder = Assert.Single(added.Reminders);
            Assert.Equal((CalendarReminderMethod.Alert, TimeSpan.FromMinutes(10)), (reminder.Method, reminder.TimeBefore));
        }

        static void TapRow(ListView list, IEnumerable<Grouping<string, Program>> groups, Program program)
        {
            // Grouped rows are tapped by group index and item index. A programme found in no group
            // gives -1, and ElementAt then throws.
            var group = groups.ToList().FindIndex(g => g.Contains(program));
            list.NotifyRowTapped(group, groups.ElementAt(group).IndexOf(program));
        }

        [Fact]
        public void ProgrammeTapped_SharesIt_OrAddsAReminder_OnEachOfTheThreeLists()
        {
            // Permissions are reset first, since adding a reminder goes through the calendar
            // permission.
            CrossPermissions.Current.Reset();
            var main = Launch();
            var schedule = OpenChannel(main, "VTV", "VTV1");
            var lstProgram = Named<ListView>(schedule, "lstProgram");
            var day = Days(schedule).Single();
            // The schedule page acts when SelectedItem is set, while the on-air and search lists
            // are tapped through TapRow.
            ShareAndRemind(p => lstProgram.SelectedItem = p, "VTV1", day[0], day[1]);
            Remind(p => lstProgram.SelectedItem = p, "VTV1", day[2]);
            lstProgram.SelectedItem = null;

            var onAir = OnAirTab(Launch());
            var onAirModel = (SearchProgramViewModel)onAir.BindingContext;
            var onAirList = Named<ListView>(onAir, "lstView");
            // The second on-air group is VTV3's, and its first and last programmes are used.
            ShareAndRemind(p => TapRow(onAirList, onAirModel.ProgramGroup, p), "VTV3", onAirModel.ProgramGroup[1][0], onAirModel.ProgramGroup[1].Last());

            var search = (SearchProgramAdv)Tabs(Launch()).Children[2];
            var searchModel = (SearchProgramAdvViewModel)search.BindingContext;
            Search(search, "Bóng đá");
            var found = searchModel.ProgramGroup.SelectMany(g => g).ToList();
            // Search results span several channels, so the channel name is taken from the
            // programme itself.
            ShareAndRemind(p => TapRow(Named<ListView>(search, "lstView"), searchModel.ProgramGroup, p), found[0].channel.name, found[0], found[1]);
        }

        [Fact]
        public void Reminder_NeedsTheCalendarPermission()
        {
            CrossPermissions.Current.Reset();
            // The user refuses the calendar permission for the first part of this test.
            CrossPermissions.Current.UserAnswer = PermissionStatus.Denied;
            CrossCalendars.Current.Events.Clear();
            // Cleared so that the count below sees only this test's alerts.
            Alerts.Clear();
            SheetAnswer = "Thêm nhắc nhở";
            var onAir = OnAirTab(Launch());
            var onAirGroups = ((SearchProgramViewModel)onAir.BindingContext).ProgramGroup;
            TapRow(Named<ListView>(onAir, "lstView"), onAirGroups, onAirGroups[0][0]);
            var search = (SearchProgramAdv)Tabs(Launch()).Children[2];
            Search(search, "Phim");
            var found = ((SearchProgramAdvViewModel)search.BindingContext).ProgramGroup;
            TapRow(Named<ListView>(search, "lstView"), found, found[0][0]);
            // The on-air tab and the search tab each answer a refused permission with the same
            // alert, giving two.
            Assert.Equal(2, Alerts.Count(a => a.EndsWith("Không thể tạo nhắc nhở")));

            var page = OpenChannel(Launch(), "VTC", "VTC1");
            var day = Days(page).Single();
            SheetAnswer = "Thêm nhắc nhở";
            Named<ListView>(page, "lstProgram").SelectedItem = day[0];
            // The schedule page shows a different alert and adds no calendar.
            WaitFor(() => Alerts.Any(a => a.StartsWith("Không có quyền")));
            Assert.Empty(CrossCalendars.Current.Events);

            // Once the permission is granted, the reminder goes through and an alert is shown
            // along with it.
            CrossPermissions.Current.UserAnswer = PermissionStatus.Granted;
            Remind(p => Named<ListView>(page, "lstProgram").SelectedItem = p, "VTC1", day[1]);
            Assert.Contains(Alerts, a => a.StartsWith("Cần quyền truy cập"));
        }
    }
}
