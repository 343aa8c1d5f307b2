/*
 * Sets up the app's root master-detail page, an implicit navigation-bar style and static fields
 * that other classes read and write through App. A connectivity handler keeps the social network
 * manager's network flag current. When the network comes back it restarts the networks and
 * refreshes the results page's trending list. The lifecycle overrides start the social networks,
 * cancel any running search before sleep, and record sleep and resume in flags.
 */
using System;
using System.Globalization;

using Xamarin.Forms;

using Plugin.Connectivity;

namespace PeekALot
{
    public class App : Application
    {
        /// <summary>
        /// Shared manager instance; the connectivity handler below does nothing while this is still
        /// null.
        /// </summary>
        public static SocialNetworkManager _socialNetworkManager = null;

        /// <summary>
        /// Filled in the constructor from MainPage, so it is null only before App is constructed.
        /// </summary>
        public static MasterDetailPage _mainPage = null;
        public static ResultsPage _resultsPage = null;
        public static FavoritePage _favoritesPage = null;

        // setup variables
        public static bool _appSleeping = false;
        /// <summary>
        /// Set true on every resume and never cleared in this class.
        /// </summary>
        public static bool _appResumming = false;
        /// <summary>
        /// Two-letter ISO code of the culture current when App is constructed, for example "en"; it
        /// is not updated if the culture changes later.
        /// </summary>
        public static string _language = "";
        public static bool _GPSAvailable = false;
        public static bool _GPSGranted = false;    // with this the user has given permissions for us to use GPS
        public static bool _GPSSet = false;
        public static double _latitude = 0;
        public static double _longitude = 0;
             

        public App()
        {            
            // The root page of your application
            MainPage = new MainPage();

            // The cast throws InvalidCastException unless MainPage derives from MasterDetailPage.
            _mainPage = (MasterDetailPage)MainPage;            

            // create setup variables
            _language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

            // Replaces the whole resource dictionary, so resources added before this point are
            // lost.
            Current.Resources = new ResourceDictionary();

            // NavigationPage
            var style = new Style(typeof(NavigationPage));
            var setter1 = new Setter {Property = NavigationPage.BarTextColorProperty, Value = Color.White};
            var setter2 = new Setter {Property = NavigationPage.BarBackgroundColorProperty, Value = Color.FromHex("#42145F")};
            style.Setters.Add(setter1);
            style.Setters.Add(setter2);
            // Added without a key, so the style is implicit and applies to every NavigationPage.
            Current.Resources.Add(style);            

            // Subscribe to Connectivity plugin
            CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
            {
                // Connectivity events can arrive before the manager exists, hence the null check.
                if (_socialNetworkManager != null)
                {
                    _socialNetworkManager._networkAvailable = args.IsConnected;
                    if (_socialNetworkManager._networkAvailable == false)
                    {
                        if (_resultsPage != null)
                        {
                            _resultsPage.Title = "No Internet connection.";
                        }
                    }
                    else
                    {
                        if (_resultsPage != null)
                        {
                            // The order matters: networks restart first, then trending words are
                            // refreshed through the ref field, and only then is that list bound to
                            // the trending list view.
                            _socialNetworkManager.StartNetworks();
                            _socialNetworkManager._socialNetwork_Twitter.CheckForTrendingWords(ref _socialNetworkManager._trendingWords);
                            _resultsPage.ListView_trending.ItemsSource = _socialNetworkManager._trendingWords;                            
                            _resultsPage.Title = "Ready";
                        }
                    }
                }
            };
        }


        protected override void OnStart()
        {
            // Handle when your app starts
            _socialNetworkManager.StartSocialNetworks();
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
            if (_socialNetworkManager._searchActive == true)
            {
                // Stops an active search so it does not keep running while the app sleeps.
                _resultsPage.CancelSearch();
            }

            _appSleeping = true;

            // force garbage collection to make the most of what we have
            GC.Collect();
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
            _appSleeping = false;
            _appResumming = true;
        }

    }

}
