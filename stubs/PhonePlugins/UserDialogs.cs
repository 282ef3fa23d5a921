// Stand-in for Acr.UserDialogs: the phone's loading overlay is not here, so the title is printed
// and whether the overlay is showing is kept.
using System;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        public bool IsLoading { get; private set; }

        public void ShowLoading(string title)
        {
            IsLoading = true;
            Console.WriteLine("[loading] " + title);
        }

        public void HideLoading()
        {
            IsLoading = false;
        }
    }
}
