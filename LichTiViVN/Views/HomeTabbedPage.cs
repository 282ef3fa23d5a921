using Xamarin.Forms;

namespace LichTiViVN.Views
{
    /// <summary>
    /// The app's home: the favourites, the programmes on air now and soon, and the search.
    /// </summary>
    public class HomeTabbedPage : TabbedPage
    {
        public HomeTabbedPage()
        {
            Children.Add(new HomePage());
            Children.Add(new SearchProgram());
            Children.Add(new SearchProgramAdv());
        }
    }
}
