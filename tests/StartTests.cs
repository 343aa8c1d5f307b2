/*
 * Checks app start. The results page must reach Ready with its search bar enabled and trends from
 * the chosen location. A relaunched activity must have system bars hidden only on its new window.
 * An offline start must report it and load no trends. Data is seeded with two trend locations
 * instead of the single one in Tweets.Data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PeekALot.Tests
{
    public class StartTests
    {
        /// <summary>
        /// Two locations with different trends; the start test expects those of the entry at 51.4,
        /// -0.1, keyed by its parentId.
        /// </summary>
        static object TwoTrendLocations => new
        {
            trendLocations = new[]
            {
                new { parentId = 23424977, latitude = 40.7, longitude = -74.0 },
                new { parentId = 23424975, latitude = 51.4, longitude = -0.1 }
            },
            trends = new Dictionary<long, string[]>
            {
                [23424975] = new[] { "#RainyDay", "Football" },
                [23424977] = new[] { "Baseball" }
            }
        };

        [Fact]
        public void StartBringsTheResultsPageToReadyWithTheClosestTrends()
        {
            using (var run = new AppRun().WriteData("twitter", TwoTrendLocations).Start())
            {
                Assert.Equal("Ready", run.Results.Title);
                Assert.Contains("Title: Ready", run.Output);
                Assert.True(AppRun.Find<Xamarin.Forms.SearchBar>(run.Results).IsEnabled);
                var trending = ((IEnumerable<TrendingKeyword>)run.Results.ListView_trending.ItemsSource).Select(t => t.Keyword);
                // The '#' is stripped from "#RainyDay", and the order of the trends is kept.
                Assert.Equal(new[] { "RainyDay", "Football" }, trending);
            }
        }

        [Fact]
        public void ActivityLeftAndLaunchedAgainHidesOnlyTheNewWindowsBars()
        {
            using (var run = new AppRun().WriteData("twitter", TwoTrendLocations).Start())
            {
                // Relaunch returns the activity that was left. Both windows' flags are zeroed so
                // any later change comes from the app.
                Android.Views.View left = run.Relaunch().Window.DecorView, current = run.Activity.Window.DecorView;
                left.SystemUiVisibility = current.SystemUiVisibility = 0;
                run.Search("harbour");
                // A search hides the bars again, but only on the current window.
                Assert.NotEqual(0, (int)current.SystemUiVisibility);
                Assert.Equal(0, (int)left.SystemUiVisibility);

                current.SystemUiVisibility = 0;
                // Once its flags are cleared again, the app sets them back on its own, still
                // without touching the left window.
                run.RunUntil(() => current.SystemUiVisibility != 0);
                Assert.Equal(0, (int)left.SystemUiVisibility);
            }
        }

        [Fact]
        public void StartWithTheConnectionDownSaysSo()
        {
            using (var run = new AppRun().WriteData("twitter", TwoTrendLocations).Start(connected: false))
            {
                Assert.Equal("No Internet connection", run.Results.Title);
                // No trends are fetched while offline.
                Assert.Empty(App._socialNetworkManager._trendingWords);
            }
        }
    }
}
