// Stand-in for the Android head (its activity and Xamarin.Forms' Android platform): starts the
// app on this machine, gives Forms a plain platform, a toast for IMessage and a printed stand-in
// for the AdMob interstitial, answers page alerts, and prints what the main page shows.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using LichTiViVN.Ads;
using LichTiViVN.Db;
using LichTiViVN.Helpers;
using LichTiViVN.ViewModels;
using LichTiViVN.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace LichTiViVN.Droid
{
    public static class FormsHost
    {
        static bool initialized;

        static string LocalData => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);

        /// <summary>
        /// Held while work runs on the app's main thread, such as its start: an action begun on
        /// the main thread from another thread waits for it, as it waits in the phone's looper.
        /// </summary>
        public static readonly object MainThread = new object();

        public static void Init()
        {
            if (initialized)
                return;
            initialized = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new HostDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IMessage>(new Toast());
            DependencyService.RegisterSingleton<IAdInterstitial>(new AdInterstitial());
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(FormsHost), Page.AlertSignalName, (page, alert) =>
            {
                Console.WriteLine("[alert] " + alert.Title + ": " + alert.Message + " [" + alert.Cancel + "]");
                alert.SetResult(false);
            });
            Directory.CreateDirectory(LocalData);
        }

        /// <summary>
        /// What the platform does when the app appears: every element gets its renderer (so
        /// alerts and action sheets are sent), then the main page appears, and with it the detail
        /// of a master-detail page, as each new detail does.
        /// </summary>
        public static void Show(Application app)
        {
            foreach (var element in app.Descendants().OfType<VisualElement>())
                element.IsPlatformEnabled = true;
            app.DescendantAdded += (sender, e) =>
            {
                if (e.Element is VisualElement element)
                    element.IsPlatformEnabled = true;
            };
            app.MainPage.SendAppearing();
            if (app.MainPage is MasterDetailPage main)
            {
                main.Detail.SendAppearing();
                main.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(MasterDetailPage.Detail))
                        main.Detail.SendAppearing();
                };
            }
        }

        /// <summary>
        /// Creates the app and shows it, holding the main thread as the phone's start does.
        /// </summary>
        public static App Start()
        {
            lock (MainThread)
            {
                var app = new App();
                Show(app);
                return app;
            }
        }

        public static int Main()
        {
            Init();
            var app = Start();
            var main = (MainPage)app.MainPage;
            var menu = (MasterPageCus)main.Master;
            if (!WaitFor(() => menu.ListView.ItemsSource != null))
            {
                Console.WriteLine("The menu did not load: is the TV guide API reachable?");
                return 1;
            }
            Console.WriteLine(menu.Title);
            foreach (Grouping<string, Child> group in menu.ListView.ItemsSource)
                Console.WriteLine("  " + group.Key + ": " + string.Join(", ", group.Select(c => c.name)));

            var tabs = (TabbedPage)((NavigationPage)main.Detail).CurrentPage;
            Console.WriteLine(tabs.Title + ": " + string.Join(" | ", tabs.Children.Select(p => p.Title)));
            var favourites = tabs.Children[0].FindByName<CollectionView>("lstChannel");
            WaitFor(() => favourites.ItemsSource is IList list && (list.Count > 0 || favourites.EmptyView != null));
            Console.WriteLine(tabs.Children[0].Title + ":");
            foreach (ChannelDb channel in favourites.ItemsSource)
                Console.WriteLine("  " + channel.name);
            if (favourites.EmptyView is StackLayout empty)
                Console.WriteLine("  " + ((Label)empty.Children[0]).Text);
            return 0;
        }

        static bool WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);
            return condition();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => false;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action)
            {
                lock (MainThread)
                    action();
            }
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : 14;
            public Color GetNamedColor(string name) => Color.Default;
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(widthConstraint, heightConstraint));
            public void OpenUriAction(Uri uri) => Console.WriteLine("[open] " + uri);
            public void QuitApplication() { }

            public void StartTimer(TimeSpan interval, Func<bool> callback) => Task.Run(async () =>
            {
                do await Task.Delay(interval); while (callback());
            });

            public Ticker CreateTicker() => throw new NotSupportedException("No animations on this host.");
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => new UserStore();
        }

        /// <summary>
        /// The app's own store, a folder in its local data folder, where Forms keeps its image cache.
        /// </summary>
        class UserStore : IIsolatedStorageFile
        {
            static readonly string Root = Path.Combine(LocalData, "UserStore");

            static string Full(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class HostDeviceInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class Toast : IMessage
        {
            public void ShowMessLongTime(string mess) => Console.WriteLine("[toast] " + mess);
            public void ShowMessShortTime(string mess) => Console.WriteLine("[toast] " + mess);
        }

        /// <summary>
        /// Ad services are not rebuilt: says that an interstitial ad would show.
        /// </summary>
        class AdInterstitial : IAdInterstitial
        {
            public void ShowAd() => Console.WriteLine("[ad] an interstitial ad would show here");
        }
    }
}
