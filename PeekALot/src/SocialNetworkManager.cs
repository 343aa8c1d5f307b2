/*
 * Runs keyword searches against the enabled social networks and turns the returned items into page
 * items for a results list and a favorites list. StartSocialNetworks runs once at startup. It
 * checks connectivity, starts the network client, loads the icon images, tries to get a GPS fix
 * and shows trending words, and it sets _ready only at its very end. SearchSocialNetworks gathers
 * raw items into _resultItems, and PopulateResultsItemList sorts them by date, hot flag and item
 * type before copying the ones whose type is switched on into the bound page collection through
 * SetPageItem. Favorites are kept in a parallel pair of lists and matched to results by posted
 * time, network URL and Title1, compared case-insensitively; they are saved and loaded through
 * platform services. The page collections must be handed in through SetResultPageItems and
 * SetFavoritePageItems before any search or populate call, because those methods clear and fill
 * them in place.
 */
using Autofac;
using DontPanic.TumblrSharp.Client;
using Google.Apis.Plus.v1;
using Google.Apis.YouTube.v3;
using Plugin.Connectivity;
using Plugin.Geolocator;
using Plugin.Permissions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tweetinvi;
using Xamarin.Forms;

namespace PeekALot
{
    /// <summary>
    /// Holds all search, favorite, opened-URL and keyword state in one object.
    /// SearchBar_FindKeyword reads the keyword list through App._socialNetworkManager but returns
    /// the entry from this instance's own list, so it assumes both are the same object.
    /// </summary>
    public class SocialNetworkManager
    {
        /// <summary>
        /// Length limits for poster names and content text, read by other code. Nothing in this
        /// class applies them.
        /// </summary>
        public static int Define_Poster_MaxStringLength = 30;
        public static int Define_Content_MaxStringLength = 320;

        /// <summary>
        /// False until StartSocialNetworks reaches its last line. SearchSocialNetworks returns at
        /// once while it is false.
        /// </summary>
        public bool _ready;

        /// <summary>
        /// Set once from IsConnected during startup and never re-checked here, so a search made
        /// after the connection drops still runs.
        /// </summary>
        public bool _networkAvailable;
        /// <summary>
        /// True only while SearchSocialNetworks runs, from the point where the lists are cleared
        /// until after the final populate and URL checks.
        /// </summary>
        public bool _searchActive;

        /// <summary>
        /// Raw items of the latest search, reordered by PopulateResultsItemList. It also keeps
        /// items that the toolbar filter hides, so an index here does not line up with an index in
        /// _resultsPageItems.
        /// </summary>
        private List<SocialNetworkItem> _resultItems;
        /// <summary>
        /// Favorites, each a separate copy made by AddSocialItemToFavourites, so changing a result
        /// item does not change its favorite and the reverse.
        /// </summary>
        private List<SocialNetworkItem> _favoriteItems;
        /// <summary>
        /// The page's own collections, stored as references. Clear and Add calls here change what
        /// the bound list views show.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ResultsPageItem> _resultsPageItems;
        private System.Collections.ObjectModel.ObservableCollection<ResultsPageItem> _favoritePageItems;

        /// <summary>
        /// Only this client is started in StartNetworks and searched in SearchSocialNetworks. The
        /// other network clients are only constructed in this class.
        /// </summary>
        public SocialNetwork_Twitter _socialNetwork_Twitter;
        private SocialNetwork_Reddit _socialNetwork_Reddit;
        private SocialNetwork_YouTube _socialNetwork_YouTube;
        private SocialNetwork_Tumblr _socialNetwork_Tumblr;
        private SocialNetwork_GooglePlus _socialNetwork_GooglePlus;
        private SocialNetwork_Flickr _socialNetwork_Flickr;
        private SocialNetwork_Wikipedia _socialNetwork_Wikipedia;

        /// <summary>
        /// Built in StartSocialNetworks. SetPageItem reads their Source, so populating page items
        /// before startup has created them would dereference null.
        /// </summary>
        private Image _socialNetworkTypeImage_Twitter;
        private Image _socialNetworkTypeImage_Reddit;
        private Image _socialNetworkTypeImage_YouTube;
        private Image _socialNetworkTypeImage_Tumblr;
        private Image _socialNetworkTypeImage_GooglePlus;
        private Image _socialNetworkTypeImage_Flickr;
        private Image _socialNetworkTypeImage_Wikipedia;

        /// <summary>
        /// Item-type icons, built in StartSocialNetworks and read by SetPageItem under the same
        /// precondition as the network icons.
        /// </summary>
        private Image _socialItemTypeImage_status;
        private Image _socialItemTypeImage_link;
        private Image _socialItemTypeImage_image;
        private Image _socialItemTypeImage_video;
        private Image _socialItemTypeImage_audio;

        /// <summary>
        /// Reset to 0 at the start of each search; nothing in this class increments it.
        /// </summary>
        public int _totalItemsFound;

        /// <summary>
        /// Read when a search ends to decide whether the results title is rewritten, then always
        /// reset to false.
        /// </summary>
        public bool _searchCancelled;
        /// <summary>
        /// Created fresh at each search and disposed and set to null in that search's finally
        /// block. Outside a search it is null, so code that cancels through it must check for null
        /// first.
        /// </summary>
        public CancellationTokenSource _tokenSource;

        /// <summary>
        /// URLs the user has opened, kept across searches without duplicates when compared
        /// case-insensitively. CheckForPreviouslyOpenedURLs uses them to mark new results as
        /// opened.
        /// </summary>
        private List<string> _socialNetworkURLs_Opened;
        private List<string> _linkURLs_Opened;

        /// <summary>
        /// Not created by the constructor. It must be assigned before any keyword method or
        /// LoadSearchKeywordsFromStorage runs, since they all use it directly.
        /// </summary>
        public List<SearchKeyword> _searchKeywords;
        public List<TrendingKeyword> _trendingWords;

