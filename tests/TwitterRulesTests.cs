/*
 * Pins the per-post rules of the twitter search. Each test seeds tweets whose texts share a short
 * prefix keyword, searches for it, and reads the listed items back.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace PeekALot.Tests
{
    /// <summary>The rules the search rests on: kind, day window, duplicates, ordering, text, hot mark, keyword matching.</summary>
    public class TwitterRulesTests
    {
        [Fact]
        public void KindComesFromTheFirstMediaElseTheFirstUrl()
        {
            // Media wins when present, so the photo tweet is an image despite its plain link.
            // Without media the URL decides: an image file extension in any case, a known video or
            // audio host, otherwise a link. No URL at all means status.
            var data = Tweets.Data(
                Tweets.Tweet("k photo", hoursAgo: 1, media: "photo", url: "https://site.example/a"),
                Tweets.Tweet("k jpg", hoursAgo: 2, url: "https://cdn.example/pic.JPG"),
                Tweets.Tweet("k vimeo", hoursAgo: 3, url: "https://vimeo.com/1"),
                Tweets.Tweet("k spotify", hoursAgo: 4, url: "https://open.spotify.com/x"),
                Tweets.Tweet("k plain", hoursAgo: 5, url: "https://news.example/story"),
                Tweets.Tweet("k status", hoursAgo: 6));
            using (var run = new AppRun().WriteData("twitter", data).Start())
            {
                run.Search("k");
                var kinds = run.Items.ToDictionary(i => i.Content1, i => i.SocialItemType);
                Assert.Equal(SocialItemTypes.SocialItemType_Image, kinds["k photo"]);
                Assert.Equal(SocialItemTypes.SocialItemType_Image, kinds["k jpg"]);
                Assert.Equal(SocialItemTypes.SocialItemType_Video, kinds["k vimeo"]);
                Assert.Equal(SocialItemTypes.SocialItemType_Audio, kinds["k spotify"]);
                Assert.Equal(SocialItemTypes.SocialItemType_Link, kinds["k plain"]);
                Assert.Equal(SocialItemTypes.SocialItemType_Status, kinds["k status"]);

                // The photo still exposes its URL as Link_URL and is flagged as a media image; the
                // status post shows no link button.
                ResultsPageItem photo = run.Items.Single(i => i.Content1 == "k photo");
                Assert.Equal("https://site.example/a", photo.Link_URL);
                Assert.True(photo.MediaImage);
                Assert.False(run.Items.Single(i => i.Content1 == "k status").LinkButtonVisible);
            }
        }

        [Fact]
        public void PostsOutsideTheDayWindowAreLeftOut()
        {
            // A post 13 days old is kept and one 15 days old is dropped, so the cut-off lies
            // between.
            var data = Tweets.Data(Tweets.Tweet("w new", hoursAgo: 13 * 24), Tweets.Tweet("w old", hoursAgo: 15 * 24));
            using (var run = new AppRun().WriteData("twitter", data).Start())
            {
                run.Search("w");
                Assert.Equal(new[] { "w new" }, run.Items.Select(i => i.Content1));
            }
        }

        [Fact]
        public void DuplicatesAreRemovedOnlyWhileTheSettingIsOn()
        {
            // Duplicates are matched on exact text: the two identical posts collapse to one, and
            // the capitalised one stays, giving 2.
            var data = Tweets.Data(Tweets.Tweet("d same text"), Tweets.Tweet("d same text"), Tweets.Tweet("d Same text"));
            using (var run = new AppRun().WriteData("twitter", data).Start())
            {
                run.Search("d");
                Assert.Equal(2, run.Items.Count);

                // Turning the setting off takes effect on the next search without a restart.
                Settings.Settings_RemoveTwitterDuplicates = false;
                run.Search("d");
                Assert.Equal(3, run.Items.Count);
            }
        }

        [Fact]
        public void TextLosesItsLinksAndHotPostsAreMarked()
        {
            // The original has 500 likes, so Tweet gives it 250 retweets.
            var retweeted = Tweets.Tweet("original", likes: 500);
            var data = Tweets.Data(
                Tweets.Tweet("t read this &amp; that https://t.co/abc", likes: 100),
                Tweets.Tweet("t quiet", hoursAgo: 2, likes: 99),
                Tweets.Tweet("t shared", hoursAgo: 3, retweeted: retweeted));
            using (var run = new AppRun().WriteData("twitter", data).Start())
            {
                run.Search("t");
                // The t.co link is cut out, leaving its preceding space, and &amp; is decoded to
                // &.
                Assert.Equal(new[] { "t read this & that ", "t quiet", "t shared" }, run.Items.Select(i => i.Content1));
                // 100 likes make a post hot and 99 do not. The shared post shows its original's
                // counts and is hot too.
                Assert.Equal(new[] { true, false, true }, run.Items.Select(i => i.HotPost));
                Assert.Equal("Retweets 250  Likes 500", run.Items[2].Title3);
            }
        }

        [Fact]
        public void TypedTextListsMatchingSearchesElseTrendingKeywords()
        {
            using (var run = new AppRun().WriteData("twitter", Tweets.Data(Tweets.Tweet("harbour"))).Start())
            {
                run.Search("Harbour Lights");
                run.Search("lighthouse");
                run.ToolbarIcon("toolbar_search").Activate();
                SearchBar searchBar = AppRun.Find<SearchBar>(run.Results);
                var suggestions = (VisualElement)run.Results.ListView_searchBar.Parent;
                var trending = (VisualElement)run.Results.ListView_trending.Parent;

                // Matching ignores case and position: "LIGHT" finds both saved keywords, and the
                // suggestions then replace the trends.
                searchBar.Text = "LIGHT";
                Assert.Equal(new[] { "Harbour Lights", "lighthouse" }, ((IEnumerable<SearchKeyword>)run.Results.ListView_searchBar.ItemsSource).Select(k => k.Keyword));
                Assert.True(suggestions.IsVisible);
                Assert.False(trending.IsVisible);

                // With no saved keyword matching, the trending list shows instead.
                searchBar.Text = "zebra";
                Assert.False(suggestions.IsVisible);
                Assert.True(trending.IsVisible);
            }
        }
    }
}
