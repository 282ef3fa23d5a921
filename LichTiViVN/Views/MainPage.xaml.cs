/*
 * Builds the app's master-detail shell: the master pane is the MasterPageCus menu, and the detail
 * pane starts as the home tabs inside a navigation page. Choosing a menu item replaces the detail
 * with a ListChannels page and closes the menu. The constructor also subscribes to connectivity
 * changes. Losing Internet access shows a long notice, and regaining it makes the menu refetch and
 * rebind its data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LichTiViVN.Views
{
	[DesignTimeVisible(false)]
	public partial class MainPage : MasterDetailPage
	{
		Dictionary<int, NavigationPage> MenuPages = new Dictionary<int, NavigationPage>();
		MasterPageCus _masterPage;
		public MainPage()
		{
			InitializeComponent();
			// The menu page starts loading its data in its own constructor, and subscribing here
			// sends every selection to ListView_ItemSelected.
			_masterPage = new MasterPageCus();
			_masterPage.ListView.ItemSelected += ListView_ItemSelected;

			Master = _masterPage;
			Detail = new NavigationPage(new HomeTabbedPage { Title = "HOME" });
		    
			// SplitOnLandscape shows the menu beside the detail in landscape and as a flyout in
			// portrait.
			MasterBehavior = MasterBehavior.SplitOnLandscape;
			Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // Only full Internet access counts here, so Local, ConstrainedInternet and None all
            // trigger the notice.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
                DependencyService.Get<IMessage>().ShowMessLongTime("Vui lòng truy cập Internet để sử dụng ứng dung.");
            }
        }
        async void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess != NetworkAccess.Internet)
			{
                DependencyService.Get<IMessage>().ShowMessLongTime("Vui lòng truy cập Internet để sử dụng ứng dung.");
            }
			else
			{
				// On reconnection the menu fetches its data again and rebinds the list.
				await _masterPage.LoadMenu();
            }
		}

		void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as ViewModels.Child;
			if (item != null)
			{
				// The else branch runs only when is_LoadProgram is false, so both branches build
				// the same ListChannels page.
				if (item.is_LoadProgram)
				{
					NavigationPage nav = new NavigationPage(new ListChannels(item.name, item.parent.id.ToString(), item.id.ToString(), item.is_LoadProgram, item.ident00));
					Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.SetPrefersLargeTitles(nav, true);
					Detail = nav;
					// Closing the flyout after swapping Detail reveals the chosen page.
					IsPresented = false;
				}
				else
				{
					NavigationPage nav = new NavigationPage(new ListChannels(item.name, item.parent.id.ToString(), item.id.ToString(), false, item.ident00));
					Xamarin.Forms.PlatformConfiguration.iOSSpecific.NavigationPage.SetPrefersLargeTitles(nav, true);
					Detail = nav;
					IsPresented = false;
				}
				Console.WriteLine(item.name);
				
			}
            
        }
	}
}
