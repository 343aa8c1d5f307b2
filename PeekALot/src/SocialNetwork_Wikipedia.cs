/*
 * Searches Wikipedia in the app's language and turns each hit into a SocialNetworkItem for the
 * results page. Start must run first, because it sets the ready flag that SearchNetwork checks.
 * SearchNetwork clears the shared _items list and queries through the WikipediaNET client. It
 * drops hits older than the configured number of days and notifies App._resultsPage for each added
 * item and for progress on each hit. PopulateSocialItem maps one hit onto an item, including a
 * hand-built date line and a shortened title.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using WikipediaNET;
using WikipediaNET.Enums;
using WikipediaNET.Objects;

namespace PeekALot
{
    /// <summary>
    /// Each search empties and refills the same list object, so anything holding a reference to
    /// _items sees the new results.
    /// </summary>
    public class SocialNetwork_Wikipedia
    {
        private bool _initialized;
        /// <summary>
        /// SearchNetwork returns at once while this is false, leaving _items untouched.
        /// </summary>
        private bool _networkReady;

        public List<SocialNetworkItem> _items;

        public SocialNetwork_Wikipedia()
        {
            _items = new List<SocialNetworkItem>();
        }

        public void Start()
        {
            // Repeated calls return here, so the setup runs once per instance.
            if(_initialized == true)
            {
                return;
            }

            // The flag is set on a pool thread, and Wait blocks until that is done, so the
            // searcher is ready when Start returns.
            Task t = Task.Run(()=>
            {
                _networkReady = true;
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

            // Earlier results are discarded first, so a failed or cancelled search leaves only
            // what this run added.
            _items.Clear();

            try
            {    
                // Each hit moves the progress bar by an equal share; a divisor of 100 and 20
                // results gives a step of 5.
                double progressStep = App._socialNetworkManager._networkProgressDivisor / Settings.Settings_SearchResultsTotal;

                int days = Settings.Settings_TotalPreviousDays;
                // A zero or negative setting falls back to 7 days, and hits stamped before now
                // minus that span are dropped below.
                if (days <= 0)
                    days = 7;
                DateTime dateBefore = DateTime.Now;
                dateBefore = dateBefore.AddDays(-days);

                // Limit caps the number of hits at the results setting, and the chain below may
                // change the language.
                Wikipedia wikipedia = new Wikipedia(Language.English);
                wikipedia.Limit = Settings.Settings_SearchResultsTotal;

                bool isOk = false;
                // Codes match only in all lower or all upper case, so a value such as "En" matches
                // nothing and the search stays in English.
                if ((App._language == "en") || (App._language == "eng") || (App._language == "EN") || (App._language == "ENG"))
                {
                    wikipedia.Language = Language.English; isOk = true;
                }
                else if ((App._language == "swe") || (App._language == "sv") || (App._language == "SWE") || (App._language == "SV"))
                {
                    wikipedia.Language = Language.Swedish; isOk = true;
                }
                else if ((App._language == "ceb") || (App._language == "CEB"))
                {
                    wikipedia.Language = Language.Cebuano; isOk = true;
                }
                else if ((App._language == "ger") || (App._language == "deu") || (App._language == "de") || (App._language == "GER") || (App._language == "DEU") || (App._language == "DE"))
                {
                    wikipedia.Language = Language.German; isOk = true;
                }
                else if ((App._language == "dut") || (App._language == "nld") || (App._language == "nl") || (App._language == "DUT") || (App._language == "NLD") || (App._language == "NL"))
                {
                    wikipedia.Language = Language.Dutch; isOk = true;
                }
                else if ((App._language == "fre") || (App._language == "fra") || (App._language == "fr") || (App._language == "FRE") || (App._language == "FRA") || (App._language == "FR"))
                {
                    wikipedia.Language = Language.French; isOk = true;
                }
                else if ((App._language == "rus") || (App._language == "ru") || (App._language == "RUS") || (App._language == "RU"))
                {
                    wikipedia.Language = Language.Russian; isOk = true;
                }
                else if ((App._language == "ita") || (App._language == "it") || (App._language == "ITA") || (App._language == "IT"))
                {
                    wikipedia.Language = Language.Italian; isOk = true;
                }
                else if ((App._language == "spa") || (App._language == "es") || (App._language == "SPA") || (App._language == "ES"))
                {
                    wikipedia.Language = Language.Spanish; isOk = true;
                }
                else if ((App._language == "war") || (App._language == "WAR"))
                {
                    wikipedia.Language = Language.Waray; isOk = true;
                }
                else if ((App._language == "pol") || (App._language == "pl") || (App._language == "POL") || (App._language == "PL"))
                {
                    wikipedia.Language = Language.Polish; isOk = true;
                }
                else if ((App._language == "vie") || (App._language == "vi") || (App._language == "VIE") || (App._language == "VI"))
                {
                    wikipedia.Language = Language.Vietnamese; isOk = true;
                }
                else if ((App._language == "jpn") || (App._language == "ja") || (App._language == "JPN") || (App._language == "JA"))
                {
                    wikipedia.Language = Language.Japanese; isOk = true;
                }
                else if ((App._language == "por") || (App._language == "pt") || (App._language == "POR") || (App._language == "PT"))
                {
                    wikipedia.Language = Language.Portuguese; isOk = true;
                }
                else if ((App._language == "chi") || (App._language == "zho") || (App._language == "zh") || (App._language == "CHI") || (App._language == "ZHO") || (App._language == "ZH"))
                {
                    wikipedia.Language = Language.Chinese; isOk = true;
                }
                else if ((App._language == "ukr") || (App._language == "uk") || (App._language == "UKR") || (App._language == "UK"))
                {
                    wikipedia.Language = Language.Ukrainian; isOk = true;
                }

                if (isOk == false)
                    wikipedia.Language = Language.English;

                QueryResult qr = null;

                // The query runs on a pool thread while Wait blocks the caller, so qr is set
                // before it is read below.
                Task t = Task.Run(() =>
                {
                    qr = wikipedia.Search(searchString);
                });

                t.Wait();

                if (qr != null)
                {
                    foreach (WikipediaNET.Objects.Search sr in qr.Search)
                    {
                        SocialNetworkItem item = new SocialNetworkItem();
                        item.FavouriteSet = false;
                        PopulateSocialItem(sr, ref item);

                        // Records the query that produced the item, for display next to it.
                        item.SearchString = "Search used - " + searchString;

                        bool add = true;

                        // Hits older than the cutoff are skipped but still count toward progress
                        // below.
                        if (item.PostedDateTime < dateBefore)
                        {
                            add = false;
                        }

                        if(add == true)
                        {
                            if (!String.IsNullOrWhiteSpace(item.Content1))
                            {
                                // Trailing line breaks are trimmed and the &amp; entity is turned
                                // back into an ampersand before display.
                                item.Content1 = item.Content1.TrimEnd('\r','\n');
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
                            // Progress moves for every hit, whether added or filtered out, so the
                            // bar reaches its full share after the last hit.
                            await App._resultsPage.ProgressBarStep(progressStep, 1);
                        }

                        // Cancellation is checked after each hit, so the current hit is fully
                        // handled before the loop stops.
                        if (App._socialNetworkManager._searchCancelled == true)
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception is caught, so callers never see a failed search, and items added
                // before the failure stay in _items.
                if (ex is JsonReaderException)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Maps one hit onto the item as a Wikipedia status entry with the hit's timestamp and URL,
        /// and puts a fixed Contributor label in Title1.
        /// </summary>
        private void PopulateSocialItem(WikipediaNET.Objects.Search search, ref SocialNetworkItem socialItem)
        {
            socialItem.SocialNetworkType = SocialNetworkTypes.SocialNetworkType_Wikipedia;
            socialItem.SocialItemType = SocialItemTypes.SocialItemType_Status;

            socialItem.PostedDateTime = search.TimeStamp;

            socialItem.SocialNetwork_URL = search.Url.OriginalString;

            socialItem.Title1 = "Contributor";

            // The date line is built by hand: the day without a leading zero, a month abbreviation
            // from a fixed list (September is "Sept"), the year, then the time on a 24-hour clock.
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

            socialItem.Title2 = dateString + " - " + timeString;
        
            // A blank title leaves Content1 unset, so SearchNetwork skips its cleanup step.
            if (String.IsNullOrWhiteSpace(search.Title) == false)
            {
                string title1 = search.Title;
                // Long titles are cut to the content limit and given an ellipsis; with a limit of
                // 100, a 150-character title becomes 103 characters.
                if (title1.Length > SocialNetworkManager.Define_Content_MaxStringLength)
                {
                    title1 = search.Title.Substring(0, SocialNetworkManager.Define_Content_MaxStringLength);
                    title1 += "...";
                }

                socialItem.Content1 =title1;
            }
        }
    }
}
