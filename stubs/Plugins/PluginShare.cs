// Stand-in for Plugin.Share (the device's browser and share sheet): prints each URL it is handed.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share.Abstractions
{
    public class ShareColor
    {
        public int R { get; set; }
        public int G { get; set; }
        public int B { get; set; }
    }

    public class BrowserOptions
    {
        public bool ChromeShowTitle { get; set; }
        public ShareColor ChromeToolbarColor { get; set; }
    }
}

namespace Plugin.Share
{
    public static class CrossShare
    {
        public static ShareImplementation Current { get; } = new ShareImplementation();
    }

    public class ShareImplementation
    {
        /// <summary>
        /// The options are ignored here, while the plugin uses them to style the Chrome tab.
        /// </summary>
        public Task<bool> OpenBrowser(string url, BrowserOptions options)
        {
            Console.WriteLine("Browser: " + url);
            return Task.FromResult(true);
        }

        public Task<bool> ShareLink(string url, string message, string title)
        {
            Console.WriteLine("Share: " + url);
            return Task.FromResult(true);
        }
    }
}
