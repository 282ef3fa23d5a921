/*
 * Code-behind for a channel list item Frame: after loading its XAML, the constructor sets fixed
 * padding, margin, border and corner styling, then picks a visual per platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ChannelItemTemplate : Frame
    {
        public ChannelItemTemplate()
        {
            InitializeComponent();
            this.Padding = new Thickness(10);
            this.Margin = new Thickness(3, 0);
            this.BorderColor = Color.AliceBlue;
            this.CornerRadius = 2;
            // Android gets the Material visual and iOS the default; other platforms keep their
            // Visual unchanged.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    this.Visual = VisualMarker.Default;
                    break;
                case Device.Android:
                    this.Visual = VisualMarker.Material;
                    break;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Steps three Parent links up from the tapped Image; the as-cast gives null when that
            // ancestor is not a CollectionView.
            var list = ((sender as Image).Parent.Parent.Parent) as CollectionView;
            if (list != null)
            {
            }
        }
    }
}
