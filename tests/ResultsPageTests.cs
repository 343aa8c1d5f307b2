/*
 * Drives the results page of a started AppRun and checks what the user sees: stopping a search,
 * keyword history that outlives a restart, trending suggestions, kind filters, view buttons, card
 * buttons, full-version notices, the back button and connection changes. Each test seeds twitter
 * data with WriteData and starts the app. It then acts through toolbar items, buttons and list
 * selections, and reads run.Results, run.Items and the captured run.Output. Tests that check
 * persistence keep run.Home from the first run and pass it to a second AppRun. Waits poll static
 * App._socialNetworkManager fields so assertions run only once a search has settled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;

namespace PeekALot.Tests
{
    public class ResultsPageTests
    {
        /// <summary>
        /// Five matching posts, an hour apart: a plain status, a link, a photo, a video and an
        /// audio URL. Later tests rely on them listing in this order, so Items[1] is the link and
        /// Items[2] the picture.
        /// </summary>
        static object Harbour => Tweets.Data(
            Tweets.Tweet("harbour news", hoursAgo: 1),
            Tweets.Tweet("harbour site", hoursAgo: 2, url: "https://harbour.example/page"),
            Tweets.Tweet("harbour picture", hoursAgo: 3, media: "photo"),
            Tweets.Tweet("harbour clip", hoursAgo: 4, media: "video"),
            Tweets.Tweet("harbour song", hoursAgo: 5, url: "https://soundcloud.com/harbour"));

        /// <summary>
        /// Thirty matching posts, so a search stopped after the second is counted must end with
        /// fewer than all of them listed.
        /// </summary>
        static object ManyTweets => Tweets.Data(Enumerable.Range(1, 30).Select(i => Tweets.Tweet("harbour " + i, hoursAgo: i)).ToArray());

        /// <summary>
        /// Runs once stopping through Pause, the app going to sleep, and once through the cancel
        /// button; both must end the same way.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CancelOrSleepStopsARunningSearch(bool sleep)
        {
            using (var run = new AppRun().WriteData("twitter", ManyTweets).Start())
            {
                // With wait: false the call returns while the search is still running, so the test
                // can act on it midway.
                run.Search("harbour", wait: false);
                // Waiting for two counted items makes the stop land after the search has begun
                // producing results.
                run.RunUntil(() => App._socialNetworkManager._totalItemsFound >= 2);
                if (sleep)
                {
                    run.Pause();
                }
                else
                {
                    run.Button(run.Results, "cancel.png").SendClicked();
                }
                // Stopping finishes asynchronously; waiting for _searchActive to clear lets the
                // title and list settle before asserting.
                run.RunUntil(() => !App._socialNetworkManager._searchActive);

                Assert.Equal("Search cancelled", run.Results.Title);
                // At least one post was listed before the stop, and not all 30 were reached.
                Assert.InRange(run.Items.Count, 1, 29);
            }
        }

        [Fact]
        public void PreviousSearchesAreKeptAcrossStartsAndSearchedAgain()
        {
            string home;
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                // Keeps this run's home so the second AppRun starts on the same saved state.
                home = run.Home;
                run.Search("harbour");
                run.Search("ships");
                // Differs only in case from the first search; the counts below expect it to add to
                // "harbour" and keep the first spelling.
                run.Search("HARBOUR");
                run.OpenMenuItem("Help");
            }
            using (var run = new AppRun(home).WriteData("twitter", Harbour).Start())
            {
                var keywords = App._socialNetworkManager._searchKeywords;
                // Expects one entry per distinct keyword with its use count: "harbour" twice (two
                // spellings), "ships" once.
                Assert.Equal(new[] { "harbour:2", "ships:1" }, keywords.Select(k => k.Keyword + ":" + k.TotalUses));

                run.ToolbarIcon("toolbar_search").Activate();
                // Typing "arb" filters saved keywords by substring, so "harbour" matches and
                // "ships" does not.
                AppRun.Find<SearchBar>(run.Results).Text = "arb";
                var matches = ((IEnumerable<SearchKeyword>)run.Results.ListView_searchBar.ItemsSource).ToList();
                Assert.Equal(new[] { "harbour" }, matches.Select(k => k.Keyword));
                // Reads the label inside the first rendered cell, which checks that the item
                // template shows Keyword and not only that the source is right.
                Assert.Equal("harbour", ((Label)((ViewCell)run.Results.ListView_searchBar.TemplatedItems[0]).View.LogicalChildren[0].LogicalChildren[0]).Text);

                // Selecting a suggestion runs a search for it. Once its five posts are in and the
                // search has ended, the use count has grown from 2 to 3.
                run.Results.ListView_searchBar.SelectedItem = matches[0];
                run.RunUntil(() => run.Results.Title == "5 posts" && !App._socialNetworkManager._searchActive);
                Assert.Equal(3, keywords[0].TotalUses);
            }
        }

        [Fact]
        public void TrendingKeywordsShowWhenTheSearchBarOpensAndSearchWhenSelected()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                run.ToolbarIcon("toolbar_search").Activate();
                // Opening the search bar with no text typed is enough to show the trending list.
                Assert.True(((VisualElement)run.Results.ListView_trending.Parent).IsVisible);

                var trending = ((IEnumerable<TrendingKeyword>)run.Results.ListView_trending.ItemsSource).ToList();
                // The first trending entry comes from Tweets.Data's "#Harbour".
                run.Results.ListView_trending.SelectedItem = trending[0];
                run.RunUntil(() => run.Results.Title == "5 posts" && !App._socialNetworkManager._searchActive);
                // The selection is written into the search bar without the leading '#'.
                Assert.Equal("Harbour", AppRun.Find<SearchBar>(run.Results).Text);
            }
        }

        [Fact]
        public void FiltersHideAndShowKindsAndLastAcrossStarts()
        {
            string home;
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                home = run.Home;
                run.Search("harbour");
                // Hiding status and then images leaves link, video and audio; the title reports
                // the most recent filter change.
                run.ToolbarText(run.Results, "Status : hide").Activate();
                run.ToolbarText(run.Results, "Images : hide").Activate();
                Assert.Equal(new[] { SocialItemTypes.SocialItemType_Link, SocialItemTypes.SocialItemType_Video, SocialItemTypes.SocialItemType_Audio }, run.Items.Select(i => i.SocialItemType));
                Assert.Equal("Image posts - hiden", run.Results.Title);

                // Showing status again brings back the one status post: four in all, with the
                // image still hidden.
                run.ToolbarText(run.Results, "Status : show").Activate();
                Assert.Equal(4, run.Items.Count);
                Assert.Equal("Status posts - shown", run.Results.Title);
            }
            using (var run = new AppRun(home).WriteData("twitter", Harbour).Start())
            {
                // After restart the images filter is still off, so its toolbar item offers to show
                // them, and a new search leaves images out.
                Assert.Contains(run.Results.ToolbarItems, t => t.Text == "Images : show");
                run.Search("harbour");
                Assert.DoesNotContain(run.Items, i => i.SocialItemType == SocialItemTypes.SocialItemType_Image);

                // Show all clears every filter, restoring all five posts and flipping the images
                // item back to offering hide.
                run.ToolbarText(run.Results, "Show all").Activate();
                Assert.Equal(5, run.Items.Count);
                Assert.Contains(run.Results.ToolbarItems, t => t.Text == "Images : hide");
            }
        }

        [Fact]
        public void ViewButtonsJumpToTheirKind()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                run.Search("harbour");
                // Each view button sets the title to the kind it jumps to.
                run.Button(run.Results, "button_video.png").SendClicked();
                Assert.Equal("Posts - videos", run.Results.Title);
                run.Button(run.Results, "button_audio.png").SendClicked();
                Assert.Equal("Posts - audio", run.Results.Title);
            }
        }

        [Fact]
        public void CardsOpenThePostAndTheLinkAndKeepTheMark()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                run.Search("harbour");
                // The link post's own post URL and the URL inside its text must both reach the
                // output as "Browser:" lines.
                ResultsPageItem site = run.Items[1];
                View card = run.Card(1);
                // item_open opens the post URL and item_link the URL found in the tweet.
                run.Button(card, "item_open").SendClicked();
                run.Button(card, "item_link").SendClicked();
                Assert.Contains("Browser: " + site.SocialNetwork_URL, run.Output);
                Assert.Contains("Browser: https://harbour.example/page", run.Output);

                var picture = run.Items[2];
                // A picture card holds several images; the first and the last are each tapped, and
                // each tap must open the post.
                var images = AppRun.All<Image>(run.Card(2)).ToList();
                ((TapGestureRecognizer)images[0].GestureRecognizers[0]).SendTapped(images[0]);
                ((TapGestureRecognizer)images.Last().GestureRecognizers[0]).SendTapped(images.Last());
                // Split yields one more piece than there are matches, so 3 pieces mean the post
                // was opened twice.
                Assert.Equal(2, run.Output.Split("Browser: " + picture.SocialNetwork_URL).Length - 1);

                // Hiding audio rebuilds the list, and the opened marks must survive it. Audio
                // sorts last, so indices 0 to 2 still point at status, link and picture. An opened
                // button's icon file carries a 1 suffix.
                run.ToolbarText(run.Results, "Audio : hide").Activate();
                Assert.True(run.Items[1].SocialNetwork_URL_Opened);
                Assert.Equal("item_link1", run.Items[1].LinkButtonFileImageSource.File);
                Assert.Equal("item_open1", run.Items[2].OpenButtonFileImageSource.File);
                Assert.False(run.Items[0].SocialNetwork_URL_Opened);
            }
        }

        [Fact]
        public void OpeningWithTheConnectionDownSaysSo()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                run.Search("harbour");
                // The connection is dropped after the search, so only the open attempt meets it.
                CrossConnectivity.Current.IsConnected = false;
                run.Button(run.Card(0), "item_open").SendClicked();
                Assert.Contains("Alert: Social Viewer: No Internet connection available.", run.Output);
                // No browser launch is attempted at all.
                Assert.DoesNotContain("Browser:", run.Output);
            }
        }

        [Fact]
        public void FullVersionNoticesStay()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                run.Search("harbour");
                run.ToolbarIcon("toolbar_favourite").Activate();
                run.ToolbarIcon("toolbar_hot").Activate();
                View card = run.Card(0);
                run.Button(card, "item_favourite").SendClicked();
                run.Button(card, "item_share.png").SendClicked();
                // The buy button must open the market: store link rather than show a notice.
                AppRun.All<Button>(run.Results).Single(b => b.Text == "Buy full version").SendClicked();

                Assert.Contains("Favorites only available in the full version", run.Output);
                Assert.Contains("Hot ordering only available in the full version", run.Output);
                Assert.Contains("Favoriting only available in the full version", run.Output);
                Assert.Contains("Sharing only available in the full version", run.Output);
                Assert.Contains("Browser: market://details?id=com.garreto.peekalot", run.Output);
                // Sharing only shows its notice; nothing is handed to a share.
                Assert.DoesNotContain("Share:", run.Output);
            }
        }

        [Fact]
        public void BackAsksBeforeClosingTheApp()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start())
            {
                run.Activity.OnBackPressed();
                // Alerts are declined unless AcceptAlerts is set, so the first press answers No
                // and the main looper keeps running.
                run.RunUntil(() => run.Output.Contains("Exit the app? -> No"));
                Assert.False(Looper.MainLooper.HasQuit);

                Xamarin.Forms.Forms.AcceptAlerts = true;
                run.Activity.OnBackPressed();
                // With alerts accepted, the second press quits the main looper.
                run.RunUntil(() => Looper.MainLooper.HasQuit);
                Assert.Contains("Exit the app? -> Yes", run.Output);
            }
        }

        [Fact]
        public void ConnectionLostAndBackRestartsTheNetworks()
        {
            using (var run = new AppRun().WriteData("twitter", Harbour).Start(connected: false))
            {
                // Setting the value raises the change handler; the title it writes ends with a
                // period, unlike the one shown at start.
                CrossConnectivity.Current.IsConnected = false;
                Assert.Equal("No Internet connection.", run.Results.Title);

                // Coming back online restarts the networks: the title returns to Ready, trends
                // load with '#' removed, and a search finds all five posts.
                CrossConnectivity.Current.IsConnected = true;
                Assert.Equal("Ready", run.Results.Title);
                Assert.Equal(new[] { "Harbour", "Ships" }, ((IEnumerable<TrendingKeyword>)run.Results.ListView_trending.ItemsSource).Select(t => t.Keyword));
                run.Search("harbour");
                Assert.Equal("5 posts", run.Results.Title);
            }
        }
    }
}
