/*
 * Drives one app run inside the test process: the constructor gives it fresh temporary folders and
 * captures the console, Start drives the activity lifecycle, and the helpers find pages, toolbar
 * items and controls in the Forms tree. Every wait goes through RunUntil, which pumps the main
 * looper, so tasks and navigation advance only while a test waits. All of this state is
 * process-wide, so Dispose must end one run before the next one starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;
using Newtonsoft.Json;
using PeekALot.Droid;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PeekALot.Tests
{
    /// <summary>
    /// One run of the app as the launcher starts it, with its own HOME, its own stand-in service
    /// data and the console's output kept for reading.
    /// </summary>
    sealed class AppRun : IDisposable
    {
        static readonly Instrumentation Android = new Instrumentation();
        readonly StringWriter _output = new StringWriter();
        /// <summary>
        /// Captured at field initialisation, before the constructor swaps in _output, so Dispose
        /// can put the real console back.
        /// </summary>
        readonly TextWriter _console = Console.Out;

        public AppRun(string home = null)
        {
            // Passing the Home of an earlier run lets a second run read what the first one saved;
            // the data folder is always new, so each run must write its own data.
            Home = home ?? Directory.CreateTempSubdirectory().FullName;
            Data = Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("PEEKALOT_SERVICE_DATA", Data);
            Environment.SetEnvironmentVariable("PEEKALOT_LOCATION", "51.5,-0.12");
            Forms.AcceptAlerts = false;
            Console.SetOut(_output);
        }

        public string Home { get; }
        public string Data { get; }
        public MainActivity Activity { get; private set; }
        public string Output => _output.ToString();
        public ResultsPage Results => App._resultsPage;
        public MainPage Main => (MainPage)App._mainPage;

        public AppRun WriteData(string network, object content)
        {
            // The file is named after the network, e.g. "twitter.json"; a plain string such as
            // "unavailable" is written as a JSON string rather than an object.
            File.WriteAllText(Path.Combine(Data, network + ".json"), JsonConvert.SerializeObject(content));
            return this;
        }

        /// <summary>Android's part: the main looper, then OnCreate, OnStart and OnResume.</summary>
        public AppRun Start(bool connected = true)
        {
            // Connectivity is set before Launch so the app sees it while it is created, and
            // PrepareMainLooper comes first because every wait pumps that looper.
            CrossConnectivity.Current = new ConnectivityImplementation { IsConnected = connected };
            Looper.PrepareMainLooper();
            Launch();
            return this;
        }

        /// <summary>Android's part when the user backs out of the activity and opens the app again in the same process.</summary>
        public MainActivity Relaunch()
        {
            MainActivity left = Activity;
            Android.CallActivityOnPause(left);
            Android.CallActivityOnStop(left);
            Android.CallActivityOnDestroy(left);
            Launch();
            return left;
        }

        void Launch()
        {
            Activity = new MainActivity();
            Android.CallActivityOnCreate(Activity, null);
            Android.CallActivityOnStart(Activity);
            Android.CallActivityOnResume(Activity);
            // Returns only once the social network manager reports ready, so a test can search
            // right after Start.
            RunUntil(() => App._socialNetworkManager._ready);
        }

        public void Pause() => Android.CallActivityOnPause(Activity);

        /// <summary>Runs the main looper until the task is done, then gives its result or exception.</summary>
        public void Await(System.Threading.Tasks.Task task)
        {
            RunUntil(() => task.IsCompleted);
            // GetResult rethrows a failure's own exception rather than an AggregateException.
            task.GetAwaiter().GetResult();
        }

        public void RunUntil(Func<bool> done)
        {
            // Fails the test after 30 seconds of pumping if the condition never becomes true.
            Assert.True(Looper.MainLooper.RunUntil(done, TimeSpan.FromSeconds(30)), "the app did not get there in time");
        }

        /// <summary>Types the keyword into the search bar and presses search, then waits for the result.</summary>
        public void Search(string keyword, bool wait = true)
        {
            ToolbarIcon("toolbar_search").Activate();
            SearchBar searchBar = Find<SearchBar>(Results);
            searchBar.Text = keyword;
            searchBar.OnSearchButtonPressed();
            // With wait false the call returns while the search may still be running, leaving the
            // test to wait for it.
            if (wait)
            {
                RunUntil(() => !App._socialNetworkManager._searchActive);
            }
        }

        public List<ResultsPageItem> Items => Results.ListView.ItemsSource?.Cast<ResultsPageItem>().ToList();

        public IMenuItemController ToolbarIcon(string icon)
        {
            // Single throws unless exactly one toolbar item has this file as its icon; items with
            // other image sources never match.
            return Results.ToolbarItems.Single(t => (t.IconImageSource as FileImageSource)?.File == icon);
        }

        public IMenuItemController ToolbarText(Page page, string text)
        {
            return page.ToolbarItems.Single(t => t.Text == text);
        }

        public Button Button(Element root, string image)
        {
            return All<Button>(root).Single(b => (b.ImageSource as FileImageSource)?.File == image);
        }

        /// <summary>The card a renderer would show for the result at this index.</summary>
        public View Card(int index)
        {
            return ((ViewCell)Results.ListView.TemplatedItems[index]).View;
        }

        public void OpenMenuItem(string title)
        {
            ListView menu = ((MasterPage)Main.Master).ListView;
            // Selecting the item is what navigates; the wait relies on the opened page having the
            // menu title as its own Title.
            menu.SelectedItem = menu.ItemsSource.Cast<MasterPageItem>().Single(i => i.Title == title);
            RunUntil(() => VisiblePage.Title == title);
        }

        public Page VisiblePage => ((NavigationPage)Main.Detail).CurrentPage;

        public static T Find<T>(Element root) where T : Element => All<T>(root).First();

        /// <summary>
        /// Walks depth-first, yielding the root before its logical children, and does so lazily, so
        /// Find stops at the first match.
        /// </summary>
        public static IEnumerable<T> All<T>(Element root) where T : Element
        {
            if (root is T match)
            {
                yield return match;
            }
            foreach (Element child in root.LogicalChildren)
            {
                foreach (T found in All<T>(child))
                {
                    yield return found;
                }
            }
        }

        public void Dispose()
        {
            Looper.MainLooper.Quit();
            Console.SetOut(_console);
        }
    }
}
