/*
 * Exercises the side-menu pages: OpenMenuItem selects Settings or Help in the master list, and the
 * test reads or flips named Switch, Label and Entry controls on the page that opens. Settings are
 * checked against their stored defaults, kept across a restart by reusing HOME, and applied to the
 * results when the user goes back. Switches for the full version only write an alert to the
 * captured console and leave the settings unchanged.
 */
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace PeekALot.Tests
{
    public class MenuPagesTests
    {
        /// <summary>
        /// Two posts share the text "p second", one at the default age; the first search lists
        /// three items, one fewer than the data.
        /// </summary>
        static object Posts => Tweets.Data(
            Tweets.Tweet("p first", hoursAgo: 1),
            Tweets.Tweet("p second", hoursAgo: 2),
            Tweets.Tweet("p second"),
            Tweets.Tweet("p picture", hoursAgo: 3, media: "photo"));

        /// <summary>
        /// Flips whatever state the switch has, so calling it twice restores it; FindByName gives
        /// null for an unknown name and the toggle then throws.
        /// </summary>
        static void Toggle(Page page, string name)
        {
            var toggle = page.FindByName<Switch>(name);
            toggle.IsToggled = !toggle.IsToggled;
        }

        [Fact]
        public void SettingsPageShowsTheStoredSettingsAndBackKeepsTheResults()
        {
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                run.Search("p");
                run.OpenMenuItem("Settings");
                Page settings = run.VisiblePage;

                // While a menu page is shown the master menu can't be swiped open; going back
                // enables it again.
                Assert.False(run.Main.IsGestureEnabled);
                Assert.True(settings.FindByName<Switch>("SwitchCell_Network_Twitter").IsToggled);
                Assert.False(settings.FindByName<Switch>("SwitchCell_Network_Reddit").IsToggled);
                Assert.True(settings.FindByName<Switch>("SwitchCell_DateTimeOrdering").IsToggled);
                Assert.True(settings.FindByName<Switch>("SwitchCell_Results_TextDisplayedOnImagePostTypes").IsToggled);
                Assert.Equal("Small : active", settings.FindByName<Label>("SearchResults_Label_Small").Text);
                Assert.Equal("Small font size : active", settings.FindByName<Label>("Results_SmallFontSize").Text);
                // The previous-days entry shows 14, the stored default.
                Assert.Equal("14", settings.FindByName<Entry>("PreviousDays_Entry").Text);

                run.Activity.OnBackPressed();
                run.RunUntil(() => run.VisiblePage == run.Results);
                Assert.True(run.Main.IsGestureEnabled);
                Assert.Equal(3, run.Items.Count);
                // Going back keeps the earlier search: the same three items and the results title.
                Assert.Equal("Posts - status", run.Results.Title);
            }
        }

        [Fact]
        public void ChangedSettingsLastAcrossStartsAndTheSearchFollowsThem()
        {
            string home;
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                home = run.Home;
                run.Search("p");
                run.OpenMenuItem("Settings");
                Page settings = run.VisiblePage;
                // No explicit save follows these toggles, yet the second run below finds every one
                // of them changed.
                Toggle(settings, "SwitchCell_DateTimeOrdering");
                Toggle(settings, "SwitchCell_Results_TextDisplayedOnImagePostTypes");
                Toggle(settings, "SwitchCell_SearchResults_RemoveTwitterDuplicates");
                Toggle(settings, "SwitchCell_SearchResults_FlickrHDImages");
                Toggle(settings, "SwitchCell_ResultsScrolling");
                Toggle(settings, "SwitchCell_Results_TinyFontSize");
                // Turning tiny on moves the "active" mark off the small font label.
                Assert.Equal("Tiny font size : active", settings.FindByName<Label>("Results_TinyFontSize").Text);
                Assert.Equal("Small font size", settings.FindByName<Label>("Results_SmallFontSize").Text);

                run.Activity.OnBackPressed();
                run.RunUntil(() => run.VisiblePage == run.Results);
                // The results change without a new search: a new order, the image post's text
                // switched off and a font size of 10.
                Assert.Equal(new[] { "p second", "p first", "p picture" }, run.Items.Select(i => i.Content1));
                Assert.False(run.Items[2].Content1_Enabled);
                Assert.Equal(10, run.Items[0].FontSize);
            }
            // Same HOME as the first run, so the stored settings are read back; the data folder is
            // new, hence WriteData again.
            using (var run = new AppRun(home).WriteData("twitter", Posts).Start())
            {
                run.OpenMenuItem("Settings");
                Page settings = run.VisiblePage;
                Assert.False(settings.FindByName<Switch>("SwitchCell_DateTimeOrdering").IsToggled);
                Assert.False(settings.FindByName<Switch>("SwitchCell_Results_TextDisplayedOnImagePostTypes").IsToggled);
                Assert.False(settings.FindByName<Switch>("SwitchCell_SearchResults_RemoveTwitterDuplicates").IsToggled);
                Assert.False(settings.FindByName<Switch>("SwitchCell_SearchResults_FlickrHDImages").IsToggled);
                Assert.True(settings.FindByName<Switch>("SwitchCell_ResultsScrolling").IsToggled);
                Assert.True(settings.FindByName<Switch>("SwitchCell_Results_TinyFontSize").IsToggled);
                Assert.Equal("Tiny font size : active", settings.FindByName<Label>("Results_TinyFontSize").Text);
                // With Twitter, the only seeded network, turned off, the next search finds nothing
                // and the title reads "0 posts".
                Toggle(settings, "SwitchCell_Network_Twitter");
                run.Activity.OnBackPressed();
                run.RunUntil(() => run.VisiblePage == run.Results);

                run.Search("p");
                Assert.Empty(run.Items);
                Assert.Equal("0 posts", run.Results.Title);
            }
        }

        [Fact]
        public void SmallResultSizeIsWrittenWithItsTotal()
        {
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                // Starts from state 2 with a total of 160, so the switch has a different size to
                // move away from.
                Settings.Settings_SearchResultsState = 2;
                Settings.Settings_SearchResultsTotal = 160;
                run.OpenMenuItem("Settings");
                Page settings = run.VisiblePage;
                Assert.Equal("Small", settings.FindByName<Label>("SearchResults_Label_Small").Text);

                Toggle(settings, "SwitchCell_SearchResults_Small");
                Assert.Equal("Small : active", settings.FindByName<Label>("SearchResults_Label_Small").Text);
                Assert.Equal(1, Settings.Settings_SearchResultsState);
                // Switching to Small sets state 1 and a total of 80, and its label gains ":
                // active".
                Assert.Equal(80, Settings.Settings_SearchResultsTotal);
            }
        }

        [Fact]
        public void FullVersionSwitchesOnlyAnswerWithTheirNotice()
        {
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                run.OpenMenuItem("Settings");
                Page settings = run.VisiblePage;
                // Each refused switch writes an alert naming its network; the assertion at the end
                // shows the network settings stayed false.
                foreach (string name in new[] { "Reddit", "Tumblr", "YouTube", "GooglePlus", "Flickr", "Imgur", "Wikipedia" })
                {
                    Toggle(settings, "SwitchCell_Network_" + name);
                    Assert.Contains("Alert: Social Viewer: " + name + " network only available in the full version", run.Output);
                }
                foreach (string name in new[] { "Tiny", "Medium", "Large", "Massive" })
                {
                    Toggle(settings, "SwitchCell_SearchResults_" + name);
                    Assert.Contains(name + " search results only available in the full version", run.Output);
                }
                Entry days = settings.FindByName<Entry>("PreviousDays_Entry");
                days.Text = "3";
                // SendCompleted is what submits the entry; the refusal puts the text back to 14.
                days.SendCompleted();
                Assert.Contains("Setting previous days only available in the full version", run.Output);
                Assert.Equal("14", days.Text);

                Assert.False(Settings.Settings_Network_Reddit || Settings.Settings_Network_Tumblr || Settings.Settings_Network_YouTube
                    || Settings.Settings_Network_GooglePlus || Settings.Settings_Network_Flickr || Settings.Settings_Network_Wikipedia);
                // Size state, total and previous days keep the values they had before the refused
                // changes.
                Assert.Equal(1, Settings.Settings_SearchResultsState);
                Assert.Equal(80, Settings.Settings_SearchResultsTotal);
                Assert.Equal(14, Settings.Settings_TotalPreviousDays);
            }
        }

        [Fact]
        public void HelpPageShowsItsTextsAndBackReturnsToTheResults()
        {
            using (var run = new AppRun().WriteData("twitter", Posts).Start())
            {
                run.Search("p");
                run.OpenMenuItem("Help");
                Page help = run.VisiblePage;
                // The help page, like settings, disables the menu gesture while it is shown.
                Assert.False(run.Main.IsGestureEnabled);
                Assert.StartsWith("Social Viewer gives users", help.FindByName<Label>("Label_Introduction").Text);
                Assert.Equal("Hot post.", help.FindByName<Label>("Label_HotPosts_Hot").Text);
                Assert.Equal("For support send an email to the following address :", help.FindByName<Label>("Label_Support").Text);

                run.Activity.OnBackPressed();
                run.RunUntil(() => run.VisiblePage == run.Results);
                Assert.True(run.Main.IsGestureEnabled);
                Assert.Equal(3, run.Items.Count);
            }
        }
    }
}
