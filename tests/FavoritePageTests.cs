/*
 * Checks the favourites page: each test seeds three tweets, searches for "f", adds favourites
 * straight through the social network manager, then pushes a FavoritePage onto the detail
 * navigation and checks its title, list, toolbar texts and card buttons. The captured console
 * shows what the share and browser buttons did, and a reused HOME shows favourites surviving a
 * restart.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace PeekALot.Tests
{
    /// <summary>The favourites page behind its notice, opened directly over the results.</summary>
    public class FavoritePageTests
    {
        /// <summary>
        /// Listed newest first; only "f site" carries a link, and only "f picture" has media and
        /// 150 likes, so hiding links removes the site and hot ordering lifts the picture to the
        /// top.
        /// </summary>
        static object Posts => Tweets.Data(
            Tweets.Tweet("f news", hoursAgo: 1),
            Tweets.Tweet("f site", hoursAgo: 2, url: "https://site.example/page"),
            Tweets.Tweet("f picture", hoursAgo: 3, media: "photo", likes: 150));

        static FavoritePage Open(AppRun run)
        {
            var page = new FavoritePage();
            // The push finishes only while the looper is pumped, so it is awaited through the run.
            run.Await(run.Main.Detail.Navigation.PushAsync(page));
            return page;
        }

        static ResultsPageItem Item(FavoritePage page, int index) => page.ListView.ItemsSource.Cast<ResultsPageItem>().ElementAt(index);

        static View Card(FavoritePage page, int index) => ((ViewCell)page.ListView.TemplatedItems[index]).View;

        [Fact]
        public void FavouritesAreListedSavedAndLoadedAtTheNextStart()
        {
            string home;
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                home = run.Home;
                run.Search("f");
                foreach (ResultsPageItem item in run.Items.Take(2))
                {
                    // Favourites are added from the manager's item behind each result card, not
                    // through the card's button.
                    App._socialNetworkManager.AddSocialItemToFavourites(App._socialNetworkManager.GetSocialNetworkResultItem(item));
                }
                FavoritePage page = Open(run);
                Assert.Equal("2 posts", page.Title);
                run.Activity.OnBackPressed();
                run.RunUntil(() => run.VisiblePage == run.Results);
                Assert.Equal("item_favourite1", run.Items[0].FavouriteButtonFileImageSource.File);
            }
            // Same HOME, so the saved favourites load again; the data folder is new, hence
            // WriteData again.
            using (var run = new AppRun(home).WriteData("twitter", Posts).Start())
            {
                FavoritePage page = Open(run);
                Assert.Equal("2 posts", page.Title);
                // The order in which favourites were added is kept after reloading.
                Assert.Equal(new[] { "f news", "f site" }, page.ListView.ItemsSource.Cast<ResultsPageItem>().Select(i => i.Content1));
            }
        }

        [Fact]
        public void FavouritesPageFiltersOrdersClearsAndRemoves()
        {
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                run.Search("f");
                foreach (ResultsPageItem item in run.Items)
                {
                    App._socialNetworkManager.AddSocialItemToFavourites(App._socialNetworkManager.GetSocialNetworkResultItem(item));
                }
                FavoritePage page = Open(run);

                run.ToolbarText(page, "Links : hide").Activate();
                Assert.Equal(new[] { "f news", "f picture" }, page.ListView.ItemsSource.Cast<ResultsPageItem>().Select(i => i.Content1));
                // The link toolbar setting is separate for the two pages: the favourites one turns
                // off, the results one stays on.
                Assert.False(Settings.Settings_FavoritePage_ToolBar_Link);
                Assert.True(Settings.Settings_ResultPage_ToolBar_Link);

                run.ToolbarText(page, "Hot ordering : enable").Activate();
                Assert.Equal("f picture", Item(page, 0).Content1);
                Assert.Equal("Hot enabled", page.Title);

                run.ToolbarText(page, "Show all").Activate();
                Assert.Equal(3, page.ListView.ItemsSource.Cast<ResultsPageItem>().Count());

                // After hot ordering and Show all, card 0 is "f picture", so its favourite button
                // removes that post and the title drops to two.
                run.Button(Card(page, 0), "item_favourite1").SendClicked();
                Assert.Equal("2 posts", page.Title);
                Assert.DoesNotContain(page.ListView.ItemsSource.Cast<ResultsPageItem>(), i => i.Content1 == "f picture");

                run.ToolbarText(page, "Clear favorites").Activate();
                Assert.Equal("Favorites cleared", page.Title);
                Assert.Empty(page.ListView.ItemsSource.Cast<ResultsPageItem>());
            }
        }

        [Fact]
        public void FavouriteCardsShareAndOpenAndKeepTheMarks()
        {
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                run.Search("f");
                // Results are newest first, so index 1 is "f site", the post with its own link.
                ResultsPageItem site = run.Items[1];
                App._socialNetworkManager.AddSocialItemToFavourites(App._socialNetworkManager.GetSocialNetworkResultItem(site));
                FavoritePage page = Open(run);

                View card = Card(page, 0);
                run.Button(card, "item_share.png").SendClicked();
                run.Button(card, "item_open").SendClicked();
                run.Button(card, "item_link").SendClicked();
                // Share and open both use the post's network URL, while the link button opens the
                // post's own link.
                Assert.Contains("Share: " + site.SocialNetwork_URL, run.Output);
                Assert.Contains("Browser: " + site.SocialNetwork_URL, run.Output);
                Assert.Contains("Browser: https://site.example/page", run.Output);

                run.ToolbarText(page, "Status : hide").Activate();
                Assert.Equal("item_open1", Item(page, 0).OpenButtonFileImageSource.File);
                Assert.Equal("item_link1", Item(page, 0).LinkButtonFileImageSource.File);
            }
        }
    }
}
