/*
 * A Frame-based item template that sets its own padding, margin, border and corner radius after
 * loading its XAML, and chooses its visual by platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views.DataTemplates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChannelItemWithProgramCountTemplate : Frame
	{
		public ChannelItemWithProgramCountTemplate()
		{
			InitializeComponent();
			Padding = new Thickness(10);
			Margin = new Thickness(3,0);
			BorderColor = Color.AliceBlue;
			CornerRadius = 2;
			// On platforms other than iOS and Android, Visual is left as it was.
			switch (Device.RuntimePlatform)
			{
				case Device.iOS:
					Visual = VisualMarker.Default;
					break;

				case Device.Android:
					Visual = VisualMarker.Material;
					break;
			}
		}

		private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
		{
			// Walks three parents up from the tapped image; cv is null unless that ancestor is a
			// CollectionView.
			var cv = ((sender as Image).Parent.Parent.Parent) as CollectionView;
			if (cv != null)
			{
			}
		}
	}
}
