/*
 * Handles the results page's user actions. Toolbar toggles choose which post types the list shows.
 * Jump buttons scroll to the first post of a type. Item buttons and image taps open a post or its
 * link in the browser. Keyword and trending picks start a search, and further handlers cover
 * search cancellation and the back button. Most handlers first read shared state on
 * App._socialNetworkManager and stop while networks load or a search runs. A filter change writes
 * the type's flag into _toolBarItemStatusArray and the matching Settings value, has the manager
 * rebuild the results and re-mark favorites and opened links, then scrolls
 * _observableResultsPageItems using an index from FindFirstItemResult. Opening a URL marks both
 * the manager's SocialNetworkItem and the bound ResultsPageItem as opened and records the URL with
 * the manager.
 */
using System;
using System.Threading.Tasks;
using Plugin.Settings.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace PeekALot
{
    public partial class ResultsPage : ContentPage
    {
        //======================================================================
        private async void OnToolBarItem_Audio(object sender, EventArgs args)
        {
            // The loading check comes first: while the networks are still loading, the toggle is
            // refused with an alert and nothing changes.
            if((!App._socialNetworkManager._ready))
            {
                await DisplayAlert("Social Viewer", "Loading social networks.", "OK");
                return;
            }
            // A running search also blocks the toggle, so the results list is not rebuilt while
            // the search is filling it.
            if ((App._socialNetworkManager != null) && (App._socialNetworkManager._searchActive))
            {
                await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                return;
            }
            // The array is indexed by the enum value cast to int; true means audio posts are
            // currently shown, so this branch hides them and the else branch shows them.
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio])
            {
                // The label names the action the next tap will perform, so it reads "show" once
                // audio is hidden.
                ToolBarItem_Audio.Text = "Audio : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] = false;
                // The stored setting is written alongside the array entry so both hold the same
                // audio filter state.
                Settings.Settings_ResultPage_ToolBar_Audio = false;
                if (App._socialNetworkManager != null)
                {
                    // The manager rebuilds the list from the updated flags; favorites and opened
                    // links are re-checked afterwards so their marks apply to the rebuilt list.
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }
                if (_observableResultsPageItems.Count > 0)
                {
                    // With audio hidden there is nothing to jump to, so the list goes back to its
                    // first item; animation is off here, while the other scrolls use
                    // Settings.Settings_ViewListScrolling.
                    ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.MakeVisible, false);
                    // The title changes only when the list has items; an empty list leaves the
                    // previous title in place.
                    Title = "Audio posts - hiden";
                }
            }
            else
            {
                ToolBarItem_Audio.Text = "Audio : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] = true;
                Settings.Settings_ResultPage_ToolBar_Audio = true;
                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }
                // After audio is shown again, the list jumps to the first audio post; -1 means no
                // audio item is in the list.
                int audioFound = FindFirstItemResult(SocialItemTypes.SocialItemType_Audio);
                // Both conditions must hold before indexing, so an empty list or a list without
                // audio leaves the scroll position and title unchanged.
                if ((audioFound != -1) && (_observableResultsPageItems.Count > 0))
                {
                    ListView.ScrollTo(_observableResultsPageItems[audioFound], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                    Title = "Audio posts - shown";
                }
            }
        }

        //======================================================================
        private async void OnToolBarItem_All(object sender, EventArgs args)
        {
            if ((!App._socialNetworkManager._ready))
            {
                await DisplayAlert("Social Viewer", "Loading social networks.", "OK");
                return;
            }
            if ((App._socialNetworkManager != null) && (App._socialNetworkManager._searchActive))
            {
                await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                return;
            }
            // SocialItemType_Total serves as the number of types, so every flag from index 0 up to
            // Total minus one is set to true; the array must hold at least that many entries.
            for (uint i = 0; i < (int)SocialItemTypes.SocialItemType_Total; i++)
            {
                _toolBarItemStatusArray[i] = true;
            }
            // Each type has its own stored setting and toolbar label, so a new item type needs a
            // line in each of these two groups as well as a slot in the array.
            Settings.Settings_ResultPage_ToolBar_Status = true;
            Settings.Settings_ResultPage_ToolBar_Link = true;
            Settings.Settings_ResultPage_ToolBar_Image = true;
            Settings.Settings_ResultPage_ToolBar_Video = true;
            Settings.Settings_ResultPage_ToolBar_Audio = true;
            ToolBarItem_Status.Text = "Status : hide";
            ToolBarItem_Link.Text = "Links : hide";
            ToolBarItem_Image.Text = "Images : hide";
            ToolBarItem_Video.Text = "Videos : hide";
            ToolBarItem_Audio.Text = "Audio : hide";
            if (App._socialNetworkManager != null)
            {
                // The same rebuild sequence as the single-type toggles: repopulate with all flags
                // on, then re-mark favorites and opened links.
                App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                App._socialNetworkManager.CheckForOpenedLinks(false);
            }
            if (_observableResultsPageItems.Count > 0)
            {
                // Showing everything returns the view to the top of the list.
                ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                Title = "All posts - shown";
            }
        }

        //======================================================================
        private async void OnToolBarItem_Hot(object sender, EventArgs args)
        {
            // Hot ordering is not available in this build; the handler only shows an alert.
            await DisplayAlert("Social Viewer", "Hot ordering only available in the full version", "OK");
        }

        //======================================================================
        private async void OnViewButton_BuyFullVersion(object sender, EventArgs args)
        {
            // Opens the store listing for the full version in the browser through Plugin.Share,
            // with the page title shown and a fixed toolbar color.
            await CrossShare.Current.OpenBrowser("market://details?id=com.garreto.peekalot", new BrowserOptions
            {
                ChromeShowTitle = true,
                ChromeToolbarColor = new ShareColor() { R = 118, G = 53, B = 235 }
            });
        }

        //======================================================================
        private void OnViewButton_Status(object sender, EventArgs args)
        {
            // The jump buttons return silently, with no alert, while a search runs or networks
            // load; if the manager is null the check is skipped and the jump still runs.
            if(App._socialNetworkManager != null)
            {
                if ((App._socialNetworkManager._searchActive) || (!App._socialNetworkManager._ready))
                {
                    return;
                }
            }
            // The first status post in the current list is found by index; -1, returned when there
            // is none, leaves the view unchanged.
            int statusFound = FindFirstItemResult(SocialItemTypes.SocialItemType_Status);
            if ((statusFound != -1) && (_observableResultsPageItems.Count > 0))
            {
                ListView.ScrollTo(_observableResultsPageItems[statusFound], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                Title = "Posts - status";
            }
        }

        //======================================================================
        private void OnViewButton_Link(object sender, EventArgs args)
        {
            if (App._socialNetworkManager != null)
            {
                if ((App._socialNetworkManager._searchActive) || (!App._socialNetworkManager._ready))
                {
                    return;
                }
            }
            // Same jump as the status button, here to the first link post.
            int linkFound = FindFirstItemResult(SocialItemTypes.SocialItemType_Link);
            if ((linkFound != -1) && (_observableResultsPageItems.Count > 0))
            {
                ListView.ScrollTo(_observableResultsPageItems[linkFound], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                Title = "Posts - links";
            }
        }

        //======================================================================
        private void OnViewButton_Image(object sender, EventArgs args)
        {
            if (App._socialNetworkManager != null)
            {
                if ((App._socialNetworkManager._searchActive) || (!App._socialNetworkManager._ready))
                {
                    return;
                }
            }
            // Same jump, to the first image post.
            int imageFound = FindFirstItemResult(SocialItemTypes.SocialItemType_Image);
            if ((imageFound != -1) && (_observableResultsPageItems.Count > 0))
            {
                ListView.ScrollTo(_observableResultsPageItems[imageFound], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                Title = "Posts - images";
            }
        }

        //======================================================================
        private void OnViewButton_Video(object sender, EventArgs args)
        {
            if (App._socialNetworkManager != null)
            {
                if ((App._socialNetworkManager._searchActive) || (!App._socialNetworkManager._ready))
                {
                    return;
                }
            }
            // Same jump, to the first video post.
            int videoFound = FindFirstItemResult(SocialItemTypes.SocialItemType_Video);
            if ((videoFound != -1) && (_observableResultsPageItems.Count > 0))
            {
                ListView.ScrollTo(_observableResultsPageItems[videoFound], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                Title = "Posts - videos";
            }
        }

        //======================================================================
        private void OnViewButton_Audio(object sender, EventArgs args)
        {
            if (App._socialNetworkManager != null)
            {
                if ((App._socialNetworkManager._searchActive) || (!App._socialNetworkManager._ready))
                {
                    return;
                }
            }
            // Same jump, to the first audio post; unlike the audio toolbar toggle, this does not
            // change any filter.
            int audioFound = FindFirstItemResult(SocialItemTypes.SocialItemType_Audio);
            if ((audioFound != -1) && (_observableResultsPageItems.Count > 0))
            {
                ListView.ScrollTo(_observableResultsPageItems[audioFound], ScrollToPosition.MakeVisible, Settings.Settings_ViewListScrolling);
                Title = "Posts - audio";
            }
        }

        //======================================================================
        private async void OnItemButton_Favourite(object sender, EventArgs args)
        {
            // Favoriting is not available in this build; the handler only shows an alert.
            await DisplayAlert("Social Viewer", "Favoriting only available in the full version", "OK");
        }

        //======================================================================
        private async void OnItemButton_Share(object sender, EventArgs args)
        {
            // Sharing is not available in this build; the handler only shows an alert.
            await DisplayAlert("Social Viewer", "Sharing only available in the full version", "OK");
        }

        //======================================================================
        private async void OnItemButton_Open(object sender, EventArgs args)
        {
            // Without a connection, the open is refused with an alert before any item lookup.
            if (!App._socialNetworkManager._networkAvailable)
            {
                await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }
            // The sender must be the Button and its CommandParameter the row's ResultsPageItem;
            // any other type makes these casts throw InvalidCastException.
            Button button = (Button)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)button.CommandParameter;
            if (App._socialNetworkManager != null)
            {
                // The manager maps the displayed item back to its source SocialNetworkItem; a null
                // result, meaning no match, ends the handler silently.
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkResultItem(resultsItem);
                if (socialItem != null)
                {
                    // Blank or whitespace URLs are skipped, so no browser opens and no opened
                    // state is recorded.
                    if (!string.IsNullOrWhiteSpace(socialItem.SocialNetwork_URL))
                    {
                        // The opened flags are set only after the browser call returns, so an
                        // exception thrown while opening leaves the item unmarked.
                        await CrossShare.Current.OpenBrowser(socialItem.SocialNetwork_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor() { R = 66, G = 20, B = 95 }
                        });
                        // Both the source item and the displayed item are flagged so the manager's
                        // data and the list row agree.
                        socialItem.SocialNetwork_URL_Opened = true;
                        resultsItem.SocialNetwork_URL_Opened = true;
                        // The opened icon is set both on the item's property and directly on the
                        // tapped button.
                        resultsItem.OpenButtonFileImageSource = "item_open1";
                        button.Image = "item_open1";
                        // The opened state is also written to the matching favorite and the URL is
                        // added to the manager's opened-URL record.
                        App._socialNetworkManager.UpdateFavoriteItem_NetworkURLOpened(socialItem);
                        App._socialNetworkManager.AddSocialNetworkURLOpened(socialItem.SocialNetwork_URL);
                    }
                }
            }
        }

        //======================================================================
        private async void OnItemButton_Link(object sender, EventArgs args)
        {
            if (!App._socialNetworkManager._networkAvailable)
            {
                await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }
            // Same flow as the Open button, using Link_URL and the link icon and flags instead of
            // the post URL.
            Button button = (Button)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)button.CommandParameter;
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkResultItem(resultsItem);
                if (socialItem != null)
                {
                    if (!string.IsNullOrWhiteSpace(socialItem.Link_URL))
                    {
                        await CrossShare.Current.OpenBrowser(socialItem.Link_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor() { R = 66, G = 20, B = 95 }
                        });
                        socialItem.Link_URL_Opened = true;
                        resultsItem.Link_URL_Opened = true;
                        resultsItem.LinkButtonFileImageSource = "item_link1";
                        button.Image = "item_link1";
                        // Records the opened link with the manager, mirroring the post URL
                        // bookkeeping in OnItemButton_Open.
                        App._socialNetworkManager.UpdateFavoriteItem_LinkURLOpened(socialItem);
                        App._socialNetworkManager.AddLinkURLOpened(socialItem.Link_URL);
                    }
                }
            }
        }

        //======================================================================
        private async void OnProfileImage_Tapped(object sender, EventArgs args)
        {
            if (!App._socialNetworkManager._networkAvailable)
            {
                await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }
            // The tapped Image's BindingContext is expected to be the row's ResultsPageItem; the
            // cast throws for any other type.
            ResultsPageItem resultsItem = (ResultsPageItem)((Image)sender).BindingContext;
            // OpenSocialItemPost is async void, so it is not awaited: this handler returns before
            // the browser opens, and errors raised there are not seen here.
            OpenSocialItemPost(resultsItem);
        }

        //======================================================================
        private async void OnMediaImage_Tapped(object sender, EventArgs args)
        {
            if (!App._socialNetworkManager._networkAvailable)
            {
                await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }
            // Media taps resolve the row item the same way as profile-image taps.
            ResultsPageItem resultsItem = (ResultsPageItem)((Image)sender).BindingContext;
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkResultItem(resultsItem);
                if (socialItem != null)
                {
                    // A post's link takes precedence: if it has one, the link opens. Otherwise
                    // only image and video posts open the post itself, and other types without a
                    // link do nothing.
                    if (!string.IsNullOrWhiteSpace(socialItem.Link_URL))
                    {
                        OpenSocialItemLink(resultsItem);
                    }
                    else if ((resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Image)
                        || (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Video))
                    {
                        OpenSocialItemPost(resultsItem);
                    }
                }
            }
        }

        //======================================================================
        private async void OpenSocialItemPost(ResultsPageItem resultsItem)
        {
            // Shared by the profile and media image taps; it opens the post URL the same way as
            // OnItemButton_Open, but there is no button to update and the toolbar color differs.
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkResultItem(resultsItem);
                if (socialItem != null)
                {
                    if (!string.IsNullOrWhiteSpace(socialItem.SocialNetwork_URL))
                    {
                        await CrossShare.Current.OpenBrowser(socialItem.SocialNetwork_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor() { R = 118, G = 53, B = 235 }
                        });
                        socialItem.SocialNetwork_URL_Opened = true;
                        resultsItem.SocialNetwork_URL_Opened = true;
                        // Only the bound image source is changed here, since the caller is a
                        // tapped image rather than the button.
                        resultsItem.OpenButtonFileImageSource = "item_open1";
                        App._socialNetworkManager.UpdateFavoriteItem_NetworkURLOpened(socialItem);
                        App._socialNetworkManager.AddSocialNetworkURLOpened(socialItem.SocialNetwork_URL);
                    }
                }
            }
        }

        //======================================================================
        private async void OpenSocialItemLink(ResultsPageItem resultsItem)
        {
            // Link counterpart of OpenSocialItemPost, called from the media-image tap when the
            // post has a link.
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkResultItem(resultsItem);
                if (socialItem != null)
                {
                    if (!string.IsNullOrWhiteSpace(socialItem.Link_URL))
                    {
                        await CrossShare.Current.OpenBrowser(socialItem.Link_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor() { R = 118, G = 53, B = 235 }
                        });
                        socialItem.Link_URL_Opened = true;
                        resultsItem.Link_URL_Opened = true;
                        // As above, only the item's link icon is updated, because no button is
                        // involved.
                        resultsItem.LinkButtonFileImageSource = "item_link1";
                        App._socialNetworkManager.UpdateFavoriteItem_LinkURLOpened(socialItem);
                        App._socialNetworkManager.AddLinkURLOpened(socialItem.Link_URL);
                    }
                }
            }
        }

        //======================================================================
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selection is cleared at once so rows never stay highlighted and the same row can be
            // tapped again; clearing raises this event again with null, which the type check
            // ignores.
            if (e.SelectedItem is ResultsPageItem)
            {
                ListView.SelectedItem = null;
            }
        }

        //======================================================================
        private void OnItemSelected_SearchKeywords(object sender, SelectedItemChangedEventArgs e)
        {
            // The as cast yields null both for other item types and for the repeat event raised
            // when the selection is cleared below.
            var keyword = e.SelectedItem as SearchKeyword;
            if(keyword != null)
            {
                // The selection is cleared before the chosen keyword is copied into the search box
                // and both overlay panels are hidden.
                this.ListView_searchBar.SelectedItem = null;
                this.SearchFor.Text = keyword.Keyword;
                SearchBar_stack.IsEnabled = false;
                SearchBar_stack.IsVisible = false;
                TrendingWords_stack.IsEnabled = false;
                TrendingWords_stack.IsVisible = false;
                // A search starts only when none is running; OnSearchBarButtonPressed is called
                // directly with null in place of sender and event arguments.
                if ((App._socialNetworkManager != null) && !(App._socialNetworkManager._searchActive))
                {
                    OnSearchBarButtonPressed(null, null);
                }

            }
        }

        //======================================================================
        private void OnItemSelected_TrendingWords(object sender, SelectedItemChangedEventArgs e)
        {
            // Same flow as a keyword selection, for a trending word, with the panels hidden in the
            // opposite order.
            var trending = e.SelectedItem as TrendingKeyword;
            if(trending != null)
            {
                this.ListView_trending.SelectedItem = null;
                this.SearchFor.Text = trending.Keyword;
                TrendingWords_stack.IsEnabled = false;
                TrendingWords_stack.IsVisible = false;
                SearchBar_stack.IsEnabled = false;
                SearchBar_stack.IsVisible = false;
                if ((App._socialNetworkManager != null) && !(App._socialNetworkManager._searchActive))
                {
                    // The picked trending word starts a search through the same search-bar
                    // handler, again with null arguments.
                    OnSearchBarButtonPressed(null, null);
                }
            }
        }

        //======================================================================
        public int FindFirstItemResult(SocialItemTypes socialItemType)
        {
            // A linear scan from the top returns the index of the first item of the requested
            // type; -1 is the sentinel for no match or an empty list. For example, with types
            // [Status, Image, Image], asking for Image gives 1.
            int result = -1;

            for (int index = 0; index < _observableResultsPageItems.Count; index++)
            {
                if (_observableResultsPageItems[index].SocialItemType == socialItemType)
                {
                    result = index;
                    break;
                }
            }
            return result;
        }

        //======================================================================
        void OnCancelSearchButton(object sender, EventArgs args)
        {
            // The _searchCancelled flag keeps a second press from cancelling again.
            if (!App._socialNetworkManager._searchCancelled)
            {
                if(App._socialNetworkManager._tokenSource != null)
                {
                    // Cancel only signals the token source; the running search must observe the
                    // token to actually stop.
                    App._socialNetworkManager._tokenSource.Cancel();
                    App._socialNetworkManager._searchCancelled = true;
                    // The title is set through a main-thread dispatch, while the cancel button is
                    // hidden directly on the current thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.Title = "Search cancelled";
                    });
                    cancelSearchButton.IsEnabled = false;
                    cancelSearchButton.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Public version of the cancel button logic for callers outside this page; it also
        /// requires a search to be active before cancelling.
        /// </summary>
        public void CancelSearch()
        {
            if (App._socialNetworkManager._searchActive)
            {
                if (!App._socialNetworkManager._searchCancelled)
                {
                    if (App._socialNetworkManager._tokenSource != null)
                    {
                        App._socialNetworkManager._tokenSource.Cancel();
                        App._socialNetworkManager._searchCancelled = true;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            this.Title = "Search cancelled";
                        });
                        cancelSearchButton.IsEnabled = false;
                        cancelSearchButton.IsVisible = false;
                    }
                }
            }
        }

        //======================================================================
        public void ShowTrendingWordsList()
        {
            // The trending panel is shown only when the manager holds at least one trending word;
            // otherwise the call does nothing.
            if(App._socialNetworkManager._trendingWords.Count > 0)
            {
                TrendingWords_stack.IsEnabled = true;
                TrendingWords_stack.IsVisible = true;
            }
        }

        //======================================================================
        protected override bool OnBackButtonPressed()
        {
            // On Android the back press opens an exit prompt. The dialog is posted through
            // BeginInvokeOnMainThread because this override is synchronous and cannot await
            // DisplayAlert.
            try
            {
                if (Device.OS == TargetPlatform.Android)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        bool exitApp = await DisplayAlert("Social Viewer", "Exit the app?", "Yes", "No");
                        if (exitApp)
                        {
                            // The platform implementation comes from DependencyService; if none is
                            // registered the result is null and the app stays open.
                            IAndroidMethods androidMethods = DependencyService.Get<IAndroidMethods>();
                            if (androidMethods != null)
                            {
                                androidMethods.CloseApp();
                            }
                        }
                    });
                }
            }
            catch (Exception)
            {
            }
            // Returning true consumes the back press on every platform, so default back navigation
            // never runs from this page, even where no prompt is shown.
            return true;
        }
    }
}
