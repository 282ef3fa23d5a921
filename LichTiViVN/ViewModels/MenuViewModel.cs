/*
 * Loads the provider menu. getMenuTask downloads a JSON array, deserializes it into Child objects
 * and groups them by the name of each item's Parent. It then publishes the groups through
 * MenuObservableCollection2 for binding. Parent and Child mirror the JSON records, and fields
 * typed object take whatever JSON value arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using LichTiViVN.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace LichTiViVN.ViewModels
{
    /// <summary>
    /// Shape of the parent record nested inside each Child. Only name is read by the shown code,
    /// where it serves as the group key.
    /// </summary>
    public class Parent
    {
        public string name { get; set; }
        public bool is_Channels { get; set; }
        public string image { get; set; }
        public int stt { get; set; }
        public bool is_Actived { get; set; }
        public object link { get; set; }
        public object ident00 { get; set; }
        public bool is_LoadProgram { get; set; }
        public object parentNhaCungCapId { get; set; }
        public object parent { get; set; }
        public object children { get; set; }
        public object channels { get; set; }
        public int id { get; set; }
    }

    /// <summary>
    /// One menu entry as deserialized from the provider list. Its parent must be present for
    /// grouping to work.
    /// </summary>
    public class Child
    {
        public string name { get; set; }
        public bool is_Channels { get; set; }
        public object image { get; set; }
        public int stt { get; set; }
        public bool is_Actived { get; set; }
        public object link { get; set; }
        public string ident00 { get; set; }
        public bool is_LoadProgram { get; set; }
        public object parentNhaCungCapId { get; set; }
        public Parent parent { get; set; }
        public object children { get; set; }
        public object channels { get; set; }
        public int id { get; set; }
    }

    public class MenuViewModel : BaseViewModel
    {
        private ObservableCollection<Parent> observableCollection = new ObservableCollection<Parent>();
        public ObservableCollection<Parent> MenuObservableCollection
        {
            get { return observableCollection; }
            set { SetProperty(ref observableCollection, value); }
        }

        private ObservableCollection<Grouping<string, Child>> observableCollection2 = new ObservableCollection<Grouping<string, Child>>();
        public ObservableCollection<Grouping<string, Child>> MenuObservableCollection2
        {
            get { return observableCollection2; }
            set { SetProperty(ref observableCollection2, value); }
        }

        public Command commandGetMenu { get; protected set; }

        public MenuViewModel()
        {
        }

        /// <summary>
        /// Fetches the raw JSON as a string first, then deserializes it into a List of Child. A
        /// body that is not a JSON array of these objects makes deserialization throw before the
        /// menu changes.
        /// </summary>
        public async Task getMenuTask()
        {
            string uri = Contants.UrlContant.NhaCungCapUrl;
            string content = await Helper.GetStringAsync(uri);

            var model = JsonConvert.DeserializeObject<List<Child>>(content);

            // Every Child needs a non-null parent, because parent.name is read for each item.
            // Groups follow the order in which keys first appear. For parent names A, B, A this
            // yields group A holding the first and third items, then group B holding the second.
            IEnumerable<Grouping<string, Child>> menuGrouping = from menu in model
                                                                group menu by menu.parent.name into menuGroup
                                                                select new Grouping<string, Child>(menuGroup.Key, menuGroup);

            // A new collection is assigned through the property setter, which calls SetProperty,
            // rather than adding to the existing one, so bindings see a single replacement.
            MenuObservableCollection2 = new ObservableCollection<Grouping<string, Child>>(menuGrouping);
        }
    }
}
