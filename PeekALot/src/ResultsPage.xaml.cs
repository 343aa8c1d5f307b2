/*
 * Code-behind for a Xamarin.Forms page that runs keyword searches across social networks and lists
 * the posts found. The searching and list building happen in a SocialNetworkManager held on App.
 * This page creates the manager, hands it the observable collection the ListView binds to, and
 * passes a per-type visibility flag array on every search or list rebuild. A search runs in this
 * order: the toolbar Search button opens the field, typing filters the saved keyword history or
 * offers trending words, and submitting runs OnSearchBarButtonPressed, which checks its guards,
 * sets up the progress UI, awaits the search and records the keyword. The type toggles flip one
 * flag, persist it to Settings and rebuild the list. Favorites and keyword history load on the
 * first appearance and are saved on each disappearance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace PeekALot
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ResultsPage : ContentPage
    {
        //variables
        string _searchString;

        //show/hide status of the tool bar items; by default, all items are shown
        bool[] _toolBarItemStatusArray;

        //Lists
        List<ResultsPageItem> _resultsPageItems;
        /// <summary>
        /// The collection the ListView binds to. It is created once in the constructor and handed
        /// to the manager by reference. This page only reads it (Count and indexing) and never adds
        /// items itself, so the list is filled through the manager.
        /// </summary>
        ObservableCollection<ResultsPageItem> _observableResultsPageItems;

        //used to define if the app is starting and need to load the settings or not
        bool _starting;


        //----------------------------------------------------------------------------------------------------
        // Functions

        /**
         * Constructor
         */
        public ResultsPage()
        {
            // InitializeComponent must run first, because it creates the XAML-named toolbar items,
            // list views and stacks that every later line of the constructor touches.
            InitializeComponent();

            // One flag per SocialItemTypes value below SocialItemType_Total, indexed by the enum
            // cast to int; true means that type is shown. Every entry starts true and the five
            // types with a saved setting then overwrite theirs, so any other type stays shown.
            _toolBarItemStatusArray = new bool[(int)SocialItemTypes.SocialItemType_Total]; //added n for other more items;
            for (uint x = 0; x < (int)SocialItemTypes.SocialItemType_Total; x++) {
                _toolBarItemStatusArray[x] = true;
            }
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] = Settings.Settings_ResultPage_ToolBar_Status;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] = Settings.Settings_ResultPage_ToolBar_Link;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] = Settings.Settings_ResultPage_ToolBar_Image;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] = Settings.Settings_ResultPage_ToolBar_Video;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] = Settings.Settings_ResultPage_ToolBar_Audio;

            // Each label names the action a tap will perform, not the current state, so a shown
            // type reads "hide". For example, Settings_ResultPage_ToolBar_Video saved as false
            // leaves the Video flag false and the label reading "Videos : show".
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status]) {
                ToolBarItem_Status.Text = "Status : hide";
                

            } else {
                ToolBarItem_Status.Text = "Status : show";
               
            }
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link]) {
                ToolBarItem_Link.Text = "Links : hide";
                
            } else {
                ToolBarItem_Link.Text = "Links : show";
               
            }

            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image]) {
                ToolBarItem_Image.Text = "Images : hide";
                
            } else {
                ToolBarItem_Image.Text = "Images : show";
               
            }
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video]) {
                ToolBarItem_Video.Text = "Videos : hide";
                
            } else {
                ToolBarItem_Video.Text = "Videos : show";
               
            }
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio]) {
                ToolBarItem_Audio.Text = "Audio : hide";
                
            } else {
                ToolBarItem_Audio.Text = "Audio : show";
            }

            // Hot ordering follows the same convention: the label offers the opposite of the saved
            // Settings_OrderHotPosts value.
            if (Settings.Settings_OrderHotPosts) {
                ToolBarItem_Hot.Text = "Hot ordering : disable";
            }
            else {
                ToolBarItem_Hot.Text = "Hot ordering : enable";
            }


            _resultsPageItems = new List<ResultsPageItem>();
            // The ObservableCollection constructor copies the list's current items, and here there
            // are none. The collection therefore starts empty, and later changes to
            // _resultsPageItems would not reach it.
            _observableResultsPageItems = new ObservableCollection<ResultsPageItem>(_resultsPageItems);
            
            // Selection in each of the three lists is routed to its own handler: results here,
            // keyword suggestions and trending words further down.
            ListView.ItemSelected += OnItemSelected;

            // Publishing the page through App lets code outside the page reach its public members,
            // such as SocialItemFound and the progress-bar methods. A new manager is created on
            // every construction of this page, replacing any earlier one, and it must exist before
            // OnAppearing calls into it.
            App._resultsPage = this;
            App._socialNetworkManager = new SocialNetworkManager();
            if (App._socialNetworkManager != null) {
                // Passed by ref so the manager works on this page's own collection rather than on
                // a separate one.
                App._socialNetworkManager.SetResultPageItems(ref _observableResultsPageItems);
            }

            // Keyword history starts empty here; OnAppearing fills it from storage on the first
            // appearance.
            App._socialNetworkManager._searchKeywords = new List<SearchKeyword>();
            ListView_searchBar.ItemSelected += OnItemSelected_SearchKeywords;

            // The keyword suggestion stack starts hidden and is hidden again whenever the search
            // field loses focus; only OnSearchBarTextChanged shows it.
            SearchBar_stack.IsVisible = false;
            SearchBar_stack.IsEnabled = false;
            SearchFor.Unfocused += (s, e) => {
                SearchBar_stack.IsVisible = false;
                SearchBar_stack.IsEnabled = false;
            };


            // Trending words start hidden. They are shown only when the manager has at least one
            // trending word and the search field is opened or edited.
            ListView_trending.ItemSelected += OnItemSelected_TrendingWords;
            TrendingWords_stack.IsVisible = false;
            TrendingWords_stack.IsEnabled = false;
        }

        /**
         * When the page appears
         */
        protected override void OnAppearing()
        {
            //load favorites and keywords history on app startup only
            if (!_starting) {
                // _starting begins false, so this load runs on the first appearance only. Later
                // appearances of the same page skip it and keep the in-memory favorites and
                // keywords, which OnDisappearing saves.
                App._socialNetworkManager.LoadFavoriteSocialItemsFromStorage();
                App._socialNetworkManager.LoadSearchKeywordsFromStorage();
                _starting = true;
            }


            //displayed all the results for the previous search if there is one
            if (this.Navigation.NavigationStack.Count > 1) {
                // This runs only with more than one page on the navigation stack and no search
                // running. The list is rebuilt from the manager with the current toolbar flags,
                // and the favorite, opened-link and previously-opened-URL marks are rechecked
                // before the ListView is rebound. It is skipped during an active search so that
                // the search alone changes the list.
                if (!App._socialNetworkManager._searchActive) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                    App._socialNetworkManager.CheckForPreviouslyOpenedURLs();
                    ListView.ItemsSource = _observableResultsPageItems;
                    // Indexing item 0 is only safe after the Count check; an empty result leaves
                    // both the scroll position and the title unchanged.
                    if (_observableResultsPageItems.Count > 0) {
                        ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.Start, false);
                        this.Title = "Posts - status";
                    }
                }
            }


            // Only clears the resume flag kept on App; nothing else in this method depends on it.
            if (App._appResumming) {
                App._appResumming = false;
            }


            base.OnAppearing();
        }

        /**
         * When the page disapear
         */
        protected override void OnDisappearing()
        {


            //save favorite posts to the settings
            if (App._socialNetworkManager != null) {
                // Saved on every disappearance, including navigation to another page, so storage
                // keeps up with each change to history or favorites made on this page.
                App._socialNetworkManager.SaveFavoriteSocialItemsToStorage();
                App._socialNetworkManager.SaveSearchKeywordsToStorage();
            }

            base.OnDisappearing();
        }


        /**
         * Enable search bar when the FAB is clicked
         */
        public void EnableSearchBar()
        {
            // Opens the search field with empty text. The stored _searchString keeps its old value
            // until the field reports a text change.
            SearchFor.IsEnabled = true;
            SearchFor.IsVisible = true;
            SearchFor.Text = "";
        }


        /**
         * Add an item to the list
         */
        public void SocialItemFound()
        {
            // The count and the title are changed on the main thread, where queued actions run one
            // at a time, so concurrent calls cannot interleave their increments. Once a search is
            // cancelled the counter keeps rising but the title stops following it. For example,
            // three calls during a live search give "3 posts".
            Device.BeginInvokeOnMainThread(() => {
                App._socialNetworkManager._totalItemsFound++;
                if (!App._socialNetworkManager._searchCancelled) {
                    this.Title = "" + App._socialNetworkManager._totalItemsFound + " posts";
                }
            });
        }

        /**
         * Progress bar
         */
        public async Task ProgressBarStep(double progressStep, uint timeInMS = 1)
        {
            double dp = 0.0;

            // Adds the step to the current value and caps the result at 1, so 0.9 + 0.25 = 1.15
            // becomes 1. The default 1 ms duration makes the move effectively immediate.
            dp = progressBar.Progress + progressStep;
            if (dp>1) {
                dp = 1;
            }

            await progressBar.ProgressTo(dp, timeInMS, Easing.Linear);
        }

        /**
         * Update progress bar
         */
        public async Task ProgressBarUpdate(double progress, uint timeInMS)
        {
            // Once the bar is full, further updates are ignored. Unlike ProgressBarStep, this
            // method passes the target through without a cap.
            if (progressBar.Progress >= 1) {
                return;
            }
            await progressBar.ProgressTo(progress, timeInMS, Easing.Linear);
        }

        /**
         * When the search window text is txt changed
         */
        void OnSearchBarTextChanged(object sender, TextChangedEventArgs args)
        {
            // Kept in a field because the toolbar Search button and OnSearchBarButtonPressed read
            // the latest text from here rather than from the control.
            _searchString = args.NewTextValue;

            // A non-blank edit first hides the suggestions. It then rebuilds them unless a search
            // is running; in that case the suggestions stay hidden and the trending words are left
            // as they were.
            if (!String.IsNullOrWhiteSpace(_searchString))
            {
                SearchBar_stack.IsVisible = false;
                SearchBar_stack.IsEnabled = false;

                if (App._socialNetworkManager != null) {
                    if (App._socialNetworkManager._searchActive) {
                        return;
                    }
                }

                // Matching is a case-insensitive substring test against the saved keywords, so
                // typing "cat" matches a stored "Concatenate". The loop only decides whether any
                // match exists, which keeps an empty suggestion list from being shown.
                string searhStringLowercase = _searchString.ToLower();
                bool found = false;
                for (int x = 0; x < App._socialNetworkManager._searchKeywords.Count; x++) {
                    if (App._socialNetworkManager._searchKeywords[x].Keyword.ToLower().Contains(searhStringLowercase)) {
                        found = true;
                        break;
                    }
                }

                if (found) {
                    SearchBar_stack.IsVisible = true;
                    SearchBar_stack.IsEnabled = true;

                    // Where is lazy, so the filter runs over the keyword list when the ListView
                    // enumerates its source. It captures this call's own lowercase string, so each
                    // edit binds its own filter.
                    ListView_searchBar.ItemsSource = App._socialNetworkManager._searchKeywords.Where(name => name.Keyword.ToLower().Contains(searhStringLowercase));

                    // Matching keywords take priority, so trending words are hidden while
                    // suggestions are visible.
                    TrendingWords_stack.IsVisible = false;
                    TrendingWords_stack.IsEnabled = false;
                } else {
                    // With no match, trending words are offered instead if any exist. If there are
                    // none, the trending stack keeps whatever visibility it already had.
                    if (App._socialNetworkManager._trendingWords.Count > 0) {
                        TrendingWords_stack.IsVisible = true;
                        TrendingWords_stack.IsEnabled = true;
                    }
                }
            } else {
                // Cleared or whitespace-only text hides the suggestions and, unless a search is
                // running, falls back to trending words.
                SearchBar_stack.IsVisible = false;
                SearchBar_stack.IsEnabled = false;

                if (App._socialNetworkManager != null) {
                    if (App._socialNetworkManager._searchActive) {
                        return;
                    }
                }

                if (App._socialNetworkManager._trendingWords.Count > 0) {
                    TrendingWords_stack.IsVisible = true;
                    TrendingWords_stack.IsEnabled = true;
                }
            }
        }

        /**
         * When butt is clicked, perform Search
         * @param sender, the sender
         * @param args, the args
         */
        async void OnSearchBarButtonPressed(object sender, EventArgs args)
        {
            // The word searched for; the field stays open to typing while the search runs.
            string searchString = _searchString;

            // Three guards run in order, and each shows an alert and leaves: a search already
            // running, no network, or a manager that is not ready yet. They return before any UI
            // change, so a refused tap leaves the search field and the lists as they were.
            if (App._socialNetworkManager != null) {
                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                    return;
                }
            }

            if (App._socialNetworkManager != null) {
                if (App._socialNetworkManager._networkAvailable == false) {
                    await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                    return;
                }

                if (App._socialNetworkManager._ready == false) {
                    await DisplayAlert("Social Viewer", "Loading social networks.\nSearch will be available shortly.", "OK");
                    return;
                }
            }

            //Let the progress item UI know when the search starts.
            MessagingCenter.Send(this, "Search started");

            //Update Progress Bar
            progressBar.IsVisible = true;
            progressBar.IsEnabled = true;
            // Progress is reset to 0 so that steps during this search start from empty. It also
            // matters because ProgressBarUpdate refuses to move a bar that a previous search left
            // full.
            progressBar.Progress = 0;

            // During the search the result list and the trending words are hidden and the cancel
            // button appears. The title reads 0 posts until SocialItemFound updates it.
            ListView.IsEnabled = false;
            ListView.IsVisible = false;

            TrendingWords_stack.IsEnabled = false;
            TrendingWords_stack.IsVisible = false;

            cancelSearchButton.IsEnabled = true;
            cancelSearchButton.IsVisible = true;

            Title = "" + 0 + " posts";

            //if it is not null
            if (!String.IsNullOrWhiteSpace(searchString)) {
                // Only a non-blank word reaches the manager. A blank one still goes through the
                // setup above and the teardown below, so the page simply returns to its idle
                // layout.
                if (App._socialNetworkManager != null) {

                    //start searching on the social networks
                    await App._socialNetworkManager.SearchSocialNetworks(searchString, _toolBarItemStatusArray);
                }
            }


            // Once the awaited search returns, the search UI is taken down: the cancel button,
            // search field, progress bar, suggestions and trending words are all hidden. The
            // ListView is rebound to the same collection so it shows what the manager left there.
            cancelSearchButton.IsEnabled = false;
            cancelSearchButton.IsVisible = false;

            //refill with new values
            ListView.ItemsSource = _observableResultsPageItems;

            SearchFor.IsEnabled = false;
            SearchFor.IsVisible = false;

            progressBar.IsEnabled = false;
            progressBar.IsVisible = false;

            SearchBar_stack.IsEnabled = false;
            SearchBar_stack.IsVisible = false;

            TrendingWords_stack.IsEnabled = false;
            TrendingWords_stack.IsVisible = false;

            
            // The list was hidden when the search started and is shown again only if there is at
            // least one result. An empty search therefore leaves it hidden until a later search
            // returns results.
            if (_observableResultsPageItems.Count > 0) {
                ListView.IsEnabled = true;
                ListView.IsVisible = true;

                ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.Start, false);
            }

           
            //find the current search pattern for keyword
            SearchKeyword keyword = App._socialNetworkManager.SearchBar_FindKeyword(searchString);
            // An existing keyword gains a use. Otherwise a word that was searched is added to the
            // history, which is saved on the next disappearance.
            if (keyword != null) {
                //found, increments its uses count
                keyword.TotalUses++;
            } else if (!String.IsNullOrWhiteSpace(searchString)) {
                //not found, add it
                App._socialNetworkManager.SearchBar_AddKeyword(searchString, true);
            }
        }


        /**
         * Called when Search item is clicked in the tool bar
         */
        async void OnToolBarItem_Search(System.Object sender, EventArgs args)
        {
            // While the search field is open, this button submits the search instead of opening
            // the field. It uses the same ready and active guards as the submit path, and blank
            // text just returns, leaving the field open.
            if (SearchFor.IsEnabled) {
                if (!App._socialNetworkManager._ready) {
                    await DisplayAlert("Social Viewer", "Loading social networks.\nSearch will be available shortly.", "OK");
                    return;
                }

                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                    return;
                }


                //if one word at least
                if (!String.IsNullOrWhiteSpace(_searchString)) {

                    SearchBar_stack.IsVisible = false;
                    SearchBar_stack.IsEnabled = false;

                    TrendingWords_stack.IsEnabled = false;
                    TrendingWords_stack.IsVisible = false;

                    //start the search if none is active
                    if (App._socialNetworkManager != null) {
                        if (App._socialNetworkManager._searchActive == false) {
                            // Called without awaiting. Being async void, it runs its guards and
                            // starts the search, and this handler continues once that call reaches
                            // its first await. The null sender and args are never read by it.
                            OnSearchBarButtonPressed(null, null);
                        }
                    }

                }

                return;
            }


            // With the field closed, the button opens it after the same guards. It sets a fresh
            // empty text and a placeholder, resets _searchString so a stale word cannot be
            // submitted, and shows trending words if the manager has any.
            if (App._socialNetworkManager != null) {
                if (!App._socialNetworkManager._ready) {
                    await DisplayAlert("Social Viewer", "Loading social networks.\nSearch will be available shortly.", "OK");
                    return;
                }

                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                    return;
                }
            }


            //on
            SearchFor.IsEnabled = true;
            SearchFor.IsVisible = true;
            SearchFor.Text = "";
            SearchFor.Placeholder = "Search social networks...";

            _searchString = "";

            if (App._socialNetworkManager._trendingWords.Count > 0) {
                TrendingWords_stack.IsVisible = true;
                TrendingWords_stack.IsEnabled = true;
            }
        }


        /**
         * Called when Favourites item is clicked in the tool bar
         */
        async void OnToolBarItem_Favourite(System.Object sender, EventArgs args)
        {
            // The favourites button only shows an informational alert and changes no state.
            await DisplayAlert("Social Viewer", "Favorites only available in the full version", "OK");
        }


        /**
         * Called when Status item is clicked in the tool bar
         */
        async void OnToolBarItem_Status(object sender, EventArgs args)
        {
            //block search while it is being done
            if (App._socialNetworkManager._ready == false) {
                await DisplayAlert("Social Viewer", "Loading social networks.", "OK");
                return;
            }
            if (App._socialNetworkManager != null) {
                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                    return;
                }
            }

            // Toggling a type changes the flag and its saved setting together, so the choice
            // survives a restart, and switches the label to the opposite action. The whole list is
            // then rebuilt from the manager with the new flags (second argument true here, false
            // in OnAppearing), and favorite and opened-link marks are rechecked on the rebuilt
            // items.
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status]) {
                ToolBarItem_Status.Text = "Status : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] = false;

                Settings.Settings_ResultPage_ToolBar_Status = false;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                // Hiding a type scrolls back to the top, animated or not as
                // Settings_ViewListScrolling says. The title changes only when some items remain.
                if (_observableResultsPageItems.Count > 0) {
                    ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    Title = "Status posts - hiden";
                }



            } else {
                ToolBarItem_Status.Text = "Status : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] = true;

                Settings.Settings_ResultPage_ToolBar_Status = true;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                // Showing a type scrolls to the first item of the re-enabled type. A result of -1
                // from FindFirstItemResult is taken as no such item, and then neither the scroll
                // position nor the title changes.
                int firstIndex = FindFirstItemResult(SocialItemTypes.SocialItemType_Status);
                if (firstIndex != -1) {
                    if (_observableResultsPageItems.Count > 0) {
                        ListView.ScrollTo(_observableResultsPageItems[firstIndex], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                        Title = "Status posts - shown";
                    }
                }
            }
        }

        /**
         * Called when Link item is clicked in the tool bar
         */
        async void OnToolBarItem_Link(object sender, EventArgs args)
        {
            //block search while it is being done
            if (App._socialNetworkManager._ready == false) {
                await DisplayAlert("Social Viewer", "Loading social networks", "OK");
                return;
            }
            if (App._socialNetworkManager != null) {
                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress", "OK");
                    return;
                }
            }


            // The link toggle follows the same sequence as OnToolBarItem_Status, applied to the
            // Link flag and Settings_ResultPage_ToolBar_Link.
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link]) {
                ToolBarItem_Link.Text = "Links : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] = false;

                Settings.Settings_ResultPage_ToolBar_Link = false;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                if (_observableResultsPageItems.Count > 0) {
                    // Unlike the status handler, hiding links scrolls to the top without
                    // animation, whatever Settings_ViewListScrolling says. Showing links does use
                    // that setting.
                    ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.Start, false);
                    Title = "Link posts - hiden";
                }



            } else {
                ToolBarItem_Link.Text = "Links : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] = true;

                Settings.Settings_ResultPage_ToolBar_Link = true;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                //find the first link
                int firstIndex = FindFirstItemResult(SocialItemTypes.SocialItemType_Link);
                if (firstIndex != -1) {
                    if (_observableResultsPageItems.Count > 0) {
                        ListView.ScrollTo(_observableResultsPageItems[firstIndex], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                        Title = "Link posts - shown";
                    }
                }
            }
        }

        /**
         * Called when Image item is clicked in the tool bar
         */
        async void OnToolBarItem_Image(object sender, EventArgs args)
        {
            //block search while it is being done
            if (App._socialNetworkManager._ready == false) {
                await DisplayAlert("Social Viewer", "Loading social networks.", "OK");
                return;
            }
            if (App._socialNetworkManager != null) {
                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                    return;
                }
            }


            // The image toggle follows the same sequence: flag, saved setting and label flip
            // together, then the list is rebuilt and the marks are rechecked.
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image]) {
                ToolBarItem_Image.Text = "Images : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] = false;

                Settings.Settings_ResultPage_ToolBar_Image = false;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                if (_observableResultsPageItems.Count > 0) {
                    // As with links, hiding images scrolls to the top without animation.
                    ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.Start, false);
                    Title = "Image posts - hiden";
                }



            } else {
                ToolBarItem_Image.Text = "Images : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] = true;

                Settings.Settings_ResultPage_ToolBar_Image = true;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                // Scrolls to the first image item only when FindFirstItemResult finds one.
                int firstIndex = FindFirstItemResult(SocialItemTypes.SocialItemType_Image);
                if (firstIndex != -1) {
                    if (_observableResultsPageItems.Count > 0) {
                        ListView.ScrollTo(_observableResultsPageItems[firstIndex], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                        Title = "Image posts - shown";
                    }
                }
            }
        }

        /**
         * Called when Video item is clicked in the tool bar
         */
        async void OnToolBarItem_Video(object sender, EventArgs args)
        {
            //block search while it is being done
            if (App._socialNetworkManager._ready == false) {
                await DisplayAlert("Social Viewer", "Loading social networks.", "OK");
                return;
            }
            if (App._socialNetworkManager != null) {
                if (App._socialNetworkManager._searchActive) {
                    await DisplayAlert("Social Viewer", "Search in progress.", "OK");
                    return;
                }
            }


            // The video toggle follows the same sequence, driven by the Video flag and
            // Settings_ResultPage_ToolBar_Video.
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video]) {
                ToolBarItem_Video.Text = "Videos : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] = false;

                Settings.Settings_ResultPage_ToolBar_Video = false;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }


                if (_observableResultsPageItems.Count > 0) {
                    // Hiding videos also scrolls to the top without animation.
                    ListView.ScrollTo(_observableResultsPageItems[0], ScrollToPosition.Start, false);
                    Title = "Video posts - hiden";
                }


            } else {
                ToolBarItem_Video.Text = "Videos : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] = true;

                Settings.Settings_ResultPage_ToolBar_Video = true;

                if (App._socialNetworkManager != null) {
                    App._socialNetworkManager.PopulateResultsItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForExistingFavoriteItems(false);
                    App._socialNetworkManager.CheckForOpenedLinks(false);
                }

                // Scrolls to the first video item only when one exists; otherwise the view and
                // title stay as they were.
                int firstIndex = FindFirstItemResult(SocialItemTypes.SocialItemType_Video);
                if (firstIndex != -1) {
                    if (_observableResultsPageItems.Count > 0) {
                        ListView.ScrollTo(_observableResultsPageItems[firstIndex], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                        Title = "Video posts - shown";
                    }
                }
            }
        }

        /// <summary>
        /// Public getters over the list views generated from the XAML. The handlers above use these
        /// names: ListView for results, ListView_searchBar for keyword suggestions and
        /// ListView_trending for trending words.
        /// </summary>
        public ListView ListView
        {
            get { return listView; }
        }

        public ListView ListView_searchBar
        {
            get { return listView_searchBar; }
        }

        public ListView ListView_trending
        {
            get { return listView_trendingWords; }
        }
    }
}
