using System;
using System.IO;
using LichTiViVN.Db;
using LichTiViVN.Views;
using Xamarin.Forms;

namespace LichTiViVN
{
    public class App : Application
    {
        static ChannelDatabase database;

        public App()
        {
            MainPage = new MainPage();
        }

        /// <summary>
        /// The favourites' database, opened on first use in the app's local data folder.
        /// </summary>
        public static ChannelDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new ChannelDatabase(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LichTiViVN.db3"));
                }
                return database;
            }
        }
    }
}
