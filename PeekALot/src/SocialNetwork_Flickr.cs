/*
 * Searches Flickr by tag for public, non-video photos and turns each one into a SocialNetworkItem
 * kept in _items. Start must run first to create the client, because SearchNetwork returns at once
 * until it has. SearchNetwork splits the configured result total into pages of at most 100 and
 * requests each page in turn. It drops duplicates (via SameSocialNetworkItems) and photos older
 * than the day limit. It reports each kept item and each step of progress to App._resultsPage.
 * Cancellation is checked after each page, and any exception ends the search quietly, keeping
 * whatever items were collected so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Globalization;

using Newtonsoft.Json;

using FlickrNet;

namespace PeekALot
{
    public class SocialNetwork_Flickr
    {
        /// <summary>
        /// Makes Start run its setup only once.
        /// </summary>
        private bool _initialized;
        public object PeekAlot
        {
                        private set;
                        get;
        }

        /// <summary>
        /// Becomes true only after the Flickr client has been built; SearchNetwork does nothing
        /// until then.
        /// </summary>
        private bool _networkReady;

        /// <summary>
        /// Public result list, cleared at the start of every search and filled in page order.
        /// </summary>
        public List<SocialNetworkItem> _items;
        private FlickrNet.Flickr _flickr;

        public SocialNetwork_Flickr()
        {
            _items = new List<SocialNetworkItem>();
        }

        /// <summary>
        /// Blocks the caller until the client exists, so SearchNetwork can be called right after
        /// Start returns; any later call returns immediately.
        /// </summary>
        public void Start()
        {
            if (_initialized)
            {
                return;
            }

            // Wait makes the call synchronous, and an exception thrown inside surfaces here
            // wrapped in an AggregateException.
            Task.Run(() => 
            {
                _flickr = new FlickrNet.Flickr("YOUR_FLICKR_API_KEY");
                _networkReady = true;
            }).Wait();
            
            _initialized = true;
        }

        public async Task SearchNetwork(string searchString)
        {
            if (!_networkReady)
            {
                return;
            }

            // Clear the list of any previous searches
            _items.Clear();

            // Send out one enormous search request
            try
            {                
                int totalSearchResults = Settings.Settings_SearchResultsTotal;

                // we need to divide it up into bundles of 100
                List<int> pageTotals = new List<int>();
                // Requests ask for pages of this many results, and only the page's share of the
                // total is kept. For example, a total of 280 keeps 100, 100 and the first 80 of the
                // third page.
                int totalForPage = 100;        // 100 is the allowed MAXIMUM
                // A total below 100, for example 40, gives a single page of 40, and PerPage
                // becomes 40 as well.
                if (totalSearchResults < totalForPage)
                {
                    // the whole lot gets searched in one go
                    totalForPage = totalSearchResults;
                    pageTotals.Add(totalForPage);
                }
                else
                {
                    // An exact multiple, for example 300, gives three pages of 100 and no
                    // remainder page.
                    int totalBundles = totalSearchResults / totalForPage;
                    for (int count = 0; count < totalBundles; count++)
                    {
                        pageTotals.Add(totalForPage);
                    }
                    
                    int totalLast = totalSearchResults % totalForPage;
                    if (totalLast > 0)
                    {
                        pageTotals.Add(totalLast);
                    }
                }
                // The per-result progress increment. The division assumes a non-zero total.
                double progressStep = App._socialNetworkManager._networkProgressDivisor / totalSearchResults;

                int totalPreviousDays = Settings.Settings_TotalPreviousDays;
                // A zero or negative setting falls back to a week; a setting of 3 drops anything
                // uploaded more than three days before now.
                if (totalPreviousDays <= 0)
                {
                    totalPreviousDays = 7;
                }
                DateTime dateBefore = DateTime.Now.AddDays(-totalPreviousDays);

                string newSearchString = "";
                // A null separator array splits on whitespace and drops empty entries, so "cats
                // dogs" becomes "cats,dogs," with a trailing comma; each word is sent as a tag.
                string[] searchStrings = searchString.Split((string[])null, StringSplitOptions.RemoveEmptyEntries);
                if (searchStrings != null)
                {
                    for (int index = 0; index < searchStrings.Length; index++)
                    {
                        newSearchString += (searchStrings[index] + ",");
                    }

                    // for pageBundle in pageTotals:
                    //         - https://www.flickr.com/services/api/request.rest.html
                    //         - https://www.flickr.com/services/api/flickr.photos.search.html
                    for (int index = 0; index < pageTotals.Count; index++)
                    {
                        // Flickr Reference: 
                        //      https://www.flickr.com/services/api/flickr.photos.search.html
                        var options = new PhotoSearchOptions
                        {
                            SortOrder = PhotoSearchSortOrder.InterestingnessDescending,                            
                            Tags = newSearchString,
                            PerPage = totalForPage,
                            Page = index + 1,
                            Extras = PhotoSearchExtras.DateUploaded |           // Photo creation timeStamp
                                    PhotoSearchExtras.OwnerName |               
                                    PhotoSearchExtras.Description |             // Details written at upload time
                                    PhotoSearchExtras.LargeUrl |                // Larger sized image URL
                                    PhotoSearchExtras.MediumUrl |               // Media sized image URL
                                    PhotoSearchExtras.Views |
                                    PhotoSearchExtras.Media                     
                        };

                        // Page numbers start at 1 and every request uses the same PerPage, so page
                        // 3 at 100 per page covers results 201 to 300.
                        FlickrNet.PhotoCollection photos = null;
                        // The blocking library call runs on the thread pool and is awaited, so the
                        // caller's thread is not held during the request.
                        await Task.Run(() =>
                        {
                            photos = _flickr.PhotosSearch(options);
                        });

                        if (photos != null)
                        {
                            // Take keeps only this page's share, so a last page of 80 stops after
                            // 80 photos even if Flickr returned more.
                            foreach (FlickrNet.Photo photo in photos.Take(pageTotals[index]))
                            {
                                // If privacyLevel = for_public then it is viewable by anyone
                                // mediaStatus Ready  Processed Completed
                                // mediaType   photo  video     video.audio

                                if (photo.IsPublic)
                                {
                                    // Flickr Reference: https://www.flickr.com/services/api/response.rest.html
                                    // Flickr Reference: https://www.flickr.com/services/api/flickr.people.getPublicPhotos.html
                                    // Flickr Reference: https://www.flickr.com/services/api/flickr.photos.search.html
                                    // Flickr Reference: https://www.flickr.com/services/api/misc.dates.html
                                    if (photo.Media != "video")
                                    {
                                        // ONE LAST CHECK TO MAKE SURE IT IS VIEWABLE
                                        if (!String.IsNullOrWhiteSpace(photo.LargeUrl))
                                        {
                                            // We have what we need, collect it and add it to our list
                                            SocialNetworkItem socialItem = new SocialNetworkItem();
                                            socialItem.FavouriteSet = false;
                                            // Fills the item's fields from the photo before the
                                            // duplicate and date checks below, because both checks
                                            // read those fields.
                                            PopulateSocialItem(photo, ref socialItem);
                                            socialItem.SearchString = "Search used - " + searchString;

                                            // We need to make sure we are only adding an image to search results once
                                            // In addtion, we need to ensure the item posted fits into our date criteria
                                            bool alreadyExists = false;
                                            // Each new item is compared with every item already
                                            // kept, so the cost grows with the square of the
                                            // result count.
                                            foreach (SocialNetworkItem checkItem in _items)
                                            {
                                                if (SameSocialNetworkItems(socialItem, checkItem))
                                                {
                                                    alreadyExists = true;
                                                    break;
                                                }
                                            }
                                            // add the item if it does not exist and falls within out date requirements                                   
                                            bool dateOkay = true;
                                            // An item uploaded exactly at the cutoff still passes;
                                            // only strictly earlier items fail.
                                            if (socialItem.PostedDateTime < dateBefore)
                                            {
                                                dateOkay = false;
                                            }
                                            if ((alreadyExists == false) && (dateOkay == true))
                                            {
                                                if (!String.IsNullOrWhiteSpace(socialItem.Content1))
                                                {
                                                    // Clean up trailing returns and carriage returns and decode ampersands in the text.
                                                    socialItem.Content1 = socialItem.Content1.TrimEnd(new char[] { '\r', '\n' });
                                                    // Only trailing carriage returns and line feeds are
                                                    // removed, and only the &amp; entity is decoded.
                                                    socialItem.Content1 = socialItem.Content1.Replace("&amp;", "&");
                                                }

                                                _items.Add(socialItem);

                                                if (App._resultsPage != null)
                                                {
                                                    // Called once for each item actually added to
                                                    // _items.
                                                    App._resultsPage.SocialItemFound();
                                                }
                                            }
                                            // Progress advances for every non-duplicate, including
                                            // items dropped for age, so the bar tracks photos
                                            // examined rather than items kept.
                                            if (alreadyExists == false)
                                            {
                                                if (App._resultsPage != null)
                                                {
                                                    await App._resultsPage.ProgressBarStep(progressStep, 1);
                                                }
                                            }
                                        }  // if (!String.IsNullOrWhiteSpace(photo.LargeUrl))
                                    } // if (photo.Media != "video")
                                }  // if (photo.IsPublic)
                            }  // foreach (FlickrNet.Photo photo in photos)
                        } // (photos != null)

                        // Cancellation is checked only between pages, so a page already being
                        // processed runs to its end first.
                        if (App._socialNetworkManager._searchCancelled == true)
                        {
                            break;
                        }

                    }  // for each page in pageTotals
                }                
            }
            catch(Exception aex)
            {
                // The exception is discarded and the method returns, leaving _items with what
                // earlier pages produced.
                aex.ToString();
                return;
            }
        }

        /// <summary>
        /// Fills the item with Flickr-specific values: network and item kind, upload time, large
        /// image URL as the network link, poster, date line, statistics, title text, hot flag and
        /// media URL.
        /// </summary>
        private void PopulateSocialItem(FlickrNet.Photo photo, ref SocialNetworkItem socialItem)
        {
            socialItem.SocialNetworkType = SocialNetworkTypes.SocialNetworkType_Flickr;
            socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;
            socialItem.PostedDateTime = photo.DateUploaded;
            socialItem.SocialNetwork_URL = photo.LargeUrl;                          // https://www.flickr.com/services/api/misc.urls.html
            
            string poster = photo.OwnerName;            
            // A longer owner name is cut to the maximum and "..." is appended, so the result is
            // three characters over the limit.
            if (poster.Length > SocialNetworkManager.Define_Poster_MaxStringLength)
            {
                poster = photo.OwnerName.Substring(0, SocialNetworkManager.Define_Poster_MaxStringLength);
                poster += "...";
            }            
            socialItem.Title1 = poster;

            // Attribution Content Creation Date  = photo.DateTaken           https://www.flickr.com/services/api/flickr.photos.search.html
            // Attribution UpLoad Date            = photo.DateUploaded        https://www.flickr.com/services/api/misc.dates.html
                        
            int day = socialItem.PostedDateTime.Day;
            int month = socialItem.PostedDateTime.Month;
            int year = socialItem.PostedDateTime.Year;
            // Stays a single space if the month is outside 1 to 12.
            string monthString = " ";
            if (month == 1)
                monthString = "Jan";
            else if (month == 2)
                monthString = "Feb";
            else if (month == 3)
                monthString = "Mar";
            else if (month == 4)
                monthString = "Apr";
            else if (month == 5)
                monthString = "May";
            else if (month == 6)
                monthString = "Jun";
            else if (month == 7)
                monthString = "Jul";
            else if (month == 8)
                monthString = "Aug";
            else if (month == 9)
                monthString = "Sept";
            else if (month == 10)
                monthString = "Oct";
            else if (month == 11)
                monthString = "Nov";
            else if (month == 12)
                monthString = "Dec";
            // Day 5 of month 9 gives "5 Sept" followed by the year; September is the only
            // four-letter name.
            string dateTaken = day.ToString() + " " + monthString + " " + year.ToString();
            // HH gives a 24-hour clock, so a quarter past two in the afternoon shows as 14:15.
            string timePosted = socialItem.PostedDateTime.ToString("HH:mm", CultureInfo.CurrentCulture);
            socialItem.Title2 = dateTaken + " - " + timePosted;

            // Views 1234 with 56 favourites gives "Views 1,234  Favs 56" in an en culture; views
            // without favourites gives only the views part; zero views leaves Title3 and Stats
            // unset.
            if ((photo.Views > 0) && (photo.CountFaves > 0))
            {
                string value1 = String.Format("{0:#,##0.##}", photo.Views);
                socialItem.Title3 = "Views " + value1;

                value1 = String.Format("{0:#,##0.##}", photo.CountFaves);
                socialItem.Title3 += "  Favs " + value1;

                socialItem.Stats = true;
            }
            else if (photo.Views > 0)
            {
                string value1 = String.Format("{0:#,##0.##}", photo.Views);
                socialItem.Title3 = "Views " + value1;

                socialItem.Stats = true;
            }
            
            string content1 = photo.Title;
            // The title is truncated the same way as the poster name, ending in "...".
            if (content1.Length > SocialNetworkManager.Define_Content_MaxStringLength)
            {
                content1 = photo.Title.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
                content1 += "...";
            }
            socialItem.Content1 = content1;
            
            //Mark as Hot if more than 500 people have viewed the image
            if (photo.Views >= 500)
            {
                // The test is views of 500 or more, so exactly 500 views already counts.
                socialItem.HotPost = true;
            }
            
            socialItem.MediaImage = true;  // Images
            // HD images use the large URL when it exists; otherwise the medium URL is used.
            if ((Settings.Settings_FlickrHDImages == true) && (photo.LargeUrl != null))
            {
                socialItem.MediaImageURL = photo.LargeUrl;
            }
            else
            {
                socialItem.MediaImageURL = photo.MediumUrl;
            }
            return;
        }

        /// <summary>
        /// Two items match when their upload times are equal and their network URLs and posters are
        /// equal ignoring case. Because Title1 may be truncated, different owners that share the
        /// kept prefix compare equal on that field.
        /// </summary>
        public bool SameSocialNetworkItems(SocialNetworkItem item1, SocialNetworkItem item2)
        {
            // to help remove dupliactes in the output, we need a way to easily test whether two SocialItems 
            // are actually the same.
            bool sameItems = false;

            if ((item1.PostedDateTime == item2.PostedDateTime) &&
                (String.Equals(item1.SocialNetwork_URL, item2.SocialNetwork_URL, StringComparison.OrdinalIgnoreCase)) &&
                (String.Equals(item1.Title1, item2.Title1, StringComparison.OrdinalIgnoreCase)))
            {
                sameItems = true;
            }

            return sameItems;
        }
    }
}
