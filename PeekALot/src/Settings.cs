/*
 * Keeps the app's user choices in the per-app store that Plugin.Settings exposes as
 * CrossSettings.Current. These cover the toolbar buttons on the result and favorite pages, which
 * networks are included, list and font sizes, post ordering, and Twitter and Flickr options. Each
 * public property pairs one private key string with one private default. Its getter passes both to
 * GetValueOrDefault, and its setter passes the key and the new value to AddOrUpdateValue. The
 * store is the only shared state, so properties can be read and written in any order. The
 * int-valued properties hold enum numbers or result counts that callers convert themselves.
 */
using System.Collections.Generic;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace PeekALot
{
    /// <summary>
    /// Typed wrappers over persisted key/value settings. Each getter returns its default until a
    /// value is first written, and each setter persists at once.
    /// </summary>
    public static class Settings
	{
        /// <summary>
        /// Each key string is the storage identity. Renaming one loses the saved value and falls
        /// back to the default.
        /// </summary>
        private const string settingsKey_ResultPage_ToolBar_Status = "setting_ToolBar_Status";
        /// <summary>
        /// Key strings need only be unique, not consistent in style: these begin with "setting_"
        /// and name no page, while later keys begin with "settingsKey_". If two properties were
        /// given the same string, they would read and overwrite one stored value.
        /// </summary>
        private const string settingsKey_ResultPage_ToolBar_Link = "setting_ToolBar_Link";
        private const string settingsKey_ResultPage_ToolBar_Image = "setting_ToolBar_Image";
        private const string settingsKey_ResultPage_ToolBar_Video = "setting_ToolBar_Video";
        private const string settingsKey_ResultPage_ToolBar_Audio = "setting_ToolBar_Audio";

        /// <summary>
        /// Each favorite-page key differs from its result-page counterpart by its "FavoritePage_"
        /// part. Hiding a button on one page's toolbar therefore leaves the same button on the
        /// other page as it was.
        /// </summary>
        private const string settingsKey_FavoritePage_ToolBar_Status = "setting_FavoritePage_ToolBar_Status";
        private const string settingsKey_FavoritePage_ToolBar_Link = "setting_FavoritePage_ToolBar_Link";
        private const string settingsKey_FavoritePage_ToolBar_Image = "setting_FavoritePage_ToolBar_Image";
        private const string settingsKey_FavoritePage_ToolBar_Video = "setting_FavoritePage_ToolBar_Video";
        private const string settingsKey_FavoritePage_ToolBar_Audio = "setting_FavoritePage_ToolBar_Audio";

        private const string settingsKey_Network_Twitter = "settingsKey_Network_Twitter";
        private const string settingsKey_Network_Reddit = "settingsKey_Network_Reddit";
        private const string settingsKey_Network_YouTube = "settingsKey_Network_YouTube";
        private const string settingsKey_Network_Tumblr = "settingsKey_Network_Tumblr";
        private const string settingsKey_Network_GooglePlus = "settingsKey_Network_GooglePlus";
        private const string settingsKey_Network_Flickr = "settingsKey_Network_Flickr";
        private const string settingsKey_Network_Wikipedia = "settingsKey_Network_Wikipedia";

        /// <summary>
        /// SearchResultsState, SearchResultsTotal, FontSize, TotalPreviousDays and
        /// PostDateTimeOrdering are int settings, and the rest here are bool. The overload of
        /// GetValueOrDefault and AddOrUpdateValue is chosen by the C# type of the default and the
        /// value, so each key is always read and written as one type.
        /// </summary>
        private const string settingsKey_ViewListScrolling = "settingsKey_ViewListScrolling";
        private const string settingsKey_SearchResultsState = "settingsKey_SearchResultsState";
        private const string settingsKey_SearchResultsTotal = "settingsKey_SearchResultsTotal";
        private const string settingsKey_FontSize = "settingsKey_FontSize";
        private const string settingsKey_OrderHotPosts = "settingsKey_OrderHotPosts";
        private const string settingsKey_Favorites_OrderHotPosts = "settingsKey_Favorites_OrderHotPosts";
        private const string settingsKey_TotalPreviousDays = "settingsKey_TotalPreviousDays";
        private const string settingsKey_PostDateTimeOrdering = "settingsKey_PostDateTimeOrdering";
        private const string settingsKey_RemoveTwitterDuplicates = "settingsKey_RemoveTwitterDuplicates";
        private const string settingsKey_FlickrHDImages = "settingsKey_FlickrHDImages";        
        /// <summary>
        /// This key ends in a trailing space. Removing the space orphans any value already stored
        /// under it.
        /// </summary>
        private const string settingsKey_TextDisplayedOnImagePostTypes = "settingsKey_TextDisplayedOnImagePostTypes ";


        /// <summary>
        /// The store is fetched from CrossSettings.Current on every access rather than held in a
        /// field. Each getter and setter therefore goes to whatever store the plugin provides at
        /// that moment.
        /// </summary>
        static ISettings AppSettings => CrossSettings.Current;



        #region Setting Constants

        /// <summary>
        /// A default applies only when reading a key that has never been written, and
        /// GetValueOrDefault does not save it. Editing a default here changes what untouched
        /// installs read, but anyone who already set that option keeps their stored value.
        /// </summary>
        private static readonly bool settingsDefaultValue_ResultPage_ToolBar_Status = true;
        private static readonly bool settingsDefaultValue_ResultPage_ToolBar_Link = true;
        private static readonly bool settingsDefaultValue_ResultPage_ToolBar_Image = true;
        private static readonly bool settingsDefaultValue_ResultPage_ToolBar_Video = true;
        private static readonly bool settingsDefaultValue_ResultPage_ToolBar_Audio = true;

        /// <summary>
        /// Every toolbar button on both pages starts shown. The ten toggles are independent, and
        /// this class does not stop all of them from being set false at once.
        /// </summary>
        private static readonly bool settingsDefaultValue_FavoritePage_ToolBar_Status = true;
        private static readonly bool settingsDefaultValue_FavoritePage_ToolBar_Link = true;
        private static readonly bool settingsDefaultValue_FavoritePage_ToolBar_Image = true;
        private static readonly bool settingsDefaultValue_FavoritePage_ToolBar_Video = true;
        private static readonly bool settingsDefaultValue_FavoritePage_ToolBar_Audio = true;

        /// <summary>
        /// Of the seven networks only Twitter starts true. On a fresh install the other six getters
        /// return false until the user writes them.
        /// </summary>
        private static readonly bool settingsDefaultValue_Network_Twitter = true;
        private static readonly bool settingsDefaultValue_Network_Reddit = false;
        private static readonly bool settingsDefaultValue_Network_YouTube = false;
        private static readonly bool settingsDefaultValue_Network_Tumblr = false;
        private static readonly bool settingsDefaultValue_Network_GooglePlus = false;
        private static readonly bool settingsDefaultValue_Network_Flickr = false;
        private static readonly bool settingsDefaultValue_Network_Wikipedia = false;

        private static readonly bool settingsDefaultValue_ViewListScrolling = false;
        /// <summary>
        /// The enum's number is stored, not its name. SearchResultsState_Small is 1, so an
        /// unwritten setting reads back 1.
        /// </summary>
        private static readonly int settingsDefaultValue_SearchResultsState = (int)SearchResultsState.SearchResultsState_Small;
        /// <summary>
        /// SearchResultsTotal_Small is 80, which matches the Small state default of 1. Changing
        /// either default alone would give a fresh install a size level and a result count that
        /// disagree.
        /// </summary>
        private static readonly int settingsDefaultValue_SearchResultsTotal = (int)SearchResultsTotal.SearchResultsTotal_Small;
        /// <summary>
        /// FontSize_Small casts to 1, the middle of the three sizes numbered 0 to 2.
        /// </summary>
        private static readonly int settingsDefaultValue_FontSize = (int)FontSize.FontSize_Small;
        /// <summary>
        /// Hot ordering starts off for both the result list and the favorites list. They use
        /// separate keys, so each list keeps its own choice.
        /// </summary>
        private static readonly bool settingsDefaultValue_OrderHotPosts = false;
        private static readonly bool settingsDefaultValue_Favorites_OrderHotPosts = false;
        /// <summary>
        /// The Flickr search treats a value of zero or less as 7 days.
        /// </summary>
        private static readonly int settingsDefaultValue_TotalPreviousDays = 14;
        /// <summary>
        /// PostDateTimeOrdering_Descending is 0, so an unwritten setting reads 0 and only a stored
        /// 1 means ascending.
        /// </summary>
        private static readonly int settingsDefaultValue_PostDateTimeOrdering = (int)PostDateTimeOrdering.PostDateTimeOrdering_Descending;
        /// <summary>
        /// Twitter duplicate removal, large Flickr images and text on image posts all start
        /// enabled.
        /// </summary>
        private static readonly bool settingsDefaultValue_RemoveTwitterDuplicates = true;
        private static readonly bool settingsDefaultValue_FlickrHDImages = true;
        private static readonly bool settingsDefaultValue_TextDisplayedOnImagePostTypes = true;
        
        #endregion


        #region Settings

        /// <summary>
        /// Every property below has the same shape. The getter never writes, and the setter stores
        /// the value unconditionally, even when it equals the current value or the default.
        /// </summary>
        public static bool Settings_ResultPage_ToolBar_Status
        {
            get
            {
                // Returns true on first run because the default is true. Once false has been
                // written, false is returned from then on, whatever the default.
                return AppSettings.GetValueOrDefault(settingsKey_ResultPage_ToolBar_Status, settingsDefaultValue_ResultPage_ToolBar_Status);
            }
            set
            {
                // Writing true stores true explicitly, so a later change to the default no longer
                // affects this user.
                AppSettings.AddOrUpdateValue(settingsKey_ResultPage_ToolBar_Status, value);
            }
        }

        public static bool Settings_ResultPage_ToolBar_Link
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_ResultPage_ToolBar_Link, settingsDefaultValue_ResultPage_ToolBar_Link);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_ResultPage_ToolBar_Link, value);
            }
        }
        public static bool Settings_ResultPage_ToolBar_Image
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_ResultPage_ToolBar_Image, settingsDefaultValue_ResultPage_ToolBar_Image);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_ResultPage_ToolBar_Image, value);
            }
        }

        public static bool Settings_ResultPage_ToolBar_Video
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_ResultPage_ToolBar_Video, settingsDefaultValue_ResultPage_ToolBar_Video);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_ResultPage_ToolBar_Video, value);
            }
        }
        public static bool Settings_ResultPage_ToolBar_Audio
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_ResultPage_ToolBar_Audio, settingsDefaultValue_ResultPage_ToolBar_Audio);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_ResultPage_ToolBar_Audio, value);
            }
        }

        // Favorite Page toolbar
        public static bool Settings_FavoritePage_ToolBar_Status
        {
            get
            {
                // Same default as the result-page Status button but read through its own key. The
                // value here is independent of Settings_ResultPage_ToolBar_Status.
                return AppSettings.GetValueOrDefault(settingsKey_FavoritePage_ToolBar_Status, settingsDefaultValue_FavoritePage_ToolBar_Status);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FavoritePage_ToolBar_Status, value);
            }
        }

        public static bool Settings_FavoritePage_ToolBar_Link
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_FavoritePage_ToolBar_Link, settingsDefaultValue_FavoritePage_ToolBar_Link);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FavoritePage_ToolBar_Link, value);
            }
        }
        public static bool Settings_FavoritePage_ToolBar_Image
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_FavoritePage_ToolBar_Image, settingsDefaultValue_FavoritePage_ToolBar_Image);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FavoritePage_ToolBar_Image, value);
            }
        }

        public static bool Settings_FavoritePage_ToolBar_Video
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_FavoritePage_ToolBar_Video, settingsDefaultValue_FavoritePage_ToolBar_Video);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FavoritePage_ToolBar_Video, value);
            }
        }
        public static bool Settings_FavoritePage_ToolBar_Audio
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_FavoritePage_ToolBar_Audio, settingsDefaultValue_FavoritePage_ToolBar_Audio);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FavoritePage_ToolBar_Audio, value);
            }
        }
        
        // Social Networks to be searched or not
        public static bool Settings_Network_Twitter
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_Twitter, settingsDefaultValue_Network_Twitter);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_Twitter, value);
            }
        }
        public static bool Settings_Network_Reddit
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_Reddit, settingsDefaultValue_Network_Reddit);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_Reddit, value);
            }
        }
        public static bool Settings_Network_YouTube
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_YouTube, settingsDefaultValue_Network_YouTube);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_YouTube, value);
            }
        }
        public static bool Settings_Network_Tumblr
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_Tumblr, settingsDefaultValue_Network_Tumblr);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_Tumblr, value);
            }
        }
        public static bool Settings_Network_GooglePlus
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_GooglePlus, settingsDefaultValue_Network_GooglePlus);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_GooglePlus, value);
            }
        }
        public static bool Settings_Network_Flickr
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_Flickr, settingsDefaultValue_Network_Flickr);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_Flickr, value);
            }
        }
        public static bool Settings_Network_Wikipedia
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Network_Wikipedia, settingsDefaultValue_Network_Wikipedia);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Network_Wikipedia, value);
            }
        }
  


        public static bool Settings_ViewListScrolling
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_ViewListScrolling, settingsDefaultValue_ViewListScrolling);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_ViewListScrolling, value);
            }
        }

        /// <summary>
        /// Stored as an int via Settings_SearchResultsState. The numbering must stay stable because
        /// saved values hold the number, not the name.
        /// </summary>
        public enum SearchResultsState
        {
            /// <summary>
            /// The numbers run 0 to 4 in size order, so comparing the stored ints compares sizes. A
            /// level added at the end keeps every saved number valid, while one inserted in the
            /// middle would shift them.
            /// </summary>
            SearchResultsState_Tiny = 0,
            SearchResultsState_Small = 1,
            SearchResultsState_Medium = 2,
            SearchResultsState_Large = 3,
            SearchResultsState_Massive = 4
        }

        /// <summary>
        /// Holds the chosen size level only. The result count is stored separately in
        /// Settings_SearchResultsTotal, so both need writing together.
        /// </summary>
        public static int Settings_SearchResultsState
        {
            // Returns 1 (Small) until written. The setter accepts any int, so a number outside 0
            // to 4 is stored and returned as is, and casting it to SearchResultsState then gives
            // an unnamed value.
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_SearchResultsState, settingsDefaultValue_SearchResultsState);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_SearchResultsState, value);
            }
        }



        // Set via tiny, small, medium etc above and mapped via @const value below
        public enum SearchResultsTotal
        {
            /// <summary>
            /// Each member's value is the result count for the size level of the same name: Medium
            /// gives 160 and Massive gives 520. These are not 0 to 4, so a SearchResultsState
            /// number has to be matched by name. For example, (SearchResultsTotal)2 is not a named
            /// member.
            /// </summary>
            SearchResultsTotal_Tiny = 20,
            SearchResultsTotal_Small = 80,
            SearchResultsTotal_Medium = 160,
            SearchResultsTotal_Large = 280,
            SearchResultsTotal_Massive = 520
        }

        /// <summary>
        /// Read directly by searches as the number of results to request. Nothing here ties it to
        /// SearchResultsState.
        /// </summary>
        public static int Settings_SearchResultsTotal
        {
            get
            {
                // Returns 80 on first run. A stored count such as 280 comes back unchanged, and
                // the value is not checked against the enum's members.
                return AppSettings.GetValueOrDefault(settingsKey_SearchResultsTotal, settingsDefaultValue_SearchResultsTotal);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_SearchResultsTotal, value);
            }
        }

        /// <summary>
        /// Stored as an int via Settings_FontSize; keep the numbers stable.
        /// </summary>
        public enum FontSize
        {
            FontSize_Micro = 0,
            FontSize_Small = 1,
            FontSize_Medium = 2
        }

        public static int Settings_FontSize
        {
            get
            {
                // Returns 1 (FontSize_Small) until written. Only the raw int is kept, so callers
                // cast it to FontSize and must handle any number outside 0 to 2 themselves.
                return AppSettings.GetValueOrDefault(settingsKey_FontSize, settingsDefaultValue_FontSize);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FontSize, value);
            }
        }

        public static bool Settings_OrderHotPosts
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_OrderHotPosts, settingsDefaultValue_OrderHotPosts);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_OrderHotPosts, value);
            }
        }

        public static bool Settings_Favorites_OrderHotPosts
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_Favorites_OrderHotPosts, settingsDefaultValue_Favorites_OrderHotPosts);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_Favorites_OrderHotPosts, value);
            }
        }

        /// <summary>
        /// The number of days back a post may be and still be listed; zero or negative falls back
        /// to 7 in the Flickr search.
        /// </summary>
        public static int Settings_TotalPreviousDays
        {
            get
            {
                // Returns 14 until written. The property stores whatever int it is given,
                // including zero or a negative number, and reads it back unchanged without
                // adjusting it.
                return AppSettings.GetValueOrDefault(settingsKey_TotalPreviousDays, settingsDefaultValue_TotalPreviousDays);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_TotalPreviousDays, value);
            }
        }

        /// <summary>
        /// Stored as an int via Settings_PostDateTimeOrdering; keep the numbers stable.
        /// </summary>
        public enum PostDateTimeOrdering
        {
            /// <summary>
            /// Descending is 0, so it is also what an unwritten setting reads. Swapping these
            /// numbers would flip the order for every user who saved a choice.
            /// </summary>
            PostDateTimeOrdering_Descending = 0,
            PostDateTimeOrdering_Ascending = 1
        }

        public static int Settings_PostDateTimeOrdering
        {
            get
            {
                // Returns 0 until written. A stored 1 casts to PostDateTimeOrdering_Ascending, and
                // any other int casts to no named member.
                return AppSettings.GetValueOrDefault(settingsKey_PostDateTimeOrdering, settingsDefaultValue_PostDateTimeOrdering);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_PostDateTimeOrdering, value);
            }
        }

        public static bool Settings_RemoveTwitterDuplicates
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_RemoveTwitterDuplicates, settingsDefaultValue_RemoveTwitterDuplicates);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_RemoveTwitterDuplicates, value);
            }
        }

        /// <summary>
        /// When true, and a large URL exists, Flickr items show the large image rather than the
        /// medium one.
        /// </summary>
        public static bool Settings_FlickrHDImages
        {
            get
            {
                // Returns true until written, so large Flickr images are preferred from the first
                // run.
                return AppSettings.GetValueOrDefault(settingsKey_FlickrHDImages, settingsDefaultValue_FlickrHDImages);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_FlickrHDImages, value);
            }
        }

        public static bool Settings_TextDisplayedOnImagePostTypes
        {
            get
            {
                return AppSettings.GetValueOrDefault(settingsKey_TextDisplayedOnImagePostTypes, settingsDefaultValue_TextDisplayedOnImagePostTypes);
            }
            set
            {
                AppSettings.AddOrUpdateValue(settingsKey_TextDisplayedOnImagePostTypes, value);
            }
        }


        #endregion

    }
}