        /// <summary>
        /// Share of overall progress given to each enabled network. For example, 4 enabled networks
        /// give 0.25; it stays 1.0 when none are enabled.
        /// </summary>
        public double _networkProgressDivisor = 1.0;

        /// <summary>
        /// Creates empty item lists, the network clients and the opened-URL and trending lists.
        /// Images, page collections and the keyword list are supplied later.
        /// </summary>
        public SocialNetworkManager()
        {
            _resultItems = new List<SocialNetworkItem>();
            _favoriteItems = new List<SocialNetworkItem>();

            _socialNetwork_Twitter = new SocialNetwork_Twitter();
            _socialNetwork_Reddit = new SocialNetwork_Reddit();
            _socialNetwork_YouTube = new SocialNetwork_YouTube();
            _socialNetwork_Tumblr = new SocialNetwork_Tumblr();
            _socialNetwork_GooglePlus = new SocialNetwork_GooglePlus();
            _socialNetwork_Flickr = new SocialNetwork_Flickr();
            _socialNetwork_Wikipedia = new SocialNetwork_Wikipedia();

            _socialNetworkURLs_Opened = new List<string>();
            _linkURLs_Opened = new List<string>();

            _trendingWords = new List<TrendingKeyword>();
        }

        /// <summary>
        /// Keeps the caller's collection object, so every later Clear or Add here shows up in the
        /// list view bound to it.
        /// </summary>
        public void SetResultPageItems(ref System.Collections.ObjectModel.ObservableCollection<ResultsPageItem> resultPageItems)
        {
            _resultsPageItems = resultPageItems;
        }

        public void SetFavoritePageItems(ref System.Collections.ObjectModel.ObservableCollection<ResultsPageItem> favoritePageItems)
        {
            _favoritePageItems = favoritePageItems;
        }

        /// <summary>
        /// Callers cannot await this async void method. They learn that startup has finished by
        /// watching _ready, which is set only after icons, GPS, trending words and the title have
        /// all been handled.
        /// </summary>
        public async void StartSocialNetworks()
        {
            _ready = false;
            // Connectivity is tested once, and the result decides whether the network client
            // starts, whether trending words load and which title is shown.
            _networkAvailable = await IsConnected();

            if (_networkAvailable)
            {
                // The network client is started only when online; icons below are loaded either
                // way.
                StartNetworks();
            }

            // Icons are loaded from platform file resources by name. Only their Source is later
            // copied into page items.
            _socialNetworkTypeImage_Twitter = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_Twitter.Source = ImageSource.FromFile("network_twitter");

            _socialNetworkTypeImage_Reddit = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_Reddit.Source = ImageSource.FromFile("network_reddit");

            _socialNetworkTypeImage_YouTube = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_YouTube.Source = ImageSource.FromFile("network_youtube");

            _socialNetworkTypeImage_Tumblr = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_Tumblr.Source = ImageSource.FromFile("network_tumblr");

            _socialNetworkTypeImage_GooglePlus = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_GooglePlus.Source = ImageSource.FromFile("network_googleplus");

            _socialNetworkTypeImage_Flickr = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_Flickr.Source = ImageSource.FromFile("network_flickr");

            _socialNetworkTypeImage_Wikipedia = new Image { Aspect = Aspect.AspectFit };
            _socialNetworkTypeImage_Wikipedia.Source = ImageSource.FromFile("network_wiki");


            _socialItemTypeImage_status = new Image { Aspect = Aspect.AspectFit };
            _socialItemTypeImage_status.Source = ImageSource.FromFile("button_status");

            _socialItemTypeImage_link = new Image { Aspect = Aspect.AspectFit };
            _socialItemTypeImage_link.Source = ImageSource.FromFile("button_link");

            _socialItemTypeImage_image = new Image { Aspect = Aspect.AspectFit };
            _socialItemTypeImage_image.Source = ImageSource.FromFile("button_image");

            _socialItemTypeImage_video = new Image { Aspect = Aspect.AspectFit };
            _socialItemTypeImage_video.Source = ImageSource.FromFile("button_video");

            _socialItemTypeImage_audio = new Image { Aspect = Aspect.AspectFit };
            _socialItemTypeImage_audio.Source = ImageSource.FromFile("button_audio");


            //Check GPS permissions/settings here

            if(App._GPSAvailable)
            {
                // Permission check, position query and flag updates share one try block, so any
                // failure leaves App's GPS fields exactly as they were before.
                try
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Location);

                    // The user is asked only when the permission is not yet granted, and the
                    // answer for Location from the returned map replaces the earlier status.
                    if (status != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        var results = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                        status = results[Plugin.Permissions.Abstractions.Permission.Location];
                    }

                    if (status == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                    {
                        //Query GPS

                        var locator = Plugin.Geolocator.CrossGeolocator.Current;
                        locator.DesiredAccuracy = 100;

                        // Waits at most 10000 ms for a fix. A failure here jumps to the catch
                        // below without touching the coordinates.
                        var position = await locator.GetPositionAsync(timeoutMilliseconds: 10000);
                        
                        // Coordinates and both flags are set only when geolocation is reported
                        // available and enabled and a position was returned. If the permission is
                        // granted but this test fails, the flags keep their old values.
                        if ((CrossGeolocator.Current.IsGeolocationAvailable) && (CrossGeolocator.Current.IsGeolocationEnabled) &&(position != null))
                        {
                            App._latitude = position.Latitude;
                            App._longitude = position.Longitude;
                        
                            App._GPSGranted = true;
                            App._GPSSet = true;
                        }
                    }
                    else if (status != Plugin.Permissions.Abstractions.PermissionStatus.Unknown)
                    {
                        App._GPSGranted = false;
                        App._GPSSet = false;
                    }
                }
                catch (Exception e)
                {
                    // The exception is discarded, so a GPS failure never stops startup from
                    // reaching the trending words and _ready.
                    e.ToString();
                }
                
            }

