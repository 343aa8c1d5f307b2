/*
 * Drives each full-version network class on its own: a test writes that network's JSON file,
 * constructs the class, calls Start and awaits SearchNetwork through the run's looper, then checks
 * the SocialNetworkItem list in _items. Data is built from anonymous objects serialised by
 * Json.NET, with ages relative to now so the previous-days filter can be exercised. Each network
 * is checked for which entries are kept, how titles, stats, links, media and item types are
 * filled, whether a post is marked hot, how many items a large result gives, and that an
 * unreadable file leaves an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeekALot.Tests
{
    /// <summary>The networks behind the full-version notices, each started and searched directly.</summary>
    public class NetworkTests
    {
        /// <summary>
        /// Uses local time; an age of 24 * 20 hours is 20 days back, older than the 14 previous
        /// days the settings show by default.
        /// </summary>
        static DateTime HoursAgo(double hours) => DateTime.Now.AddHours(-hours);

        /// <summary>
        /// The id object carries videoId only for "youtube#video" and playlistId only for
        /// "youtube#playlist"; a channel gets neither. The thumbnail URL comes from the id, e.g.
        /// "v1" gives ".../v1.jpg".
        /// </summary>
        static object YouTubeResult(string kind, string id, string title, double hoursAgo = 1) => new
        {
            id = new { kind, videoId = kind == "youtube#video" ? id : null, playlistId = kind == "youtube#playlist" ? id : null },
            snippet = new
            {
                publishedAt = HoursAgo(hoursAgo), channelId = "ch-" + id, channelTitle = "Channel " + id,
                title, description = "About " + title, thumbnails = new { high = new { url = "https://yt.example/" + id + ".jpg" } }
            }
        };

        [Fact]
        public void YouTubeFindsVideosChannelsAndPlaylistsWithTheirStats()
        {
            using (var run = new AppRun().Start())
            {
                // The file holds both the search results and a videos list with statistics for v1
                // and v2 only; the other results have no stats.
                run.WriteData("youtube", new
                {
                    results = new[]
                    {
                        YouTubeResult("youtube#video", "v1", "cats playing"),
                        YouTubeResult("youtube#video", "v2", "more cats", hoursAgo: 2),
                        YouTubeResult("youtube#channel", "c1", "cats channel", hoursAgo: 3),
                        YouTubeResult("youtube#playlist", "p1", "cats playlist", hoursAgo: 4),
                        YouTubeResult("youtube#video", "v3", "old cats", hoursAgo: 24 * 20),
                        YouTubeResult("youtube#video", "v4", "dogs")
                    },
                    videos = new[]
                    {
                        new { id = "v1", statistics = new { viewCount = 100000, likeCount = 1234 } },
                        new { id = "v2", statistics = new { viewCount = 99999, likeCount = 5 } }
                    }
                });
                var youTube = new SocialNetwork_YouTube();
                youTube.Start();
                run.Await(youTube.SearchNetwork("cats"));

                // Items are keyed by the first line of Content1, which is the title; the
                // 20-day-old video and the "dogs" one are left out.
                var items = youTube._items.ToDictionary(i => i.Content1.Split('\n')[0]);
                Assert.Equal(new[] { "cats playing", "more cats", "cats channel", "cats playlist" }, items.Keys);
                // Counts are written with thousands separators and two spaces between the views
                // and likes parts.
                Assert.Equal("Views 100,000  Likes 1,234", items["cats playing"].Title3);
                // Only v1 is hot: 100,000 views against v2's 99,999.
                Assert.Equal(new[] { true, false, false, false }, items.Values.Select(i => i.HotPost));
                Assert.Equal("https://www.youtube.com/watch?v=v1", items["cats playing"].Link_URL);
                // A channel gets the fixed text "Channel." instead of stats and has no link, while
                // a playlist links to its list page.
                Assert.Equal("Channel.", items["cats channel"].Title3);
                Assert.Null(items["cats channel"].Link_URL);
                Assert.Equal("https://www.youtube.com/playlist?list=p1", items["cats playlist"].Link_URL);
                // Every kind, channel and playlist included, is typed as video.
                Assert.All(items.Values, i => Assert.Equal(SocialItemTypes.SocialItemType_Video, i.SocialItemType));
                Assert.Equal("https://yt.example/v1.jpg", items["cats playing"].MediaImageURL);

                // A JSON string can't be read as results; the search then leaves _items empty,
                // dropping the items of the previous search.
                run.WriteData("youtube", "unavailable");
                run.Await(youTube.SearchNetwork("cats"));
                Assert.Empty(youTube._items);
            }
        }

        [Fact]
        public void YouTubeAsksForPagesOfFortyUpToTheResultTotal()
        {
            using (var run = new AppRun().Start())
            {
                // 100 matching videos, each an hour older than the one before, with no statistics.
                run.WriteData("youtube", new { results = Enumerable.Range(1, 100).Select(i => YouTubeResult("youtube#video", "v" + i, "cats " + i, hoursAgo: i)), videos = new object[0] });
                var youTube = new SocialNetwork_YouTube();
                youTube.Start();
                run.Await(youTube.SearchNetwork("cats"));
                // The result stops at 80, the default result total asserted in the menu tests.
                Assert.Equal(80, youTube._items.Count);
            }
        }

        /// <summary>
        /// When large is false, largeUrl is null; the medium URL is always present. Titles double
        /// as URL names, e.g. "bridge" gives "..._b.jpg" and "..._m.jpg".
        /// </summary>
        static object Photo(string title, string[] tags, double hoursAgo = 1, int views = 0, int faves = 0, bool isPublic = true, string media = "photo", bool large = true) => new
        {
            tags, title, isPublic, media, views, countFaves = faves, ownerName = "Owner of " + title,
            dateUploaded = HoursAgo(hoursAgo),
            largeUrl = large ? "https://flickr.example/" + title + "_b.jpg" : null,
            mediumUrl = "https://flickr.example/" + title + "_m.jpg"
        };

        [Fact]
        public void FlickrFindsPublicTaggedPhotosWithTheirViews()
        {
            using (var run = new AppRun().Start())
            {
                // Only "bridge" and "car" come back: "secret" is not public, "clip" is a video,
                // "small" has no large URL, "old" is 20 days old and "tree" matches neither word.
                run.WriteData("flickr", new[]
                {
                    Photo("bridge", new[] { "red", "bridge" }, views: 500, faves: 12),
                    Photo("car", new[] { "CAR" }, hoursAgo: 2, views: 499),
                    Photo("secret", new[] { "red" }, isPublic: false),
                    Photo("clip", new[] { "red" }, media: "video"),
                    Photo("small", new[] { "red" }, large: false),
                    Photo("old", new[] { "red" }, hoursAgo: 24 * 20),
                    Photo("tree", new[] { "green" })
                });
                var flickr = new SocialNetwork_Flickr();
                flickr.Start();
                // "car" matches through its tag "CAR" despite the case, and "bridge" through
                // "red", so either word of the query is enough.
                run.Await(flickr.SearchNetwork("red car"));

                Assert.Equal(new[] { "bridge", "car" }, flickr._items.Select(i => i.Content1));
                // Favs are written only when non-zero; bridge at 500 views is hot, car at 499 is
                // not.
                Assert.Equal(new[] { "Views 500  Favs 12", "Views 499" }, flickr._items.Select(i => i.Title3));
                Assert.Equal(new[] { true, false }, flickr._items.Select(i => i.HotPost));
                Assert.Equal("https://flickr.example/bridge_b.jpg", flickr._items[0].MediaImageURL);
                Assert.Equal(SocialItemTypes.SocialItemType_Image, flickr._items[0].SocialItemType);

                // The static setting stays changed for the rest of this run; with HD off the
                // medium URL is used.
                Settings.Settings_FlickrHDImages = false;
                run.Await(flickr.SearchNetwork("red car"));
                Assert.Equal("https://flickr.example/bridge_m.jpg", flickr._items[0].MediaImageURL);

                run.WriteData("flickr", "unavailable");
                run.Await(flickr.SearchNetwork("red car"));
                Assert.Empty(flickr._items);
            }
        }

        [Fact]
        public void FlickrAsksForPagesOfAHundredUpToTheResultTotal()
        {
            using (var run = new AppRun().Start())
            {
                // 300 photos whose age grows by 0.01 hours each, so p1 is newest and list order
                // equals age order.
                run.WriteData("flickr", Enumerable.Range(1, 300).Select(i => Photo("p" + i, new[] { "red" }, hoursAgo: i / 100.0)));
                // A total above the default 80 is set directly, without going through the
                // full-version check on the settings page.
                Settings.Settings_SearchResultsTotal = 280;
                var flickr = new SocialNetwork_Flickr();
                flickr.Start();
                run.Await(flickr.SearchNetwork("red"));
                // Exactly the 280 newest photos come back, in age order.
                Assert.Equal(Enumerable.Range(1, 280).Select(i => "p" + i), flickr._items.Select(i => i.Content1));
            }
        }

        static object Post(string type, string blog, double hoursAgo = 1, long notes = 0, string tag = "sea", object fields = null)
        {
            // A dictionary rather than an anonymous type, so each kind of post can hold its own
            // extra fields.
            var post = new Dictionary<string, object>
            {
                ["type"] = type, ["blogName"] = blog, ["tags"] = new[] { tag }, ["notesCount"] = notes,
                ["timestamp"] = HoursAgo(hoursAgo), ["url"] = "https://tumblr.example/" + blog
            };
            // Each public property of the fields object is copied in by name and may replace a
            // base key; null fields adds nothing.
            foreach (var field in (fields ?? new object()).GetType().GetProperties())
            {
                post[field.Name] = field.GetValue(fields);
            }
            return post;
        }

        [Fact]
        public void TumblrTurnsEachKindOfPostIntoAnItem()
        {
            using (var run = new AppRun().Start())
            {
                // Quote posts, the "land" tag and the 20-day-old post drop out, leaving six items,
                // one per kind.
                run.WriteData("tumblr", new[]
                {
                    Post("text", "texts", 1, 10, fields: new { title = "Waves", body = "Big waves today" }),
                    Post("link", "links", 2, 9, fields: new { title = "Clip", description = "Watch", linkUrl = "https://youtu.be/x" }),
                    Post("photo", "photos", 3, fields: new { caption = "Shore", photo = new { originalSize = new { imageUrl = "https://t.example/o.jpg" }, alternateSizes = new[] { new { imageUrl = "https://t.example/a0.jpg" }, new { imageUrl = "https://t.example/a1.jpg" } } } }),
                    Post("photo", "snapshots", 3.5, fields: new { caption = "Sand", photo = new { alternateSizes = new[] { new { imageUrl = "https://t.example/s0.jpg" } } } }),
                    Post("video", "videos", 4, fields: new { caption = "Surf", thumbnailUrl = "https://t.example/v.jpg" }),
                    Post("audio", "audios", 5, fields: new { caption = "Song", artist = "Band", trackName = "Tide", audioUrl = "https://t.example/s.mp3" }),
                    Post("quote", "quotes", 6),
                    Post("text", "other", 1, tag: "land", fields: new { title = "Hills", body = "Green" }),
                    Post("text", "old", 24 * 20, fields: new { title = "Old", body = "News" })
                });
                var tumblr = new SocialNetwork_Tumblr();
                tumblr.Start();
                run.Await(tumblr.SearchNetwork("sea"));

                var items = tumblr._items.ToDictionary(i => i.Title1);
                Assert.Equal(new[] { "texts", "links", "photos", "snapshots", "videos", "audios" }, items.Keys);
                Assert.Equal("Big waves today", items["texts"].Content1);
                // Notes 10 makes the text post hot, while the link post at 9 is not.
                Assert.True(items["texts"].HotPost);
                Assert.Equal("Notes 10", items["texts"].Title3);
                Assert.False(items["links"].HotPost);
                // A link post whose URL is a youtu.be address counts as video.
                Assert.Equal(SocialItemTypes.SocialItemType_Video, items["links"].SocialItemType);
                Assert.Equal(SocialItemTypes.SocialItemType_Image, items["photos"].SocialItemType);
                // The photo links to its original size but shows the second alternate size (index
                // 1); "snapshots", with no original and only one alternate, gets no image.
                Assert.Equal("https://t.example/o.jpg", items["photos"].Link_URL);
                Assert.Equal("https://t.example/a1.jpg", items["photos"].MediaImageURL);
                Assert.Null(items["snapshots"].MediaImageURL);
                Assert.Equal("https://t.example/v.jpg", items["videos"].MediaImageURL);
                // Caption, artist and track are joined by blank lines.
                Assert.Equal("Song\n\nBand\n\nTide", items["audios"].Content1);
                Assert.Equal(SocialItemTypes.SocialItemType_Audio, items["audios"].SocialItemType);
            }
        }

        [Fact]
        public void TumblrPagesBackInTimeAndStopsAtAShortPage()
        {
            using (var run = new AppRun().Start())
            {
                // One instance is searched twice; the second search replaces the items instead of
                // adding to them.
                var tumblr = new SocialNetwork_Tumblr();
                tumblr.Start();
                run.WriteData("tumblr", Enumerable.Range(1, 25).Select(i => Post("text", "b" + i, i, fields: new { title = "t", body = "b" })));
                run.Await(tumblr.SearchNetwork("sea"));
                Assert.Equal(25, tumblr._items.Count);

                run.WriteData("tumblr", Enumerable.Range(1, 100).Select(i => Post("text", "b" + i, i, fields: new { title = "t", body = "b" })));
                run.Await(tumblr.SearchNetwork("sea"));
                // With 100 posts the list stops at the 80-item total, and since age grows with the
                // index, the last one kept is b80.
                Assert.Equal(80, tumblr._items.Count);
                Assert.Equal("b80", tumblr._items.Last().Title1);
            }
        }

        static object Activity(string title, double hoursAgo = 1, long plus = 0, long replies = 0, string type = null, string url = null) => new
        {
            title, url = "https://plus.example/" + title, published = HoursAgo(hoursAgo),
            actor = new { displayName = "Actor " + title, image = new { url = "https://plus.example/a.jpg" } },
            @object = new
            {
                plusoners = new { totalItems = plus }, replies = new { totalItems = replies },
                attachments = type == null ? null : new[] { new { objectType = type, displayName = title + " attached", url, image = new { url = "https://plus.example/i.jpg" } } }
            }
        };

        [Fact]
        public void GooglePlusFindsPostsWithTheirKindAndStats()
        {
            using (var run = new AppRun().Start())
            {
                // "moon old" is 20 days old and "sun" doesn't match, so five items remain.
                run.WriteData("googleplus", new[]
                {
                    Activity("moon status", plus: 3, replies: 2),
                    Activity("moon article", 2, replies: 5, type: "article", url: "https://news.example/moon"),
                    Activity("moon photo", 3, plus: 5, type: "photo"),
                    Activity("moon video", 4, type: "video"),
                    Activity("moon audio", 5, type: "audio"),
                    Activity("moon old", 24 * 20),
                    Activity("sun")
                });
                var plus = new SocialNetwork_GooglePlus();
                plus.Start();
                run.Await(plus.SearchNetwork("moon"));

                var items = plus._items.ToDictionary(i => i.Title1);
                Assert.Equal(new[] { "Actor moon status", "Actor moon article", "Actor moon photo", "Actor moon video", "Actor moon audio" }, items.Keys);
                Assert.Equal("PlusOne 3  Replies 2", items["Actor moon status"].Title3);
                // The hot marks go to the article with 5 replies and the photo with 5 plus-ones;
                // the status with 3 and 2 stays plain.
                Assert.Equal(new[] { false, true, true, false, false }, items.Values.Select(i => i.HotPost));
                // An article attachment keeps the status type but takes the attachment's URL as
                // its link and adds the attachment's display name to the text after a blank line.
                Assert.Equal(SocialItemTypes.SocialItemType_Status, items["Actor moon article"].SocialItemType);
                Assert.Equal("https://news.example/moon", items["Actor moon article"].Link_URL);
                Assert.Equal("moon article\n\nmoon article attached", items["Actor moon article"].Content1);
                Assert.Equal(SocialItemTypes.SocialItemType_Image, items["Actor moon photo"].SocialItemType);
                Assert.Equal("https://plus.example/i.jpg", items["Actor moon photo"].MediaImageURL);
                Assert.Equal(SocialItemTypes.SocialItemType_Video, items["Actor moon video"].SocialItemType);
                Assert.Equal(SocialItemTypes.SocialItemType_Audio, items["Actor moon audio"].SocialItemType);

                run.WriteData("googleplus", "unavailable");
                run.Await(plus.SearchNetwork("moon"));
                Assert.Empty(plus._items);
            }
        }

        [Fact]
        public void GooglePlusStopsPagingWhenThereIsNoNextPage()
        {
            using (var run = new AppRun().Start())
            {
                var plus = new SocialNetwork_GooglePlus();
                plus.Start();
                // As with Tumblr, 25 activities all come back, and 100 are cut to the 80-item
                // total.
                run.WriteData("googleplus", Enumerable.Range(1, 25).Select(i => Activity("moon " + i, i)));
                run.Await(plus.SearchNetwork("moon"));
                Assert.Equal(25, plus._items.Count);

                run.WriteData("googleplus", Enumerable.Range(1, 100).Select(i => Activity("moon " + i, i)));
                run.Await(plus.SearchNetwork("moon"));
                Assert.Equal(80, plus._items.Count);
            }
        }

        /// <summary>
        /// Spaces in the title become underscores in the URL, e.g. "Lighthouse keeper" gives
        /// ".../Lighthouse_keeper".
        /// </summary>
        static object Article(string title, double hoursAgo = 1) => new { title, url = "https://wiki.example/" + title.Replace(' ', '_'), timeStamp = HoursAgo(hoursAgo) };

        [Fact]
        public void WikipediaFindsRecentArticlesInTheAppLanguageUpToTheLimit()
        {
            using (var run = new AppRun().Start())
            {
                // Articles are grouped by language name; English has four named articles plus 100
                // numbered ones aged 3 hours, German just one.
                run.WriteData("wikipedia", new Dictionary<string, object[]>
                {
                    ["English"] = new[] { Article("Lighthouse"), Article("Lighthouse keeper", 2), Article("Old lighthouse", 24 * 20), Article("Harbour") }
                        .Concat(Enumerable.Range(1, 100).Select(i => Article("Lighthouse " + i, 3))).ToArray(),
                    ["German"] = new[] { Article("Leuchtturm") }
                });
                var wikipedia = new SocialNetwork_Wikipedia();
                wikipedia.Start();
                // The static App._language picks which group is searched: "en" reads the English
                // one and "de" the German one.
                App._language = "en";
                run.Await(wikipedia.SearchNetwork("lighthouse"));

                // "Harbour" doesn't match and "Old lighthouse" is too old, which leaves 102
                // candidates, of which 79 are returned.
                Assert.Equal(79, wikipedia._items.Count);
                SocialNetworkItem first = wikipedia._items[0];
                // Title1 is the fixed "Contributor", Content1 is the article title and the network
                // URL is the article's address.
                Assert.Equal(new[] { "Contributor", "Lighthouse", "https://wiki.example/Lighthouse" }, new[] { first.Title1, first.Content1, first.SocialNetwork_URL });
                Assert.DoesNotContain(wikipedia._items, i => i.Content1 == "Old lighthouse");

                App._language = "de";
                run.Await(wikipedia.SearchNetwork("leuchtturm"));
                Assert.Equal("Leuchtturm", wikipedia._items.Single().Content1);
            }
        }

        [Fact]
        public void FormatterJoinsTheValuesThatAreNotBlank()
        {
            // Blank and null entries are skipped and the rest are joined with " / "; if none are
            // left the result is an empty string.
            Assert.Equal("a / b", Formatter.ToMultipleSpacedValues(new List<string> { "a", " ", null, "b" }));
            Assert.Equal("", Formatter.ToMultipleSpacedValues(new List<string> { "", null }));
        }
    }
}
