// Stand-in for Xamarin.Essentials' Share: prints and keeps what was shared, as the phone's share
// sheet would receive it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Share
    {
        public static List<ShareTextRequest> Shared { get; } = new List<ShareTextRequest>();

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (Shared)
                Shared.Add(request);
            Console.WriteLine("[share] " + request.Title + ": " + request.Text);
            return Task.CompletedTask;
        }
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public string Text { get; set; }
    }
}
