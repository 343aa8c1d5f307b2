/*
 * Shows the user's favourite social posts in a ListView and lets them filter the list by post type
 * (status, link, image, video, audio), toggle hot ordering, clear the favourites, and open or
 * share each post. The page owns an ObservableCollection that the ListView binds to. On appearing
 * it hands this collection by ref to App._socialNetworkManager and asks the manager to populate it
 * using the per-type visibility flags. Each toolbar toggle updates a flag and its Settings value,
 * repopulates through the manager, re-checks opened links, then scrolls and sets the Title. Item
 * buttons map a ResultsPageItem back to its SocialNetworkItem before removing, sharing or opening
 * it, and favourites are saved whenever the page disappears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Share;
using Plugin.Share.Abstractions;

namespace PeekALot
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FavoritePage : ContentPage
	{
		/// <summary>
		/// Empty list used only to seed the observable collection in the constructor;
		/// ObservableCollection copies the items it is given, so later changes to this list would
		/// not reach the ListView.
		/// </summary>
		List<ResultsPageItem> _favouritePageItems;
        /// <summary>
        /// The collection the ListView binds to; it is passed by ref to the manager in OnAppearing,
        /// and FindFirstItemFavorite returns indexes into it.
        /// </summary>
        ObservableCollection<ResultsPageItem> _observableFavoritePageItems;

        /// <summary>
        /// Exposes the XAML list control listView_Favorite under a shorter name used throughout the
        /// page.
        /// </summary>
        public ListView ListView { get { return listView_Favorite; } }

        /// <summary>
        /// One visibility flag per SocialItemTypes value, indexed by casting the enum to int, with
        /// SocialItemType_Total as the length; true means the type is shown. The whole array is
        /// passed to PopulateFavouriteItemList on every repopulation.
        /// </summary>
        private bool[] _toolBarItemStatusArray = new bool[(int)SocialItemTypes.SocialItemType_Total];

        // CONSTRUCTOR
        public FavoritePage ()
		{
			// Must run first: the toolbar items and the list control used below are created from
			// the XAML here.
			InitializeComponent();

            // Defaults every flag to shown, so any type that has no saved setting below stays
            // visible.
            for (uint loop = 0; loop < (int)SocialItemTypes.SocialItemType_Total; loop++)
                _toolBarItemStatusArray[loop] = true;

            // Restores the five saved flags, so the filter chosen on an earlier visit survives a
            // restart.
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] = Settings.Settings_FavoritePage_ToolBar_Status;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] = Settings.Settings_FavoritePage_ToolBar_Link;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] = Settings.Settings_FavoritePage_ToolBar_Image;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] = Settings.Settings_FavoritePage_ToolBar_Video;
            _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] = Settings.Settings_FavoritePage_ToolBar_Audio;

            // Each button's text names the action the next tap performs: a type that is currently
            // shown offers "hide", and a hidden one offers "show".
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] == true)
                ToolBarItem_Status.Text = "Status : hide";
            else
                ToolBarItem_Status.Text = "Status : show";

            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] == true)
                ToolBarItem_Link.Text = "Links : hide";
            else
                ToolBarItem_Link.Text = "Links : show";

            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] == true)
                ToolBarItem_Image.Text = "Images : hide";
            else
                ToolBarItem_Image.Text = "Images : show";

            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] == true)
                ToolBarItem_Video.Text = "Videos : hide";
            else
                ToolBarItem_Video.Text = "Videos : show";

            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] == true)
                ToolBarItem_Audio.Text = "Audio : hide";
            else
                ToolBarItem_Audio.Text = "Audio : show";

            // Same convention for hot ordering: when it is off, the button offers "enable".
            if (Settings.Settings_Favorites_OrderHotPosts == false)
                ToolBarItem_Hot.Text = "Hot ordering : enable";
            else
                ToolBarItem_Hot.Text = "Hot ordering : disable";

            // The collection starts empty and gets its content only after OnAppearing hands it to
            // the manager.
            _favouritePageItems = new List<ResultsPageItem>();
			_observableFavoritePageItems = new ObservableCollection<ResultsPageItem>(_favouritePageItems);

			// Set up event handler  
			ListView.ItemSelected += OnItemSelected;
		}

        // PAGE-DISPLAYED HANDLER
        protected override void OnAppearing()
        {
            // When the app is resuming, the reload is skipped once and the flag is reset; any
            // other appearance registers this page in App._favoritesPage and reloads the list.
            if (App._appResumming == false)
            {
                App._favoritesPage = this;

                if (App._socialNetworkManager != null)
                {
                    // The collection is handed over before PopulateFavouriteItemList is called,
                    // which here receives true as its second argument; every toolbar handler
                    // passes false. CheckForOpenedLinks then runs after the population.
                    App._socialNetworkManager.SetFavoritePageItems(ref _observableFavoritePageItems);
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, true);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                // Start listening to the collection because all we have affected
                // is the collection and we want to see the changes
                this.ListView.ItemsSource = _observableFavoritePageItems;
                // Jumps to the top without animation; the count guard avoids indexing into an
                // empty collection.
                if (_observableFavoritePageItems.Count > 0)
                    this.ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
            }
            else
            {
                // Clearing the flag makes the next appearance do a full reload again.
                App._appResumming = false;
            }
            
            // The base call is made in both branches, after the page's own work.
            base.OnAppearing();
        }
        
        // PAGE-LEAVING HANDLER
        protected override void OnDisappearing()
        {
            // Favourites are written to storage each time the page goes away, provided the manager
            // exists.
            if (App._socialNetworkManager != null)
                App._socialNetworkManager.SaveFavoriteSocialItemsToStorage();

            base.OnDisappearing();
        }

        // TOOLBAR HANDLERS
        private void OnToolBarItem_Status(object sender, EventArgs args)
        {
            // Toggles status posts. The new value goes to both the flag array and Settings (read
            // back by the constructor), and then the list is repopulated and opened links are
            // re-checked before scrolling. Hiding and showing are mirror branches.
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] == true)
            {
                ToolBarItem_Status.Text = "Status : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] = false;
                Settings.Settings_FavoritePage_ToolBar_Status = false;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                // After hiding, the view goes back to the top. Unlike the other type handlers,
                // this scroll is animated when Settings_ViewListScrolling is set. The Title
                // changes only if items remain.
                if (_observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    this.Title = "Status posts - hiden";
                }
            }
            else
            {
                ToolBarItem_Status.Text = "Status : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Status] = true;
                Settings.Settings_FavoritePage_ToolBar_Status = true;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                // After showing, the view jumps to the first status post. A result of -1 (none in
                // the list) skips both the scroll and the Title change.
                int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Status);
                if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    this.Title = "Status posts - shown";
                }
            }
        }

        /// <summary>
        /// Same toggle pattern as status posts, applied to link posts. The scroll to the top after
        /// hiding is never animated here.
        /// </summary>
        private void OnToolBarItem_Link(object sender, EventArgs args)
        {
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] == true)
            {
                ToolBarItem_Link.Text = "Links : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] = false;
                Settings.Settings_FavoritePage_ToolBar_Link = false;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                if (_observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
                    this.Title = "Link posts - hiden";
                }
            }
            else
            {
                ToolBarItem_Link.Text = "Links : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Link] = true;
                Settings.Settings_FavoritePage_ToolBar_Link = true;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                // Jumps to the first link post if one is present; a result of -1 leaves the view
                // and the Title unchanged.
                int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Link);
                if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    this.Title = "Link posts - shown";
                }
            }
        }

        /// <summary>
        /// Same toggle pattern for image posts; hiding scrolls to the top without animation, and
        /// showing jumps to the first image post.
        /// </summary>
        private void OnToolBarItem_Image(object sender, EventArgs args)
        {
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] == true)
            {
                ToolBarItem_Image.Text = "Images : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] = false;
                Settings.Settings_FavoritePage_ToolBar_Image = false;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                if (_observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
                    this.Title = "Image posts - hiden";
                }
            }
            else
            {
                ToolBarItem_Image.Text = "Images : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Image] = true;
                Settings.Settings_FavoritePage_ToolBar_Image = true;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Image);
                if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    this.Title = "Image posts - shown";
                }
            }
        }

        /// <summary>
        /// Same toggle pattern for video posts; hiding scrolls to the top without animation, and
        /// showing jumps to the first video post.
        /// </summary>
        private void OnToolBarItem_Video(object sender, EventArgs args)
        {
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] == true)
            {
                ToolBarItem_Video.Text = "Videos : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] = false;
                Settings.Settings_FavoritePage_ToolBar_Video = false;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                if (_observableFavoritePageItems.Count > 0)
                {
                    this.ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
                    this.Title = "Videos posts - hiden";
                }
            }
            else
            {
                ToolBarItem_Video.Text = "Videos : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Video] = true;
                Settings.Settings_FavoritePage_ToolBar_Video = true;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Video);
                if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    this.Title = "Video posts - shown";
                }
            }
        }

        /// <summary>
        /// Same toggle pattern for audio posts; hiding scrolls to the top without animation, and
        /// showing jumps to the first audio post.
        /// </summary>
        private void OnToolBarItem_Audio(object sender, EventArgs args)
        {
            if (_toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] == true)
            {
                ToolBarItem_Audio.Text = "Audio : show";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] = false;
                Settings.Settings_FavoritePage_ToolBar_Audio = false;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                if (_observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
                    this.Title = "Audio posts - hiden";
                }
            }
            else
            {
                ToolBarItem_Audio.Text = "Audio : hide";
                _toolBarItemStatusArray[(int)SocialItemTypes.SocialItemType_Audio] = true;
                Settings.Settings_FavoritePage_ToolBar_Audio = true;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Audio);
                if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                    this.Title = "Audio posts - Shown";
                }
            }
        }

        /// <summary>
        /// Shows every type: all flags become true (including any beyond the five named ones), the
        /// five settings and button texts are reset, and then the list is repopulated and scrolled
        /// to the top.
        /// </summary>
        private void OnToolBarItem_All(object sender, EventArgs args)
        {
            for (int loop = 0; loop < (int)SocialItemTypes.SocialItemType_Total; loop++)
                _toolBarItemStatusArray[loop] = true;

            Settings.Settings_FavoritePage_ToolBar_Status = true;
            Settings.Settings_FavoritePage_ToolBar_Link = true;
            Settings.Settings_FavoritePage_ToolBar_Image = true;
            Settings.Settings_FavoritePage_ToolBar_Video = true;
            Settings.Settings_FavoritePage_ToolBar_Audio = true;

            ToolBarItem_Status.Text = "Status : hide";
            ToolBarItem_Link.Text = "Links : hide";
            ToolBarItem_Image.Text = "Images : hide";
            ToolBarItem_Video.Text = "Videos : hide";
            ToolBarItem_Audio.Text = "Audio : hide";

            if (App._socialNetworkManager != null)
            {
                App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                App._socialNetworkManager.CheckForOpenedLinks(true);
            }

            if (_observableFavoritePageItems.Count > 0)
            {
                ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                this.Title = "All posts - shown";
            }
        }

        /// <summary>
        /// Toggles hot ordering. Only the Settings value changes; the flag array passed to
        /// PopulateFavouriteItemList is the same, so the new ordering reaches the manager only
        /// through Settings.
        /// </summary>
        private void OnToolBarItem_Hot(object sender, EventArgs args)
        {
            if (Settings.Settings_Favorites_OrderHotPosts == false)
            {
                ToolBarItem_Hot.Text = "Hot ordering : disable";
                Settings.Settings_Favorites_OrderHotPosts = true;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }

                // Either way, the list is rebuilt and shown from its first item without animation.
                if (_observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
                    this.Title = "Hot enabled";
                }
            }
            else
            {
                ToolBarItem_Hot.Text = "Hot ordering : enable";
                Settings.Settings_Favorites_OrderHotPosts = false;

                if (App._socialNetworkManager != null)
                {
                    App._socialNetworkManager.PopulateFavouriteItemList(_toolBarItemStatusArray, false);
                    App._socialNetworkManager.CheckForOpenedLinks(true);
                }
                
                if (_observableFavoritePageItems.Count > 0)
                {
                    ListView.ScrollTo(_observableFavoritePageItems[0], ScrollToPosition.Start, false);
                    this.Title = "Hot disabled";
                }
            }
        }

        /// <summary>
        /// Clears the favourites through the manager. No repopulation or scroll happens here, and
        /// the Title is set only if the manager exists.
        /// </summary>
        private void OnToolBarItem_Clear(object sender, EventArgs args)
        {
            if (App._socialNetworkManager != null)
            {
                App._socialNetworkManager.ClearFavoriteList();
                this.Title = "Favorites cleared";
            }
        }

        // VIEW BUTTON HANDLERS
        private void OnViewButton_Status(object sender, EventArgs args)
        {
            // The view buttons only scroll and never change the filters. If the type is hidden or
            // has no posts, the search returns -1 and nothing happens.
            int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Status);
            if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
            {
                ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                this.Title = "Posts - status";
            }
        }

        private void OnViewButton_Link(object sender, EventArgs args)
        {
            // Same as the status view button, for the first link post.
            int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Link);
            if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
            {
                ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                this.Title = "Posts - links";
            }
        }

        private void OnViewButton_Image(object sender, EventArgs args)
        {
            // Same as the status view button, for the first image post.
            int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Image);
            if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
            {
                ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                this.Title = "Posts - images";
            }
        }

        private void OnViewButton_Video(object sender, EventArgs args)
        {
            // Same as the status view button, for the first video post.
            int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Video);
            if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
            {
                ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                this.Title = "Posts - videos";
            }
        }

        private void OnViewButton_Audio(object sender, EventArgs args)
        {
            // Same as the status view button, for the first audio post.
            int itemToScroll = FindFirstItemFavorite(SocialItemTypes.SocialItemType_Audio);
            if (itemToScroll != -1 && _observableFavoritePageItems.Count > 0)
            {
                ListView.ScrollTo(_observableFavoritePageItems[itemToScroll], ScrollToPosition.Start, Settings.Settings_ViewListScrolling);
                this.Title = "Posts - audio";
            }
        }

        // ITEM HANDLERS
        private void OnItemButton_Favourite(object sender, EventArgs args)
        {
            // The row's ResultsPageItem arrives as the button's CommandParameter; the casts throw
            // if the sender or the parameter is of another type.
            Button button = (Button)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)button.CommandParameter;

            // Remove SocialItem from Favorite page
            if (App._socialNetworkManager != null)
            {
                // Maps the displayed row back to its underlying favourite; a null result means no
                // match, and then nothing is removed.
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    App._socialNetworkManager.RemoveSocialItemFromFavourites(socialItem, true);

                    // The Title shows the remaining count with singular or plural wording, e.g. 1
                    // gives "1 post", while 0 or 3 gives "0 posts" or "3 posts".
                    this.Title = App._socialNetworkManager.GetTotalFavoriteItems().ToString() + (App._socialNetworkManager.GetTotalFavoriteItems() == 1 ? " post" : " posts");
                }
            }
        }

        private async void OnItemButton_Share(object sender, EventArgs args)
        {
            // Without a network, an alert is shown and the handler returns before reading the
            // button.
            if (App._socialNetworkManager._networkAvailable == false)
            {
				await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }

            Button button = (Button)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)button.CommandParameter;

            // Share SocialItem link
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    // Sharing happens only when the post URL has non-whitespace text.
                    if (!String.IsNullOrWhiteSpace(socialItem.SocialNetwork_URL))
                        await CrossShare.Current.ShareLink(socialItem.SocialNetwork_URL, "Social Viewer Android app - share:", "Share social post:");
                }
            }
        }

        private async void OnItemButton_Open(object sender, EventArgs args)
        {
            if (App._socialNetworkManager._networkAvailable == false)
            {
				await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }

            Button button = (Button)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)button.CommandParameter;

            // Open SocialItem in favorite page
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    if (!String.IsNullOrWhiteSpace(socialItem.SocialNetwork_URL))
                    {
                        // Awaited, so the post is marked opened only after the OpenBrowser task
                        // completes.
                        await CrossShare.Current.OpenBrowser(socialItem.SocialNetwork_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor { R = 66, G = 20, B = 95 }
                        });

                        // Records the opened state on the favourite. The open icon is swapped both
                        // on the bound item and directly on the button. The manager is then told
                        // to update the result item, and the URL is stored so the opened state can
                        // be restored later.
                        socialItem.SocialNetwork_URL_Opened = true;

                        resultsItem.OpenButtonFileImageSource = "item_open1";
                        button.Image = "item_open1";

                        App._socialNetworkManager.UpdateResultItem_NetworkURLOpened(socialItem);

                        // Save URL for persistency storage
                        App._socialNetworkManager.AddSocialNetworkURLOpened(socialItem.SocialNetwork_URL);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the open button but uses the post's Link_URL, the link flags and the
        /// "item_link1" icon, and records the URL through AddLinkURLOpened.
        /// </summary>
        private async void OnItemButton_Link(object sender, EventArgs args)
        {
            if (App._socialNetworkManager._networkAvailable == false)
            {
				await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }

            Button button = (Button)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)button.CommandParameter;

            // Open SocialItem in favorite page
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    if (!String.IsNullOrWhiteSpace(socialItem.Link_URL))
                    {
                        await CrossShare.Current.OpenBrowser(socialItem.Link_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor { R = 66, G = 20, B = 95 }
                        });

                        // As in the open button, the opened state is set on the favourite rather
                        // than on resultsItem, and the icon is set both on the bound item and on
                        // the button.
                        socialItem.Link_URL_Opened = true;

                        resultsItem.LinkButtonFileImageSource = "item_link1";
                        button.Image = "item_link1";

                        App._socialNetworkManager.UpdateResultItem_LinkURLOpened(socialItem);

                        // Save URL for persistency storage
                        App._socialNetworkManager.AddLinkURLOpened(socialItem.Link_URL);
                    }
                }
            }
        }

        /// <summary>
        /// A tap on the profile image opens the post itself.
        /// </summary>
        private async void OnProfileImage_Tapped(object sender, EventArgs args)
        {
            if (App._socialNetworkManager._networkAvailable == false)
            {
				await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }

            // The row item comes from the Image's BindingContext rather than from a command
            // parameter.
            Image image = (Image)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)image.BindingContext;

            // OpenSocialItemPost is async void and is not awaited, so this handler returns before
            // the browser opens.
            OpenSocialItemPost(resultsItem);
        }

        /// <summary>
        /// A tap on the media image prefers the attached link and otherwise falls back to the post,
        /// but only for image and video posts.
        /// </summary>
        private async void OnMediaImage_Tapped(object sender, EventArgs args)
        {
            if (App._socialNetworkManager._networkAvailable == false)
            {
				await DisplayAlert("Social Viewer", "No Internet connection available.", "OK");
                return;
            }

            Image image = (Image)sender;
            ResultsPageItem resultsItem = (ResultsPageItem)image.BindingContext;

            // Open SocialItem in favorite page
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    // Example: a video with an empty Link_URL opens its post, while a status post
                    // with an empty Link_URL does nothing.
                    if (!String.IsNullOrWhiteSpace(socialItem.Link_URL))
                    {
                        OpenSocialItemLink(resultsItem);
                    }
                    else if (resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Image ||
                             resultsItem.SocialItemType == SocialItemTypes.SocialItemType_Video)
                    {
                        OpenSocialItemPost(resultsItem);
                    }
                }
            }
        }

        // SOCIAL-HANLDING IMPLEMENTATION
        private async void OpenSocialItemPost(ResultsPageItem resultsItem)
        {
            // Opens the post URL with a different toolbar colour from the item buttons. It then
            // sets the opened flag on both the favourite and the bound item and changes the icon
            // only through the bound item before notifying the manager and storing the URL.
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    if (!String.IsNullOrWhiteSpace(socialItem.SocialNetwork_URL))
                    {
                        await CrossShare.Current.OpenBrowser(socialItem.SocialNetwork_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor { R = 118, G = 53, B = 235 }
                        });

                        socialItem.SocialNetwork_URL_Opened = true;
                        resultsItem.SocialNetwork_URL_Opened = true;
                        resultsItem.OpenButtonFileImageSource = "item_open1";

                        App._socialNetworkManager.UpdateResultItem_NetworkURLOpened(socialItem);

                        // Save URL for persistency storage
                        App._socialNetworkManager.AddSocialNetworkURLOpened(socialItem.SocialNetwork_URL);
                    }
                }
            }
        }

        private async void OpenSocialItemLink(ResultsPageItem resultsItem)
        {
            // Link counterpart of OpenSocialItemPost, using Link_URL, the link flags, the
            // "item_link1" icon and AddLinkURLOpened.
            if (App._socialNetworkManager != null)
            {
                SocialNetworkItem socialItem = App._socialNetworkManager.GetSocialNetworkFavoriteItem(resultsItem);
                if (socialItem != null)
                {
                    if (!String.IsNullOrWhiteSpace(socialItem.Link_URL))
                    {
                        await CrossShare.Current.OpenBrowser(socialItem.Link_URL, new BrowserOptions
                        {
                            ChromeShowTitle = true,
                            ChromeToolbarColor = new ShareColor { R = 118, G = 53, B = 235 }
                        });

                        socialItem.Link_URL_Opened = true;
                        resultsItem.Link_URL_Opened = true;
                        resultsItem.LinkButtonFileImageSource = "item_link1";

                        App._socialNetworkManager.UpdateResultItem_LinkURLOpened(socialItem);

                        // Save URL for persistency storage
                        App._socialNetworkManager.AddLinkURLOpened(socialItem.Link_URL);
                    }
                }
            }
        }

        // LIST VIEW HANDLERS
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
            // Clears the selection at once, so a row never stays highlighted and tapping the same
            // row again raises ItemSelected. Setting null raises the event again with a null item,
            // which the type test skips, so there is no loop.
            if (e.SelectedItem is ResultsPageItem)
                ListView.SelectedItem = null;
		}

        // ACCESSORS
        public int FindFirstItemFavorite(SocialItemTypes socialItemType)
        {
            // Linear search returning the index of the first item of the given type in the current
            // collection, or -1 when there is none or the collection is empty. Example: for [Link,
            // Image, Image] and Image, the result is 1.
            int foundItem = -1;

            for (int loop = 0; loop < _observableFavoritePageItems.Count; loop++)
            {
                if (_observableFavoritePageItems[loop].SocialItemType == socialItemType)
                {
                    foundItem = loop;
                    // Stops at the first match, so later items of the same type are never
                    // considered.
                    break;
                }
            }

            return foundItem;
        }
    }
}