            if(_networkAvailable)
            {
                // Fills _trendingWords in place, and that same list object then becomes the
                // trending list's ItemsSource.
                _socialNetwork_Twitter.CheckForTrendingWords(ref _trendingWords);

                App._resultsPage.ListView_trending.ItemsSource = _trendingWords;
                App._resultsPage.ShowTrendingWordsList();
            }

            // The title tells the user whether searching is possible. The search bar is enabled
            // only on the online path.
            if (App._resultsPage != null)
            {
                if (!_networkAvailable)
                {
                    App._resultsPage.Title = "No Internet connection";
                }
                else
                {
                    App._resultsPage.Title = "Ready";
                    App._resultsPage.EnableSearchBar();
                }
            }

            // Set last so that no search can start while startup is still half done.
            _ready = true;
        }

        /// <summary>
        /// Starts the Twitter client only. An AggregateException is discarded, but any other
        /// exception type reaches the caller.
        /// </summary>
        public void StartNetworks()
        {
            try
            {
                _socialNetwork_Twitter.Start();
            }
            catch (AggregateException e)
            {
                e.ToString();
            }
        }

        /// <summary>
        /// Works in two steps: the device's connectivity flag first, then a reachability probe to a
        /// public host on port 80 with a 5000 ms timeout. When the flag is already false, the probe
        /// is skipped.
        /// </summary>
        public async Task<bool> IsConnected()
        {
            bool result = CrossConnectivity.Current.IsConnected;

            if (result == true)
            {
                result = await CrossConnectivity.Current.IsRemoteReachable("google.com", 80, 5000);
            }

            return result;
        }

        /// <summary>
        /// Does nothing when offline or before startup is complete. Otherwise it clears the old
        /// results, runs the enabled searches, then rebuilds the page items and reapplies favorite
        /// and opened-link marks. toolBarItemStatusArray is indexed by item type and decides which
        /// types appear.
        /// </summary>
        public async Task SearchSocialNetworks(string searchString, bool[] toolBarItemStatusArray)
        {
            if (!_networkAvailable)
                return;

            if (!_ready)
                return;

            _searchActive = true;

            // Both lists are emptied before searching so that old results vanish at once and new
            // items are not mixed with them.
            _resultItems.Clear();
            _resultsPageItems.Clear();

            _networkProgressDivisor = 1.0;
            // Counts the networks switched on in settings to size each network's share of
            // progress.
            int searchNetworkTotal = 0;
            if (Settings.Settings_Network_Twitter)
                searchNetworkTotal += 1;
            if (Settings.Settings_Network_Reddit)
                searchNetworkTotal += 1;
            if (Settings.Settings_Network_YouTube)
                searchNetworkTotal += 1;
            if (Settings.Settings_Network_Tumblr)
                searchNetworkTotal += 1;
            if (Settings.Settings_Network_GooglePlus)
                searchNetworkTotal += 1;
            if (Settings.Settings_Network_Flickr)
                searchNetworkTotal += 1;
            if (Settings.Settings_Network_Wikipedia)
                searchNetworkTotal += 1;

            // Guarded so that zero enabled networks do not divide by zero; with 3 enabled the
            // divisor becomes 0.333….
            if (searchNetworkTotal > 0)
                _networkProgressDivisor = 1.0 / searchNetworkTotal;

            _totalItemsFound = 0;

            // A new source per search. Cancellation is only checked after the Twitter search has
            // finished.
            this._tokenSource = new CancellationTokenSource();
            CancellationToken token = _tokenSource.Token;

            try
            {
                if (_networkAvailable && Settings.Settings_Network_Twitter)
                {
                    // The Twitter search is awaited, and its items are appended to _resultItems.
                    await SearchNetwork_Twitter(searchString);
                }


                // A requested cancel throws here and is caught just below, so the method still
                // goes on to populate whatever was gathered.
                if (token.IsCancellationRequested)
                {
                    token.ThrowIfCancellationRequested();
                }


            }
            catch (OperationCanceledException oce)
            {
                oce.ToString();
            }
            finally
            {
                // Runs whether or not the search was cancelled, leaving _tokenSource null between
                // searches.
                _tokenSource.Dispose();
                _tokenSource = null;
            }

            // The title is updated only when the search was not cancelled. Cancelled results are
            // still listed.
            PopulateResultsItemList(toolBarItemStatusArray, !_searchCancelled);
            // Must run after populate, because it resets each new page item's favourite icon
            // before matching it against favorites. CheckForPreviouslyOpenedURLs then only sets
            // opened marks and never clears one.
            CheckForExistingFavoriteItems(true);

            CheckForPreviouslyOpenedURLs();

            _searchActive = false;
            _searchCancelled = false;
        }

        /// <summary>
        /// Awaits the client's search and appends references to all of its items. It relies on the
        /// caller having cleared _resultItems first.
        /// </summary>
        private async Task SearchNetwork_Twitter(string searchString)
        {
            await _socialNetwork_Twitter.SearchNetwork(searchString);

            if (_socialNetwork_Twitter._items.Count > 0)
            {
                for (int i = 0; i < _socialNetwork_Twitter._items.Count; i++)
                {
                    SocialNetworkItem item = _socialNetwork_Twitter._items[i];

                    _resultItems.Add(item);
                }
            }
        }

