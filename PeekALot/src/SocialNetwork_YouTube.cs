/*
 * Searches YouTube through the Google API client and turns videos, channels and playlists into
 * SocialNetworkItems for the results page. Start builds the YouTubeService and sets the ready flag
 * that SearchNetwork needs. SearchNetwork clears _items and then fetches a fixed number of result
 * pages, passing each response's page token into the next request. On each page, results are
 * mapped by PopulateSocialItem, checked against items already kept with SameSocialNetworkItems,
 * filtered by date and added. A second request per page then fetches view and like counts for that
 * page's videos and writes them into the matching items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using Google.Apis.Services;
using Google.Apis.YouTube.v3;
using Google.Apis.YouTube.v3.Data;

namespace PeekALot
{
    /// <summary>
    /// Keeps one service client and one result list for its whole lifetime, and each search empties
    /// that same list.
    /// </summary>
    public class SocialNetwork_YouTube
    {
        private bool _initialized;
        private bool _networkReady;

        public List<SocialNetworkItem> _items;

        /// <summary>
        /// Created once in Start and shared by the search and statistics requests.
        /// </summary>
        YouTubeService _youTubeService;

        public SocialNetwork_YouTube()
        {
            _items = new List<SocialNetworkItem>();
        }

        public void Start()
        {
            if(_initialized == true)
            {
                return;
            }

            // The client is built on a pool thread, and Wait blocks until that is done, so the
            // ready flag is settled when Start returns.
            Task t = Task.Run(()=>
            {               
                _youTubeService = new YouTubeService(new BaseClientService.Initializer()
                {
                    ApiKey = "YOUR_YOUTUBE_API_KEY",
                    ApplicationName = "YouTube",
                });

                // Only a created client marks the network ready; otherwise every SearchNetwork
                // call returns at once.
                if (_youTubeService != null)
                {
                    _networkReady = true;
                }
            });

            t.Wait();

            _initialized = true;
        }

        public async Task SearchNetwork(string searchString)
        {
            if(_networkReady == false)
            {
                return;
            }

            // Results from any earlier search are discarded first.
            _items.Clear();
            
            try
            {             
                int total = Settings.Settings_SearchResultsTotal;

                int totalPages = 0;
                int resultsPerPage = 0;

                // Low.....
                if (Settings.Settings_SearchResultsState == (int)Settings.SearchResultsState.SearchResultsState_Tiny)
                {
                    // The page size depends on the results setting: 20 in the tiny state, 40
                    // otherwise.
                    resultsPerPage = 20;
                    // Integer division sets the page count. A total of 100 gives 5 pages of 20 or
                    // 2 pages of 40, and a total below the page size gives 0 pages, so no request
                    // is sent.
                    totalPages = total / resultsPerPage;
                }
                // ... or 1 is High....
                else
                {
                    resultsPerPage = 40;
                    totalPages = total / resultsPerPage;
                }

                // One request object is reused for every page, and only its PageToken changes
                // between pages.
                SearchResource.ListRequest searchListRequest = _youTubeService.Search.List("snippet");
                searchListRequest.Q = searchString;
                searchListRequest.MaxResults = resultsPerPage;

                // Progress is split by the configured total rather than by the page count, so each
                // new result moves the bar by one share.
                double progressStep = App._socialNetworkManager._networkProgressDivisor / total;

                // Zero or negative days falls back to 7, and results published before now minus
                // that span are not added.
                int days = Settings.Settings_TotalPreviousDays;
                if (days <= 0)
                    days = 7;
                DateTime dateBefore = DateTime.Now;
                dateBefore = dateBefore.AddDays(-days);

                string nextPageToken = null;
                int page = 0;
                while (page < totalPages)
                {
                    // These are reset per page, so the statistics call covers only this page's
                    // videos.
                    bool firstAdded = false;
                    string videoIDList = "";

                    // The first page is sent without a token, and later pages use the token from
                    // the previous response.
                    if (String.IsNullOrWhiteSpace(nextPageToken) == false)
                    {
                        searchListRequest.PageToken = nextPageToken;
                    }

                    SearchListResponse searchListResponse = await searchListRequest.ExecuteAsync();

                    if (searchListResponse != null)
                    {
                        foreach (SearchResult searchResult in searchListResponse.Items)
                        {
                            SocialNetworkItem item = new SocialNetworkItem();
                            item.FavouriteSet = false;

                            bool added = false;

                            // Result kinds other than these three leave added false and are
                            // skipped.
                            switch (searchResult.Id.Kind)
                            {
                                case "youtube#video":
                                    {
                                        PopulateSocialItem(searchResult.Snippet, true, false, searchResult.Id.VideoId, ref item);

                                        added = true;

                                        // IDs are joined with commas, giving "a,b,c" for three
                                        // videos, the list the statistics request below takes as
                                        // its Id.
                                        if (firstAdded == false)
                                        {
                                            videoIDList += searchResult.Id.VideoId;

                                            firstAdded = true;
                                        }
                                        else
                                        {
                                            videoIDList += "," + searchResult.Id.VideoId;
                                        }

                                        item.YouTube_Video = true;
                                        item.YouTube_VideoID = searchResult.Id.VideoId;

                                        break;
                                    }
                                case "youtube#channel":
                                    {
                                        // Channels carry no link ID.
                                        PopulateSocialItem(searchResult.Snippet, false, false, "none", ref item);
                                        added = true;
                                        break;
                                    }
                                case "youtube#playlist":
                                    {
                                        PopulateSocialItem(searchResult.Snippet, false, true, searchResult.Id.PlaylistId, ref item);
                                        added = true;
                                        break;
                                    }
                            }

                            if (added == true)
                            {
                                bool foundMatch = false;
                                // A result matching any item already kept, from this page or an
                                // earlier one, is ignored and does not move the progress bar.
                                foreach (SocialNetworkItem item1 in _items)
                                {
                                    if(SameSocialNetworkItems(item, item1) == true)
                                    {
                                        foundMatch = true;
                                        break;
                                    }
                                }
                                if (foundMatch == false)
                                {
                                    item.SearchString = "Search used - " + searchString;

                                    bool add = true;

                                    // Old results are not added, but they still advance the
                                    // progress bar below.
                                    if (item.PostedDateTime < dateBefore)
                                    {
                                        add = false;
                                    }

                                    if (add == true)
                                    {
                                        // Trailing line breaks are trimmed and &amp; is turned
                                        // back into an ampersand.
                                        if (!String.IsNullOrWhiteSpace(item.Content1))
                                        {
                                            item.Content1 = item.Content1.TrimEnd('\r', '\n');
                                            item.Content1 = item.Content1.Replace("&amp;", "&");
                                        }

                                        _items.Add(item);

                                        // Send message to update UI...
                                        if (App._resultsPage != null)
                                        {
                                            App._resultsPage.SocialItemFound();
                                        }
                                    }
                                    if (App._resultsPage != null)
                                    {
                                        await App._resultsPage.ProgressBarStep(progressStep, 1);
                                    }
                                }
                            }
                        }

                        // Get statistics for videos....
                        if ((_items.Count > 0) && (firstAdded == true))
                        {
                            // The ID list can hold videos that were filtered out or matched an
                            // earlier item, so some returned videos update an older item or none.
                            VideosResource.ListRequest request = new VideosResource.ListRequest(_youTubeService, "statistics");
                            request.Id = videoIDList;

                            if(request != null)
                            {
                                VideoListResponse response = await request.ExecuteAsync();

                                if (response != null)
                                {  
                                    foreach (Video video in response.Items)
                                    {
                                        if (video.Statistics != null)
                                        {
                                            string videoId = video.Id;

                                            // Each returned video updates the first item with its
                                            // ID, and the stats-set check leaves an item that
                                            // already has counts from an earlier page unchanged.
                                            for(int i=0;i<_items.Count;i++)
                                            {
                                                SocialNetworkItem item = _items[i];
                                                if (item.YouTube_VideoID == videoId)
                                                {
                                                    if ((item.YouTube_Video == true) && (item.YouTube_VideoStatsSet == false))
                                                    {
                                                        // Counts are shown with group separators, so 1234567
                                                        // views reads as 1,234,567 under a culture that
                                                        // groups with commas.
                                                        string viewsString = String.Format("{0:#,##0.##}", video.Statistics.ViewCount);
                                                        string likesString = String.Format("{0:#,##0.##}", video.Statistics.LikeCount);

                                                        item.Title3 = "Views " + viewsString + "  Likes " + likesString;

                                                        // 100,000 views or more marks the item as a hot
                                                        // post.
                                                        if (video.Statistics.ViewCount >= 100000)
                                                        {
                                                            item.HotPost = true;
                                                        }

                                                        item.YouTube_VideoStatsSet = true;
                                                        item.Stats = true;
                                                    }

                                                    break;
                                                }
                                            }
                                        }
                                    }                       
                                }
                            }
                        }

                        // The token only advances when a response came back.
                        nextPageToken = searchListResponse.NextPageToken; 
                    }

                    // Cancellation is checked once per page, after that page's statistics step.
                    if (App._socialNetworkManager._searchCancelled == true)
                        break;

                    page += 1;
                }
            }
            catch (Exception exc)
            {
                // Any failure ends the search quietly, and items already added stay in _items.
                exc.ToString();
            }
        }

        /// <summary>
        /// Maps one snippet onto the item. The video and playList flags choose the kind, with
        /// neither flag meaning a channel, and ID goes into the link for videos and playlists.
        /// </summary>
        private void PopulateSocialItem(SearchResultSnippet snippet, bool video, bool playList, string ID, ref SocialNetworkItem socialItem)
        {
            socialItem.SocialNetworkType = SocialNetworkTypes.SocialNetworkType_YouTube;
            // All three kinds are marked as video items, and the flags set below tell them apart.
            socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;

            // A snippet without a publish time throws here, and the caller's catch then ends the
            // search.
            socialItem.PostedDateTime = snippet.PublishedAt.Value;

            socialItem.SocialNetwork_URL = "https://www.youtube.com/channel/" + snippet.ChannelId;

            string channelTitle = snippet.ChannelTitle;
            // Channel titles longer than the poster limit are cut and given an ellipsis.
            if (channelTitle.Length > SocialNetworkManager.Define_Poster_MaxStringLength)
            {
                channelTitle = snippet.ChannelTitle.Substring(0, SocialNetworkManager.Define_Poster_MaxStringLength) + "...";
            }

            socialItem.Title1 = channelTitle;

            // The month comes from a fixed abbreviation list, with September as "Sept", and the
            // time uses a 24-hour clock.
            int day = socialItem.PostedDateTime.Day;
            int month = socialItem.PostedDateTime.Month;
            int year = socialItem.PostedDateTime.Year;
            string month2 = " ";
            if (month == 1) { month2 = "Jan"; }
            else if (month == 2) { month2 = "Feb"; }
            else if (month == 3) { month2 = "Mar"; }
            else if (month == 4) { month2 = "Apr"; }
            else if (month == 5) { month2 = "May"; }
            else if (month == 6) { month2 = "Jun"; }
            else if (month == 7) { month2 = "Jul"; }
            else if (month == 8) { month2 = "Aug"; }
            else if (month == 9) { month2 = "Sept"; }
            else if (month == 10) { month2 = "Oct"; }
            else if (month == 11) { month2 = "Nov"; }
            else if (month == 12) { month2 = "Dec"; }

            string dateString = day.ToString() + " " + month2 + " " + year.ToString();
            string timeString = socialItem.PostedDateTime.ToString("HH:mm", CultureInfo.CurrentCulture);

            // Videos and playlists show date and time, while channels show only the date and get a
            // Channel label. Videos receive their Title3 later from statistics.
            if (video == true)
            {
                socialItem.Title2 = dateString + " - " + timeString;
            }                       
            else if(playList == true)
            {
                socialItem.Title2 = dateString + " - " + timeString;
                socialItem.Title3 = "Playlist.";

                socialItem.Stats = true;
            }
            else
            {
                socialItem.Title2 = dateString;
                socialItem.Title3 = "Channel.";

                socialItem.YouTube_Channel = true;
                socialItem.Stats = true;
            }
                        
            // The content is the title, then a blank line when a description exists, then the
            // description cut to the content limit plus an ellipsis.
            string title1 = snippet.Title;

            if (String.IsNullOrWhiteSpace(snippet.Description) == false)
                title1 += "\n\n";

            string title2 = snippet.Description;
            if (title2.Length > SocialNetworkManager.Define_Content_MaxStringLength)
            {
                title2 = snippet.Description.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
                title2 += "...";
            }

            socialItem.Content1 = title1 + title2;

            // Channels get no Link_URL, only the channel URL set above.
            if (video == true)   
            {
                socialItem.Link_URL = "https://www.youtube.com/watch?v=" + ID;
            }
            else if(playList == true)
            {
                socialItem.Link_URL = "https://www.youtube.com/playlist?list=" + ID;
            }

            // The high-resolution thumbnail is used only when the snippet provides one.
            if ((snippet.Thumbnails != null) && (snippet.Thumbnails.High != null))
            {
                socialItem.MediaImage = true;
                socialItem.MediaImageURL = snippet.Thumbnails.High.Url;
            }
        }

        /// <summary>
        /// Two items count as the same when their publish times are equal and their channel URL and
        /// Title1 match ignoring case. So two uploads from one channel at the same instant collapse
        /// into one.
        /// </summary>
        public bool SameSocialNetworkItems(SocialNetworkItem item1, SocialNetworkItem item2)
        {
            bool same = false;

            if (item1.PostedDateTime == item2.PostedDateTime)
            {
                if (String.Equals(item1.SocialNetwork_URL, item2.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase) == true)
                {
                    if (String.Equals(item1.Title1, item2.Title1, StringComparison.OrdinalIgnoreCase) == true)
                    {
                        same = true;
                    }
                }
            }

            return same;
        }
    }
}
