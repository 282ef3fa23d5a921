/*
 * Builds a list cell from its XAML and picks the visual style of its frame by the platform the app
 * runs on.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramItemTempalte : ViewCell
    {
        public ProgramItemTempalte()
        {
            InitializeComponent();
            // Only Android and iOS are matched; on other platforms frameItem keeps the Visual it
            // had after InitializeComponent.
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    frameItem.Visual = VisualMarker.Material;
                    break;

                case Device.iOS:
                    frameItem.Visual = VisualMarker.Default;
                    break;
            }
        }
    }
}