        /// <summary>
        /// Rebuilds the visible results from _resultItems. It sorts by date according to the
        /// settings, then reorders by hot flag and item type, then adds page items for the enabled
        /// types only. It can be called again later, for example after a toolbar filter changes,
        /// without searching again.
        /// </summary>
        public void PopulateResultsItemList(bool[] toolBarItemStatusArray, bool setTitle)
        {
            _resultsPageItems.Clear();

            if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Descending)
            {
                // The comparison is negated for newest first. A post from noon therefore comes
                // before one from 9 a.m.
                _resultItems.Sort((x, y) => -1 * DateTime.Compare(x.PostedDateTime, y.PostedDateTime));
            }
            else if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Ascending)
            {
                _resultItems.Sort((x, y) => DateTime.Compare(x.PostedDateTime, y.PostedDateTime));
            }

            List<SocialNetworkItem> sortedList = null;
            if (!Settings.Settings_OrderHotPosts)
            {
                // LINQ OrderBy is a stable sort, so within each item type the date order from the
                // step above is kept.
                sortedList = _resultItems.OrderBy(o => o.SocialItemType).ToList();
            }
            else
            {
                // false sorts before true, so ordering by !HotPost puts hot posts first, then
                // groups them by type with date order kept inside each group.
                sortedList = _resultItems.OrderBy(o => !o.HotPost).ThenBy(o => o.SocialItemType).ToList();
            }

            _resultItems.Clear();

            // _resultItems now holds the sorted order, which later lookups and re-populates use.
            _resultItems = sortedList.ToList();

            for (int i = 0; i < _resultItems.Count; i++)
            {
                SocialNetworkItem item = _resultItems[i];

                ResultsPageItem resultPageItem = new ResultsPageItem();

                // The array is indexed by the item type's integer value, so it needs one entry for
                // every type that can occur. A type whose entry is false is left out of the page
                // list but stays in _resultItems.
                if (toolBarItemStatusArray[(int)item.SocialItemType] == true)
                {
                    // Always built as a non-favorite here. CheckForExistingFavoriteItems later
                    // corrects the icon for items that are favorites.
                    SetPageItem(ref resultPageItem, ref item, i, false);

                    _resultsPageItems.Add(resultPageItem);
                }
            }

            if ((App._resultsPage != null) && (setTitle == true))
            {
                // The title counts the visible page items after filtering, giving for example "1
                // post", "0 posts" or "12 posts".
                if (_resultsPageItems.Count() == 1)
                {
                    App._resultsPage.Title = _resultsPageItems.Count().ToString() + " post";
                }
                else
                {
                    App._resultsPage.Title = _resultsPageItems.Count().ToString() + " posts";
                }
            }
        }

        /// <summary>
        /// Marks results that are already favorites by matching each page item against every
        /// favorite. When checkURLs is true, it also copies a favorite's opened-link state into
        /// both the page item and its _resultItems entry.
        /// </summary>
        public void CheckForExistingFavoriteItems(bool checkURLs)
        {
            // With no favorites it returns before touching any icon, so the icons keep what
            // SetPageItem gave them.
            if (_favoriteItems.Count == 0)
                return;

            for (int i = 0; i < _resultsPageItems.Count; i++)
            {
                ResultsPageItem item = _resultsPageItems[i];
                // The icon is reset first and switched to the filled icon only when a match is
                // found below.
                item.FavouriteButtonFileImageSource = "item_favourite";

                for (int j = 0; j < _favoriteItems.Count; j++)
                {
                    SocialNetworkItem item1 = _favoriteItems[j];

                    if (SameSocialNetworkItems_ResultsPageItem(item, item1))
                    {
                        item.FavouriteButtonFileImageSource = "item_favourite1";

                        // With checkURLs false, only the favourite icon changes and the opened
                        // states are left alone.
                        if (checkURLs == false)
                            break;

                        if (item1.SocialNetwork_URL_Opened == true)
                        {
                            item.SocialNetwork_URL_Opened = true;

                            // Copies the opened state into the matching _resultItems entry so that
                            // a later re-populate still shows the item as opened.
                            UpdateResultItem_NetworkURLOpened(item1);

                            item.OpenButtonFileImageSource = "item_open1";
                        }

                        if (item1.Link_URL_Opened == true)
                        {
                            item.Link_URL_Opened = true;

                            UpdateResultItem_LinkURLOpened(item1);

                            item.LinkButtonFileImageSource = "item_link1";
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies display fields from a social item onto a page item and picks icon sources, button
        /// visibility, favourite and opened icons, and font size. It requires StartSocialNetworks
        /// to have created the icon images.
        /// </summary>
        private void SetPageItem(ref ResultsPageItem resultsItem, ref SocialNetworkItem socialItem, int socialItemID, bool favouriteItem)
        {
            resultsItem.SocialNetworkType = socialItem.SocialNetworkType;
            resultsItem.SocialItemType = socialItem.SocialItemType;

            resultsItem.ProfileImage = socialItem.ProfileImage;
            resultsItem.ProfileImageURL = socialItem.ProfileImageURL;

            resultsItem.PostedDateTime = socialItem.PostedDateTime;

            resultsItem.SocialNetwork_URL = socialItem.SocialNetwork_URL;
            resultsItem.Link_URL = socialItem.Link_URL;

            resultsItem.Title1 = socialItem.Title1;
            resultsItem.Title2 = socialItem.Title2;
            resultsItem.Title3 = socialItem.Title3;

            resultsItem.Stats = socialItem.Stats;

            resultsItem.Content1 = socialItem.Content1;
            resultsItem.Content1_Enabled = true;
            // Text is hidden when the content is null, empty or whitespace only.
            if (string.IsNullOrWhiteSpace(resultsItem.Content1) || (resultsItem.Content1 == ""))
            {
                resultsItem.Content1_Enabled = false;
            }

            // For image posts the text is also hidden when the setting turns text off, even if
            // content exists.
            if ((resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Image) && (Settings.Settings_TextDisplayedOnImagePostTypes == false))
                resultsItem.Content1_Enabled = false;

            // A network type not listed here leaves SocialNetworkTypeImageSource unset.
            if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_Twitter)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_Twitter.Source;
            }
            else if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_Reddit)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_Reddit.Source;
            }
            else if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_YouTube)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_YouTube.Source;
            }
            else if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_Tumblr)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_Tumblr.Source;
            }
            else if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_GooglePlus)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_GooglePlus.Source;
            }
            else if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_Flickr)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_Flickr.Source;
            }
            else if (resultsItem.SocialNetworkType == SocialNetworkTypes.SocialNetworkType_Wikipedia)
            {
                resultsItem.SocialNetworkTypeImageSource = _socialNetworkTypeImage_Wikipedia.Source;
            }

            if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Status)
            {
                resultsItem.SocialItemTypeImageSource = _socialItemTypeImage_status.Source;
            }
            else if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Link)
            {
                resultsItem.SocialItemTypeImageSource = _socialItemTypeImage_link.Source;
            }
            else if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Image)
            {
                resultsItem.SocialItemTypeImageSource = _socialItemTypeImage_image.Source;
            }
            else if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Video)
            {
                resultsItem.SocialItemTypeImageSource = _socialItemTypeImage_video.Source;
            }
            else if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Audio)
            {
                resultsItem.SocialItemTypeImageSource = _socialItemTypeImage_audio.Source;
            }

            // The link button shows only for non-status items that carry a non-blank link URL.
            resultsItem.LinkButtonEnabled = true;
            resultsItem.LinkButtonVisible = true;
            if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Status)
            {
                resultsItem.LinkButtonEnabled = false;
                resultsItem.LinkButtonVisible = false;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(socialItem.Link_URL))
                {
                    resultsItem.LinkButtonEnabled = false;
                    resultsItem.LinkButtonVisible = false;
                }
            }

            // The caller says whether the item comes from the favorites list, and the filled or
            // empty heart icon follows from that.
            if (favouriteItem == false)
            {
                resultsItem.FavouriteButtonFileImageSource = "item_favourite";
            }
            else
            {
                resultsItem.FavouriteButtonFileImageSource = "item_favourite1";
            }

            resultsItem.SocialNetwork_URL_Opened = socialItem.SocialNetwork_URL_Opened;
            if (resultsItem.SocialNetwork_URL_Opened == false)
            {
                resultsItem.OpenButtonFileImageSource = "item_open";
            }
            else
            {
                resultsItem.OpenButtonFileImageSource = "item_open1";
            }

            resultsItem.Link_URL_Opened = socialItem.Link_URL_Opened;
            if (resultsItem.Link_URL_Opened == false)
            {
                resultsItem.LinkButtonFileImageSource = "item_link";
            }
            else
            {
                resultsItem.LinkButtonFileImageSource = "item_link1";
            }

            // Only the three listed font settings set a size; any other value leaves the page
            // item's default.
            if (Settings.Settings_FontSize == (int)Settings.FontSize.FontSize_Micro)
            {
                resultsItem.FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            }
            else if (Settings.Settings_FontSize == (int)Settings.FontSize.FontSize_Small)
            {
                resultsItem.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            }
            else if (Settings.Settings_FontSize == (int)Settings.FontSize.FontSize_Medium)
            {
                resultsItem.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            }

            resultsItem.HotPost = socialItem.HotPost;

            resultsItem.MediaImage = socialItem.MediaImage;
            resultsItem.MediaImageURL = socialItem.MediaImageURL;

            resultsItem.SearchString = socialItem.SearchString;
        }

        /// <summary>
        /// Finds the raw result behind a page item using the same identity as
        /// SameSocialNetworkItems: equal PostedDateTime, and URL and Title1 equal ignoring case.
        /// Returns null when nothing matches.
        /// </summary>
        public SocialNetworkItem GetSocialNetworkResultItem(ResultsPageItem resultsItem)
        {
            for (int i = 0; i < _resultItems.Count; i++)
            {
                SocialNetworkItem socialItem = _resultItems[i];

                if ((resultsItem.PostedDateTime == socialItem.PostedDateTime) && String.Equals(resultsItem.SocialNetwork_URL, socialItem.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(resultsItem.Title1, socialItem.Title1, StringComparison.OrdinalIgnoreCase))
                {
                    return (socialItem);
                }              
            }

            return (null);
        }

        /// <summary>
        /// Two items count as the same post when their times are exactly equal and their network
        /// URL and Title1 match ignoring case. Two null URLs also count as equal.
        /// </summary>
        public bool SameSocialNetworkItems(SocialNetworkItem item1, SocialNetworkItem item2)
        {
            bool result = false;

            if ((item1.PostedDateTime == item2.PostedDateTime) && String.Equals(item1.SocialNetwork_URL, item2.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(item1.Title1, item2.Title1, StringComparison.OrdinalIgnoreCase))
            {
                result = true;
            }

            return (result);
        }

        /// <summary>
        /// The same identity rule as SameSocialNetworkItems, applied between a page item and a raw
        /// item.
        /// </summary>
        public bool SameSocialNetworkItems_ResultsPageItem(ResultsPageItem item1, SocialNetworkItem item2)
        {
            bool result = false;

            if ((item1.PostedDateTime == item2.PostedDateTime) && String.Equals(item1.SocialNetwork_URL, item2.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(item1.Title1, item2.Title1, StringComparison.OrdinalIgnoreCase))
            {
                result = true;
            }

            return (result);
        }

        /// <summary>
        /// Recomputes the open and link icons from the opened flags, for either the results page or
        /// the favorites page depending on favorites.
        /// </summary>
        public void CheckForOpenedLinks(bool favorites)
        {
            if (favorites == false)
            {
                for (int i = 0; i < _resultsPageItems.Count; i++)
                {
                    ResultsPageItem item = _resultsPageItems[i];

                    if (item.SocialNetwork_URL_Opened == false)
                    {
                        item.OpenButtonFileImageSource = "item_open";
                    }
                    else
                    {
                        item.OpenButtonFileImageSource = "item_open1";
                    }

                    if (item.Link_URL_Opened == false)
                    {
                        item.LinkButtonFileImageSource = "item_link";
                    }
                    else
                    {
                        item.LinkButtonFileImageSource = "item_link1";
                    }
                }
            }
            else
            {
                for (int i = 0; i < _favoritePageItems.Count; i++)
                {
                    ResultsPageItem item = _favoritePageItems[i];

                    if (item.SocialNetwork_URL_Opened == false)
                    {
                        item.OpenButtonFileImageSource = "item_open";
                    }
                    else
                    {
                        item.OpenButtonFileImageSource = "item_open1";
                    }

                    if (item.Link_URL_Opened == false)
                    {
                        item.LinkButtonFileImageSource = "item_link";
                    }
                    else
                    {
                        item.LinkButtonFileImageSource = "item_link1";
                    }
                }
            }
        }

        /// <summary>
        /// Marks only the first matching result as opened and then stops.
        /// </summary>
        public void UpdateResultItem_NetworkURLOpened(SocialNetworkItem item)
        {
            for (int i = 0; i < _resultItems.Count; i++)
            {
                SocialNetworkItem item1 = _resultItems[i];

                if ((item.PostedDateTime == item1.PostedDateTime) && String.Equals(item.SocialNetwork_URL, item1.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(item.Title1, item1.Title1, StringComparison.OrdinalIgnoreCase))
                {
                    item1.SocialNetwork_URL_Opened = true;

                    return;
                }
            }
        }

        public void UpdateResultItem_LinkURLOpened(SocialNetworkItem item)
        {
            for (int i = 0; i < _resultItems.Count; i++)
            {
                SocialNetworkItem item1 = _resultItems[i];

                if ((item.PostedDateTime == item1.PostedDateTime) && String.Equals(item.SocialNetwork_URL, item1.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(item.Title1, item1.Title1, StringComparison.OrdinalIgnoreCase))
                {
                    item1.Link_URL_Opened = true;

                    return;
                }
            }
        }

        /// <summary>
        /// Adds the URL only when no stored URL matches it ignoring case, so the list never holds
        /// case variants of the same URL.
        /// </summary>
        public void AddSocialNetworkURLOpened(string newURL)
        {
            bool found = false;
            for (int i = 0; i < _socialNetworkURLs_Opened.Count; i++)
            {
                string item = _socialNetworkURLs_Opened[i];

                if (String.Equals(newURL, item, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                _socialNetworkURLs_Opened.Add(newURL);
            }
        }

        /// <summary>
        /// Works the same way as AddSocialNetworkURLOpened, but for the external link URLs.
        /// </summary>
        public void AddLinkURLOpened(string newURL)
        {
            bool found = false;
            for (int i = 0; i < _linkURLs_Opened.Count; i++)
            {
                string item = _linkURLs_Opened[i];

                if (String.Equals(newURL, item, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                _linkURLs_Opened.Add(newURL);
            }
        }

        /// <summary>
        /// For every page item, checks both opened-URL lists and sets the opened flag and filled
        /// icon on a match. It never resets a flag to false.
        /// </summary>
        public void CheckForPreviouslyOpenedURLs()
        {
            for (int i = 0; i < _resultsPageItems.Count; i++)
            {
                ResultsPageItem item = _resultsPageItems[i];

                for (int j = 0; j < _socialNetworkURLs_Opened.Count; j++)
                {
                    string item1 = _socialNetworkURLs_Opened[j];

                    if (String.Equals(item.SocialNetwork_URL, item1, StringComparison.OrdinalIgnoreCase))
                    {
                        item.SocialNetwork_URL_Opened = true;
                        item.OpenButtonFileImageSource = "item_open1";
                        break;
                    }
                }

                for (int j = 0; j < _linkURLs_Opened.Count; j++)
                {
                    string item1 = _linkURLs_Opened[j];

                    if (String.Equals(item.Link_URL, item1, StringComparison.OrdinalIgnoreCase))
                    {
                        item.Link_URL_Opened = true;
                        item.LinkButtonFileImageSource = "item_link1";
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the favorites page list in the same way as PopulateResultsItemList, but uses
        /// the favorites hot-post setting and always builds page items as favorites.
        /// </summary>
        public void PopulateFavouriteItemList(bool[] toolBarItemStatusArray, bool updateTitle)
        {
            _favoritePageItems.Clear();

            // Newest first is the default. If the ordering setting is neither descending nor
            // ascending, the list stays in this order.
            _favoriteItems.Sort((x, y) => -1 * DateTime.Compare(x.PostedDateTime, y.PostedDateTime));

            if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Descending)
            {
                _favoriteItems.Sort((x, y) => -1 * DateTime.Compare(x.PostedDateTime, y.PostedDateTime));
            }
            else if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Ascending)
            {
                _favoriteItems.Sort((x, y) => DateTime.Compare(x.PostedDateTime, y.PostedDateTime));
            }

            List<SocialNetworkItem> sortedList = null;
            if (!Settings.Settings_Favorites_OrderHotPosts)
            {
                sortedList = _favoriteItems.OrderBy(o => o.SocialItemType).ToList();
            }
            else
            {
                sortedList = _favoriteItems.OrderBy(o => !o.HotPost).ThenBy(o => o.SocialItemType).ToList();
            }

            _favoriteItems.Clear();

            _favoriteItems = sortedList.ToList();

            for (int i = 0; i < _favoriteItems.Count; i++)
            {
                SocialNetworkItem item = _favoriteItems[i];

                ResultsPageItem pageItem = new ResultsPageItem();

                // Filtered by the same toolbar array rule as results, so hidden types stay stored
                // but are not shown.
                if (toolBarItemStatusArray[(int)item.SocialItemType] == true)
                {
                    SetPageItem(ref pageItem, ref item, i, true);

                    _favoritePageItems.Add(pageItem);
                }
            }

            // Titles the favorites page with the visible count, for example "2 posts".
            if ((updateTitle == true) && (App._favoritesPage != null))
            {
                if (_favoritePageItems.Count() == 1)
                {
                    App._favoritesPage.Title = _favoritePageItems.Count().ToString() + " post";
                }
                else
                {
                    App._favoritesPage.Title = _favoritePageItems.Count().ToString() + " posts";
                }
            }
        }

        /// <summary>
        /// Stores a field-by-field copy so the favorite does not change when the result item does.
        /// It does not check for an existing match, so adding the same post twice stores two
        /// copies.
        /// </summary>
        public void AddSocialItemToFavourites(SocialNetworkItem item)
        {
            SocialNetworkItem newItem = new SocialNetworkItem();

            newItem.SocialNetworkType = item.SocialNetworkType;
            newItem.SocialItemType = item.SocialItemType;

            newItem.ProfileImage = item.ProfileImage;
            newItem.ProfileImageURL = item.ProfileImageURL;

            newItem.PostedDateTime = item.PostedDateTime;

            newItem.SocialNetwork_URL = item.SocialNetwork_URL;
            newItem.PostedDateTime = item.PostedDateTime; ;

            newItem.Title1 = item.Title1;
            newItem.Title2 = item.Title2;
            newItem.Title3 = item.Title3;

            newItem.Stats = item.Stats;

            newItem.Content1 = item.Content1;

            newItem.Link_URL = item.Link_URL;

            newItem.FavouriteSet = item.FavouriteSet;

            newItem.SocialNetwork_URL_Opened = item.SocialNetwork_URL_Opened;
            newItem.Link_URL_Opened = item.Link_URL_Opened;

            newItem.YouTube_Video = item.YouTube_Video;
            newItem.YouTube_VideoID = item.YouTube_VideoID;
            newItem.YouTube_Channel = item.YouTube_Channel;
            // The copy always starts with YouTube_ChannelSorted false, whatever the source item
            // had.
            newItem.YouTube_ChannelSorted = false;

            newItem.HotPost = item.HotPost;

            newItem.MediaImage = item.MediaImage;
            newItem.MediaImageURL = item.MediaImageURL;

            newItem.SearchString = item.SearchString;

            _favoriteItems.Add(newItem);

            // Keeps the stored list newest first within each item type. PopulateFavouriteItemList
            // re-sorts by the current settings before display.
            _favoriteItems.Sort((x, y) => -1 * DateTime.Compare(x.PostedDateTime, y.PostedDateTime));

            var sortedCollection = _favoriteItems.OrderBy(o => o.SocialItemType).ToList();
            _favoriteItems.Clear();
            _favoriteItems = sortedCollection.ToList();
        }

        /// <summary>
        /// Removes the first favorite that matches the item. When the call comes from the favorites
        /// page, it also removes the matching page entry and clears FavouriteSet on the matching
        /// result.
        /// </summary>
        public void RemoveSocialItemFromFavourites(SocialNetworkItem item, bool fromFavoritePage)
        {
            for (int i = 0; i < _favoriteItems.Count; i++)
            {
                SocialNetworkItem item1 = _favoriteItems[i];

                if (SameSocialNetworkItems(item, item1))
                {
                    _favoriteItems.RemoveAt(i);

                    // From the results page only the stored favorite is removed. The results
                    // page's own icons are left to the caller.
                    if (fromFavoritePage == false)
                        break;

                    for (int j = 0; j < _favoritePageItems.Count; j++)
                    {
                        ResultsPageItem item2 = _favoritePageItems[j];

                        // item1 still refers to the removed favorite, so it can be used to find
                        // its page entry and its result.
                        if (SameSocialNetworkItems_ResultsPageItem(item2, item1))
                        {
                            _favoritePageItems.RemoveAt(j);

                            for (int k = 0; k < _resultItems.Count; k++)
                            {
                                SocialNetworkItem item3 = _resultItems[k];

                                if (SameSocialNetworkItems(item3, item1))
                                {
                                    item3.FavouriteSet = false;
                                    break;
                                }
                            }

                            break;
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Clears FavouriteSet on every result and resets every result icon before emptying both
        /// favorite lists. The favorites title is set to zero.
        /// </summary>
        public void ClearFavoriteList()
        {
            for (int i = 0; i < _resultItems.Count; i++)
            {
                SocialNetworkItem item = _resultItems[i];

                item.FavouriteSet = false;
            }

            for (int i = 0; i < _resultsPageItems.Count; i++)
            {
                ResultsPageItem item1 = _resultsPageItems[i];

                item1.FavouriteButtonFileImageSource = "item_favourite";
            }

            _favoriteItems.Clear();

            for (int i = 0; i < _favoritePageItems.Count; i++)
                _favoritePageItems.RemoveAt(i);

            // Clear empties whatever the removal loop above left in the bound collection.
            _favoritePageItems.Clear();

            if (App._favoritesPage != null)
            {
                App._favoritesPage.Title = "0 favorite posts";
            }
        }

        /// <summary>
        /// The same lookup as GetSocialNetworkResultItem, but over the favorites. Returns null when
        /// nothing matches.
        /// </summary>
        public SocialNetworkItem GetSocialNetworkFavoriteItem(ResultsPageItem resultsItem)
        {
            for (int i = 0; i < _favoriteItems.Count; i++)
            {
                SocialNetworkItem socialItem = _favoriteItems[i];

                if ((resultsItem.PostedDateTime == socialItem.PostedDateTime) && String.Equals(resultsItem.SocialNetwork_URL, socialItem.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(resultsItem.Title1, socialItem.Title1, StringComparison.OrdinalIgnoreCase))
                {
                    return (socialItem);
                }
            }

            return (null);
        }

        /// <summary>
        /// Counts visible favorite page items, which can be fewer than the stored favorites when
        /// the toolbar hides some types.
        /// </summary>
        public int GetTotalFavoriteItems()
        {
            return (_favoritePageItems.Count());
        }

        /// <summary>
        /// Unlike the result version, this keeps looping and marks every matching favorite,
        /// including duplicate copies.
        /// </summary>
        public void UpdateFavoriteItem_NetworkURLOpened(SocialNetworkItem item)
        {
            for (int i = 0; i < _favoriteItems.Count; i++)
            {
                SocialNetworkItem item1 = _favoriteItems[i];

                if ((item.PostedDateTime == item1.PostedDateTime) && String.Equals(item.SocialNetwork_URL, item1.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(item.Title1, item1.Title1, StringComparison.OrdinalIgnoreCase))
                {
                    item1.SocialNetwork_URL_Opened = true;
                }
            }
        }

        /// <summary>
        /// Marks every matching favorite's link as opened, in the same way as the network URL
        /// version above.
        /// </summary>
        public void UpdateFavoriteItem_LinkURLOpened(SocialNetworkItem item)
        {
                for (int i = 0; i < _favoriteItems.Count; i++)
                {
                    SocialNetworkItem item1 = _favoriteItems[i];

                    if ((item.PostedDateTime == item1.PostedDateTime) && String.Equals(item.SocialNetwork_URL, item1.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) && String.Equals(item.Title1, item1.Title1, StringComparison.OrdinalIgnoreCase))
                    {
                        item1.Link_URL_Opened = true;
                    }
                }
            }

        /// <summary>
        /// Returns the keyword entry that matches ignoring case, or null when there is none.
        /// </summary>
        public SearchKeyword SearchBar_FindKeyword(string newKeyword)
        {
            for (int i = 0; i < App._socialNetworkManager._searchKeywords.Count; i++)
            {
                string item = App._socialNetworkManager._searchKeywords[i].Keyword;

                if (String.Equals(newKeyword, item, StringComparison.OrdinalIgnoreCase))
                {
                    return (_searchKeywords[i]);
                }
            }

            return (null);
        }

        /// <summary>
        /// Adds an unknown keyword, with TotalUses raised by one when used is true. A keyword
        /// already in the list is neither added again nor has its count raised.
        /// </summary>
        public void SearchBar_AddKeyword(string newKeyword, bool used)
        {
            bool found = false;
            for (int i = 0; i < _searchKeywords.Count; i++)
            {
                string item = _searchKeywords[i].Keyword;

                if (String.Equals(newKeyword, item, StringComparison.OrdinalIgnoreCase))
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                // A newly created object is never null, so this check always passes.
                SearchKeyword newSearchKeyword = new SearchKeyword(newKeyword);

                if (newSearchKeyword != null)
                {
                    if (used == true)
                        newSearchKeyword.TotalUses += 1;

                    _searchKeywords.Add(newSearchKeyword);
                }
            }
        }

        /// <summary>
        /// Copies a loaded keyword and its use count without a duplicate check; the caller has just
        /// emptied the list.
        /// </summary>
        public void AddSearchKeyword(SearchKeyword searchKeyword)
        {
            SearchKeyword newSearchKeyword = new SearchKeyword(searchKeyword.Keyword);
            newSearchKeyword.TotalUses = searchKeyword.TotalUses;
            _searchKeywords.Add(newSearchKeyword);
        }

        /// <summary>
        /// An empty favorites list deletes the saved file instead of writing an empty one, so the
        /// next load finds nothing. Without a registered platform service, nothing is saved or
        /// deleted.
        /// </summary>
        public void SaveFavoriteSocialItemsToStorage()
        {
            ISaveAndLoadFavorites se = DependencyService.Get<ISaveAndLoadFavorites>();

            if (_favoriteItems.Count == 0)
            {
                if (se != null)
                {
                    if (se.FileExists("favorites.dat") == true)
                    {
                        se.DeleteFile("favorites.dat");
                    }
                }

                return;
            }


            if (se != null)
            {
                se.SaveFavorites("favorites.dat", _favoriteItems);
            }
        }

        /// <summary>
        /// Starts from an empty list and adds each saved item through AddSocialItemToFavourites.
        /// The stored list therefore ends up as fresh copies, sorted newest first within each type.
        /// </summary>
        public void LoadFavoriteSocialItemsFromStorage()
        {
            _favoriteItems.Clear();

            ISaveAndLoadFavorites se = DependencyService.Get<ISaveAndLoadFavorites>();

            if(se != null)
            {
                if(se.FileExists("favorites.dat")==true)
                {
                    List<SocialNetworkItem> savedFavorites = se.LoadFavorites("favorites.dat");

                    if (savedFavorites != null)
                    {
                        if (savedFavorites.Count > 0)
                        {
                            for (int i = 0; i < savedFavorites.Count; i++)
                            {
                                AddSocialItemToFavourites(savedFavorites[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty keyword list is not written, so an older keywords file stays on disk.
        /// </summary>
        public void SaveSearchKeywordsToStorage()
        {
            ISaveAndLoadSearchKeywords se = DependencyService.Get<ISaveAndLoadSearchKeywords>();

            if (se != null)
            {
                if (_searchKeywords.Count > 0)
                {
                    se.SaveSearchKeywords("keywords.dat", _searchKeywords);
                }
            }
        }

        /// <summary>
        /// Needs both platform services: the file-existence check uses the favorites service and
        /// the read uses the keywords service. If either is missing, the list stays empty.
        /// </summary>
        public void LoadSearchKeywordsFromStorage()
        {
            _searchKeywords.Clear();

            ISaveAndLoadFavorites se = DependencyService.Get<ISaveAndLoadFavorites>();
            ISaveAndLoadSearchKeywords sek = DependencyService.Get<ISaveAndLoadSearchKeywords>();

            if ((se != null) && (sek != null))
            {
                if (se.FileExists("keywords.dat") == true)
                {
                    List<SearchKeyword> savedKeywords = sek.LoadSearchKeywords("keywords.dat");

                    if (savedKeywords != null)
                    {
                        if (savedKeywords.Count > 0)
                        {
                            for (int i = 0; i < savedKeywords.Count; i++)
                            {
                                AddSearchKeyword(savedKeywords[i]);
                            }
                        }
                    }
                }
            }
        }
    }
}
