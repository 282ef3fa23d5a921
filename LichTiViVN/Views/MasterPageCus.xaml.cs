/*
 * Builds the side menu as a grouped ListView, with its data coming from MenuViewModel. The
 * constructor starts getMenuTask on a background task and, once it finishes, binds
 * MenuObservableCollection2 to the list on the main thread. LoadMenu repeats that fetch and rebind
 * on demand, as MainPage does when Internet access returns. The list is built in code: each group
 * header shows the group's Key on an orange bar, and each row shows a blank spacer label followed
 * by the item's name, enlarged on tablets. MainPage reaches the list through the ListView property
 * to handle selections.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LichTiViVN.ViewModels;

namespace LichTiViVN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPageCus : ContentPage
    {
        ListView _listView;
        /// <summary>
        /// Exposed so the hosting page can subscribe to ItemSelected.
        /// </summary>
        public ListView ListView { get { return _listView; } }

		MenuViewModel model = null;
        public MasterPageCus()
        {
            InitializeComponent();
            model = new MenuViewModel();
            // StartNew with an async lambda completes at the first await. The constructor
            // therefore goes on to build the list without waiting for the menu data.
            Task.Factory.StartNew(async () =>
            {
                await model.getMenuTask();
                // ItemsSource is set through the main thread because the list is a UI element and
                // the fetch finished on a background thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _listView.ItemsSource = model.MenuObservableCollection2;
                });
            });

            // Grouping is on, so each element of the bound collection must itself be an enumerable
            // group exposing a Key property. Both GroupDisplayBinding and the header label bind to
            // that Key.
            _listView = new ListView
            {
                HasUnevenRows = true,
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("Key")
            };
            _listView.GroupHeaderTemplate = new DataTemplate(() =>
            {
                var label = new Label()
                {
                    VerticalTextAlignment = TextAlignment.Center
                };
                label.SetBinding(Label.TextProperty, "Key");
                label.FontAttributes = FontAttributes.Bold;
                label.BackgroundColor = Color.FromHex("#db7734");
                label.TextColor = Color.White;
                return new ViewCell
                {
                    View = label
                };
            });

            _listView.ItemTemplate = new DataTemplate(() =>
            {
                // A blank label with a white background forms a small marker before the name. On
                // tablets its font grows along with the name's, so the two stay the same height.
                var label = new Label
                {
                    Text = " ",
                    BackgroundColor = Color.White,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label)),
                    FontAttributes = FontAttributes.Bold
                };
                var nameLabel = new Label();
                // Binds to each item's name property, the same value MainPage passes first to
                // ListChannels.
                nameLabel.SetBinding(Label.TextProperty, "name");
                nameLabel.FontAttributes = FontAttributes.Bold;
                nameLabel.TextColor = Color.White;
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.Margin = new Thickness(0, 3);
                nameLabel.FontSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
                // Tablets get the Large named size and a 10-unit vertical margin, which makes rows
                // taller. HasUnevenRows lets each row size itself to that content.
                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    nameLabel.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                    label.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                    nameLabel.Margin = new Thickness(0, 10);
                    
                }
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        Margin = new Thickness(5),
                        Children = {
                            label,
                            nameLabel,
                        },
                        Spacing = 5,
                        Orientation = StackOrientation.Horizontal
                    }
                };

            });
         
          
            _listView.VerticalOptions = LayoutOptions.FillAndExpand;
            _listView.SeparatorColor = Color.Gold;
            _listView.BackgroundColor = Color.FromHex("#3498db");
			
            this.Content = new StackLayout
            {
                BackgroundColor = Color.FromHex("#3498db"),
				VerticalOptions = LayoutOptions.Fill,
                Children = {
                    _listView
                }
            };

			this.Padding = new Thickness(3, 3, 0, 0);
            this.Title = "MENU";
            this.BackgroundColor = Color.FromHex("#2980b9");

        }

		/// <summary>
		/// Awaiting the fetch lets callers know when loading is done. The ItemsSource assignment is
		/// only queued to the main thread, though, so it may run after this task completes.
		/// </summary>
		public async Task LoadMenu()
		{
			await model.getMenuTask();
			Device.BeginInvokeOnMainThread(() =>
			{
				_listView.ItemsSource = model.MenuObservableCollection2;
			});
		}

    }
}
