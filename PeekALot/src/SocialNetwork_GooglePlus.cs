/*
 * Runs a keyword search against the Google+ activities API and turns each returned activity into a
 * SocialNetworkItem stored in the public _items list. Start must run first: it builds the
 * PlusService and sets the ready flag that SearchNetwork checks before doing anything.
 * SearchNetwork pages through results 20 at a time and drops posts older than the configured
 * number of days. It reports each kept item and each progress step to App._resultsPage, and stops
 * early when App._socialNetworkManager flags the search as cancelled. PopulateSocialItem maps one
 * activity's author, date, counts, text and first attachment onto the item and decides its media
 * type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Google.Apis.Plus.v1;
using Google.Apis.Plus.v1.Data;
using Google.Apis.Services;
using Xamarin.Forms;

namespace PeekALot
{
    public class SocialNetwork_GooglePlus
    {
        /// <summary>
        /// Set once Start has finished, so later calls to Start return at once and keep the
        /// existing service.
        /// </summary>
        bool _initialized = false;
        /// <summary>
        /// Gate for SearchNetwork; while false a search returns without clearing or filling _items.
        /// </summary>
        bool _networkReady = false;
        /// <summary>
        /// Holds only the results of the latest search, since SearchNetwork clears it before
        /// fetching.
        /// </summary>
        public List<SocialNetworkItem> _items;

        PlusService _plusService;

        public SocialNetwork_GooglePlus()
        {
            _items = new List<SocialNetworkItem>();
        }

        public void Start()
        {
            if (true == _initialized)
            {
                return;
            }

            // The service is built on a pool thread, but Wait blocks the caller until it exists,
            // so _networkReady is settled before Start returns.
            System.Threading.Tasks.Task.Run(() => {
                _plusService = new PlusService(new BaseClientService.Initializer()
                {
                    ApiKey = "YOUR_GOOGLE_API_KEY",
                    ApplicationName = "GooglePlus",
                });
                if (null != _plusService)
                {
                    _networkReady = true;
                }
            }).Wait();

            _initialized = true;
        }

        public async System.Threading.Tasks.Task SearchNetwork(string searchString)
        {
            if (false == _networkReady)
            {
                return;
            }
            // Clearing happens only after the ready check, so a search made before Start leaves
            // earlier results in place.
            _items.Clear();

            try
            {
                int noSearchResults = Settings.Settings_SearchResultsTotal;
                // Integer division rounds down: a setting of 50 gives 2 pages of 20, so at most 40
                // activities are read, and any value under 20 gives 0 pages and no request at all.
                int totalPages = noSearchResults / 20;
                Google.Apis.Plus.v1.ActivitiesResource.SearchRequest listActivities = _plusService.Activities.Search(searchString);
                listActivities.MaxResults = 20;
                listActivities.OrderBy = Google.Apis.Plus.v1.ActivitiesResource.SearchRequest.OrderByEnum.Best;

                // One step per activity read, whether or not that activity is kept, so the bar
                // advances by the same amount for every activity on every page.
                double progressStep = App._socialNetworkManager._networkProgressDivisor / noSearchResults;

                int numDaysBefore = Settings.Settings_TotalPreviousDays; //default to 1 week ago
                if (0 >= numDaysBefore)
                {
                    numDaysBefore = 7;
                }
                // The cutoff is local now minus the day count, so with the default of 7 any post
                // published more than a week ago is dropped.
                DateTime dateBefore = DateTime.Now.AddDays(-numDaysBefore);

                string pageToken = null;
                int page = 0;
                while (page < totalPages)
                {
                    // The first request goes out with no page token; later ones carry the token
                    // taken from the previous response.
                    if (false == string.IsNullOrWhiteSpace(pageToken))
                    {
                        listActivities.PageToken = pageToken;
                    }

                    // The same request object is reused for every page, so its search text, page
                    // size and order stay fixed and only PageToken changes.
                    var activitesFeed = await listActivities.ExecuteAsync();
                    if (null != activitesFeed)
                    {
                        foreach (Google.Apis.Plus.v1.Data.Activity activity in activitesFeed.Items)
                        {
                            SocialNetworkItem item = new SocialNetworkItem();
                            item.FavouriteSet = false;
                            // Fills every display field from the activity; the date filter below
                            // depends on the PostedDateTime it sets.
                            PopulateSocialItem(activity, ref item);

                            // This overwrites any SearchString that PopulateSocialItem might have
                            // set.
                            item.SearchString = "Search used - " + searchString;

                            bool addItem = true;
                            if (item.PostedDateTime < dateBefore)
                            {
                                addItem = false;
                            }

                            if (true == addItem)
                            {
                                if (false == string.IsNullOrWhiteSpace(item.Content1))
                                {
                                    // Trailing line breaks are cut and "&amp;" is turned back into
                                    // "&" before the preview is shown.
                                    item.Content1 = item.Content1.TrimEnd('\r', '\n');
                                    item.Content1 = item.Content1.Replace("&amp;", "&");
                                }

                                _items.Add(item);
                                if (null != App._resultsPage)
                                {
                                    // The results page is told about each item as soon as it is
                                    // added, not once at the end of the search.
                                    App._resultsPage.SocialItemFound();
                                }
                            }

                            if (null != App._resultsPage)
                            {
                                await App._resultsPage.ProgressBarStep(progressStep);
                            }
                        }

                        pageToken = activitesFeed.NextPageToken;

                        // Without a next page the search is over; asking again would repeat the
                        // last page.
                        if (true == string.IsNullOrWhiteSpace(pageToken))
                        {
                            break;
                        }
                    }

                    // Cancellation is checked only between pages, so a page that has started is
                    // always processed to the end.
                    if (true == App._socialNetworkManager._searchCancelled)
                    {
                        break;
                    }

                    page++;
                }
            }
            catch (Exception gae)
            {
                // Any exception, from the request or from mapping an activity, ends the search,
                // and items added before it stay in _items.
                gae.ToString();
            }
        }

        /// <summary>
        /// Field order matters: PostedDateTime must be set before Title2 is built from it, and
        /// Title1 must be set before the stats and attachment steps that add to the item.
        /// </summary>
        void PopulateSocialItem(Google.Apis.Plus.v1.Data.Activity activity, ref SocialNetworkItem socialItem)
        {
            socialItem.SocialNetworkType = SocialNetworkTypes.SocialNetworkType_GooglePlus;
            socialItem.SocialItemType = SocialItemTypes.SocialItemType_Status; //default
            socialItem.ProfileImage = true;
            socialItem.ProfileImageURL = activity.Actor.Image.Url;
            // The cast assumes Published holds a value; the date filter in SearchNetwork compares
            // against this.
            socialItem.PostedDateTime = (DateTime)activity.Published;
            socialItem.SocialNetwork_URL = activity.Url;

            string title = activity.Actor.DisplayName;
            // Names longer than the limit are cut to the limit and given "...", so the shown title
            // can be up to three characters longer than the limit.
            if (title.Length > SocialNetworkManager.Define_Poster_MaxStringLength)
            {
                title = activity.Actor.DisplayName.Substring(0, SocialNetworkManager.Define_Poster_MaxStringLength) + "...";
            }
            socialItem.Title1 = title;

            int day = socialItem.PostedDateTime.Day;
            int month = socialItem.PostedDateTime.Month;
            int year = socialItem.PostedDateTime.Year;

            string monthString = " ";
            // Month numbers map to short English names, with September as "Sept"; the initial
            // single space would remain only for a month outside 1 to 12.
            if (1 == month) { monthString = "Jan"; }
            else if (2 == month) { monthString = "Feb"; }
            else if (3 == month) { monthString = "Mar"; }
            else if (4 == month) { monthString = "Apr"; }
            else if (5 == month) { monthString = "May"; }
            else if (6 == month) { monthString = "Jun"; }
            else if (7 == month) { monthString = "Jul"; }
            else if (8 == month) { monthString = "Aug"; }
            else if (9 == month) { monthString = "Sept"; }
            else if (10 == month) { monthString = "Oct"; }
            else if (11 == month) { monthString = "Nov"; }
            else if (12 == month) { monthString = "Dec"; }
            string datePart = day.ToString() + " " + monthString + " " + year.ToString();
            string timePart = socialItem.PostedDateTime.ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture);
            // Day 5 of month 9 at 14:07 gives "5 Sept", then the year, then " - 14:07", with the
            // time in 24-hour form.
            socialItem.Title2 = datePart + " - " + timePart;

            bool statsSet = false;
            if (null != activity.Object__.Plusoners)
            {
                if ((null != activity.Object__.Plusoners.TotalItems) && (activity.Object__.Plusoners.TotalItems > 0))
                {
                    // The pattern adds group separators and drops trailing decimals, so a count of
                    // 1234 is shown as "1,234" under a culture that groups with commas.
                    string nplus = string.Format("{0:#,##0.##}", activity.Object__.Plusoners.TotalItems);
                    socialItem.Title3 = "PlusOne " + nplus;
                    statsSet = true;
                    socialItem.Stats = true;
                }
            }

            if (null != activity.Object__.Replies)
            {
                if ((null != activity.Object__.Replies.TotalItems) && (activity.Object__.Replies.TotalItems > 0))
                {
                    string nbr = string.Format("{0:#,##0.##}", activity.Object__.Replies.TotalItems);
                    // When both counts are positive, Title3 reads like "PlusOne 12  Replies 3"; a
                    // zero or missing plus-one count leaves only the replies part.
                    if (true == statsSet)
                    {
                        socialItem.Title3 += "  Replies " + nbr;
                    }
                    else
                    {
                        socialItem.Title3 = "Replies " + nbr;
                    }
                    socialItem.Stats = true;
                }
            }

            if (false == string.IsNullOrWhiteSpace(activity.Title))
            {
                string text = activity.Title;
                // Titles are cut the same way as names, to the content limit plus "...".
                if (text.Length > SocialNetworkManager.Define_Content_MaxStringLength)
                {
                    text = activity.Title.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
                    text += "...";
                }
                socialItem.Content1 = text;
            }

            if (null != activity.Object__.Attachments)
            {
                if (activity.Object__.Attachments.Count > 0)
                {
                    // Only the first attachment is used; any further attachments are ignored for
                    // both text and type.
                    Google.Apis.Plus.v1.Data.Activity.ObjectData.AttachmentsData objects = activity.Object__.Attachments[0];

                    if (false == string.IsNullOrWhiteSpace(objects.DisplayName))
                    {
                        // The attachment name is added only when it differs from the post title.
                        // It follows the title after a blank line, unless there is no title.
                        if (activity.Title != objects.DisplayName)
                        {
                            string text = objects.DisplayName;
                            if (text.Length > SocialNetworkManager.Define_Content_MaxStringLength)
                            {
                                text = objects.DisplayName.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
                                text += "...";
                            }
                            if (string.IsNullOrWhiteSpace(activity.Title))
                            {
                                socialItem.Content1 += text;
                            }
                            else
                            {
                                socialItem.Content1 += "\n\n" + text;
                            }
                        }
                    }

                    // The object type string decides the item type. Photos, albums and videos take
                    // their preview image URL, and articles and other linked kinds take their
                    // target URL.
                    if (objects.ObjectType == "article")
                    {
                        socialItem.SocialItemType = SocialItemTypes.SocialItemType_Status;
                        if (false == string.IsNullOrWhiteSpace(objects.Url))
                        {
                            socialItem.Link_URL = objects.Url;
                        }                      
                    }
                    else if ((objects.ObjectType == "photo") || (objects.ObjectType == "album"))
                    {
                        socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;
                        if(null != objects.Image)
                        {
                            socialItem.MediaImage = true;
                            socialItem.MediaImageURL = objects.Image.Url;
                        }
                    }
                    else if (objects.ObjectType == "video")
                    {
                        socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;
                        if (null != objects.Image)
                        {
                            socialItem.MediaImage = true;
                            socialItem.MediaImageURL = objects.Image.Url;
                        }                       
                    }
                    else if (objects.ObjectType == "audio")
                    {
                        socialItem.SocialItemType = SocialItemTypes.SocialItemType_Audio;
                    }
                    // Any other kind of attachment that carries a URL makes the post a link.
                    else if (false == string.IsNullOrWhiteSpace(objects.Url))
                    {
                        socialItem.SocialItemType = SocialItemTypes.SocialItemType_Link;
                        socialItem.Link_URL = objects.Url;
                    }

                    // An item still unset or marked as a link after the steps above is checked
                    // once more against its URL, so a link attachment that points at known media
                    // is retyped as that media.
                    if ((SocialItemTypes.SocialItemType_Unset == socialItem.SocialItemType) || (SocialItemTypes.SocialItemType_Link == socialItem.SocialItemType))
                    {
                        if (false == string.IsNullOrWhiteSpace(socialItem.Link_URL))
                        {
                            string search = socialItem.Link_URL.ToLowerInvariant();

                            bool imageDetected = search.Contains(".jpg") || search.Contains(".png") || search.Contains(".bmp") || search.Contains(".tiff")
                                        || search.Contains(".gif") || search.Contains(".svg")

                                        || search.Contains("instagram.") || search.Contains("instagr.am") 
                                        || search.Contains("flickr.") || search.Contains("pinterest.")
                                        || search.Contains("photobucket.") || search.Contains("imgur");

                            bool videoDetected = search.Contains("youtube.") || search.Contains("youtu.") || search.Contains("y2u.")
                                        || search.Contains("vimeo.") || search.Contains("dailymotion.") || search.Contains("dai.ly") 
                                        || search.Contains("twitch.") || search.Contains("liveleak.") || search.Contains("break.") ;

                            bool audioDetected = search.Contains("soundcloud.") || search.Contains("snd.sc")
                                        || search.Contains("spotify.") || search.Contains("spoti.fi");

                            // Image matches win over video, and video over audio, when a URL
                            // matches more than one list.
                            if (imageDetected)
                            {
                                socialItem.SocialItemType = SocialItemTypes.SocialItemType_Image;
                            }
                            else if (videoDetected)
                            {
                                socialItem.SocialItemType = SocialItemTypes.SocialItemType_Video;
                            }
                            else if (audioDetected)
                            {
                                socialItem.SocialItemType = SocialItemTypes.SocialItemType_Audio;
                            }
                        }
                    }
                }
            }

            // A post is hot with at least 5 plus-ones or at least 5 replies; the early return only
            // skips the replies check, since that is the last step.
            if (null != activity.Object__.Plusoners)
            {
                if ((null != activity.Object__.Plusoners.TotalItems) && (activity.Object__.Plusoners.TotalItems >= 5))
                {
                    socialItem.HotPost = true;
                    return;
                }
            }

            if (null != activity.Object__.Replies)
            {
                if ((null != activity.Object__.Replies.TotalItems) && (activity.Object__.Replies.TotalItems >= 5))
                {
                    socialItem.HotPost = true;
                }
            }
        }
    }
}
