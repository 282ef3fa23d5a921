using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using LichTiViVN.Droid;
using LichTiViVN.Helpers;
using LichTiViVN.ViewModels;
using LichTiViVN.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LichTiViVN.Tests
{
    /// <summary>
    /// Joins the app as the program does: the host's platform, the TV guide API stand-in on a free
    /// loopback port behind HttpClient.DefaultProxy, App.Database in a temporary folder, and the
    /// test's own answers to action sheets.
    /// </summary>
    public static class AppHarness
    {
        public static readonly ConcurrentQueue<string> Alerts = new ConcurrentQueue<string>();
        public static string SheetAnswer;

        static AppHarness()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("lichtivi").FullName);
            FormsHost.Init();
            var api = TvGuideApi.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            api.StartAsync().Wait();
            HttpClient.DefaultProxy = new WebProxy(api.Urls.First());
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, alert) => Alerts.Enqueue(alert.Title + ": " + alert.Message));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Alerts, Page.ActionSheetSignalName, (page, sheet) => sheet.SetResult(SheetAnswer));
        }

        /// <summary>
        /// Starts the app as the head does and waits for the side menu.
        /// </summary>
        public static MainPage Launch()
        {
            var main = (MainPage)FormsHost.Start().MainPage;
            WaitFor(() => Menu(main).ListView.ItemsSource != null);
            return main;
        }

        public static MasterPageCus Menu(MainPage main) => (MasterPageCus)main.Master;

        public static List<Child> Providers(MainPage main) =>
            ((IEnumerable<Grouping<string, Child>>)Menu(main).ListView.ItemsSource).SelectMany(g => g).ToList();

        public static Page Current(MainPage main) => ((NavigationPage)main.Detail).CurrentPage;

        /// <summary>
        /// Picks a provider in the side menu and waits for its channels.
        /// </summary>
        public static ListChannels OpenProvider(MainPage main, string name)
        {
            Menu(main).ListView.SelectedItem = null;
            Menu(main).ListView.SelectedItem = Providers(main).First(p => p.name == name);
            var page = (ListChannels)Current(main);
            WaitFor(() => Named<CollectionView>(page, "lstChannel").ItemsSource != null);
            return page;
        }

        public static T Named<T>(Element page, string name) => page.FindByName<T>(name);

        public static void WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition(), "timed out");
        }

        public static void ClearFavourites()
        {
            foreach (var favourite in App.Database.GetChannelsAsync().Result)
                App.Database.DeleteChannelAsync(favourite).Wait();
        }
    }
}
