/*
 * Grid layout for a channel item that loads its compiled XAML, then sets its spacing and chooses a
 * visual style per platform.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChannelItemTemplate_Grid : Grid
    {
        public ChannelItemTemplate_Grid()
        {
            InitializeComponent();

            // Set after InitializeComponent, so these values replace any padding or margin given
            // in the markup.
            Padding = new Thickness(10);
            Margin = new Thickness(3,0);

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    Visual = VisualMarker.Default;
                    break;
                case Device.Android:
                    Visual = VisualMarker.Material;
                    break;
                // Other platforms leave Visual unchanged.
                default:
                    break;
            }
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }
    }
}
