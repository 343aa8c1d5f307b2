/*
 * Checks one plain search end to end: posts without the keyword are left out, matches are grouped
 * by kind and listed newest first within a kind, and the title passes through "0 posts" before the
 * final count. A keyword of only blanks must leave the page empty.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace PeekALot.Tests
{
    public class SearchTests
    {
        [Fact]
        public void SearchListsTheMatchingPostsByKindAndDate()
        {
            var data = Tweets.Data(
                Tweets.Tweet("harbour video", hoursAgo: 5, url: "https://youtu.be/abc"),
                Tweets.Tweet("harbour news today", hoursAgo: 1),
                Tweets.Tweet("harbour picture", hoursAgo: 3, media: "photo"),
                Tweets.Tweet("harbour older news", hoursAgo: 2),
                Tweets.Tweet("something else entirely", hoursAgo: 1));
            using (var run = new AppRun().WriteData("twitter", data).Start())
            {
                run.Search("harbour");

                Assert.Equal("4 posts", run.Results.Title);
                // Kind outranks age: the 2-hour-old status sorts ahead of the 3-hour-old picture,
                // and the 5-hour-old video comes last.
                Assert.Equal(new[] { "harbour news today", "harbour older news", "harbour picture", "harbour video" }, run.Items.Select(i => i.Content1));
                Assert.Equal(new[] { SocialItemTypes.SocialItemType_Status, SocialItemTypes.SocialItemType_Status, SocialItemTypes.SocialItemType_Image, SocialItemTypes.SocialItemType_Video },
                    run.Items.Select(i => i.SocialItemType));
                Assert.True(run.Results.ListView.IsVisible);
                // The output log shows the count reset to 0 before the final 4.
                Assert.Contains("Title: 0 posts", run.Output);
                Assert.Contains("Title: 4 posts", run.Output);
            }
        }

        [Fact]
        public void BlankKeywordRunsNoSearch()
        {
            using (var run = new AppRun().WriteData("twitter", Tweets.Data(Tweets.Tweet("harbour"))).Start())
            {
                // Only spaces count as blank, so no search runs and the title stays at 0 posts.
                run.Search("  ");
                Assert.Equal("0 posts", run.Results.Title);
                Assert.Empty(run.Items);
            }
        }
    }
}
