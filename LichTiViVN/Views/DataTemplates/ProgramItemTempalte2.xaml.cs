/*
 * A list cell whose constructor loads its XAML, then sets the frame's visual: default on iOS and
 * Material on Android, while other platforms keep the XAML setting.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LichTiViVN.Views.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProgramItemTempalte2 : ViewCell
    {
        public ProgramItemTempalte2()
        {
            InitializeComponent();

            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    frameItem.Visual = VisualMarker.Default;
                    break;
                case Device.Android:
                    frameItem.Visual = VisualMarker.Material;
                    break;
            }
        }
    }
}
