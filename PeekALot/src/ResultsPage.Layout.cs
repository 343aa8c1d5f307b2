/*
 * Builds the whole results page in code as one vertical stack. From top to bottom it holds a
 * hidden search bar, a hidden progress bar and cancel button, the previous-searches list, the
 * trending-keywords list, a hidden results list, a buy button and a framed row of five view
 * buttons. Three icon toolbar items and six text toolbar items follow. The search bar, every
 * button and every toolbar item get a handler from elsewhere in the partial class, and the
 * controls later code must reach are stored in fields. InitializeComponent must run before
 * anything reads those fields, since they stay null until it assigns them.
 */
using Autofac;
using Plugin.Connectivity;

using Xamarin.Forms;
using System;

namespace PeekALot
{
    public partial class ResultsPage : ContentPage
    {
        /// <summary>
        /// The search bar and the three lists are kept in fields; the view buttons and buy button
        /// are not, so they can only be reached through the layout tree.
        /// </summary>
        private SearchBar SearchFor;
        private ProgressBar progressBar;
        private Button cancelSearchButton;
        private StackLayout SearchBar_stack;
        private ListView listView_searchBar;
        private StackLayout TrendingWords_stack;
        private ListView listView_trendingWords;
        private ListView listView;
        /// <summary>
        /// The toolbar items are kept in fields, so code outside this method can reach each item
        /// after construction.
        /// </summary>
        private ToolbarItem ToolBarItem_Search;
        private ToolbarItem ToolBarItem_Hot;
        private ToolbarItem ToolBarItem_Favourite;
        private ToolbarItem ToolBarItem_Status;
        private ToolbarItem ToolBarItem_Link;
        private ToolbarItem ToolBarItem_Image;
        private ToolbarItem ToolBarItem_Video;
        private ToolbarItem ToolBarItem_Audio;
        private ToolbarItem ToolBarItem_All;

        private void InitializeComponent ()
        {
            // pageBackground also colours the progress bar and cancel button so they blend into
            // the page; barBackground colours the buy button, the button frame and each view
            // button, forming one band.
            var pageBackground = Color.FromHex ("#171717");
            var barBackground = Color.FromHex ("#42145F");

            // Title starts as "Loading"; nothing in this method changes it.
            Title = "Loading";
            BackgroundColor = pageBackground;

            // Children of mainStack appear in the order they are added, so the sequence of
            // Children.Add calls below is the on-screen order from top to bottom.
            var mainStack = new StackLayout {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // The search bar starts disabled and hidden at a fixed height of 45; it takes no space
            // until some other code makes it visible.
            SearchFor = new SearchBar {
                Placeholder = "Search social networks...",
                HeightRequest = 45,
                IsEnabled = false,
                IsVisible = false,
                BackgroundColor = Color.FromHex ("#232323"),
                PlaceholderColor = Color.FromHex ("#DFDFDF"),
                TextColor = Color.White
            };
            // TextChanged fires on every edit while SearchButtonPressed fires only on submit, so
            // the two handlers see different moments of the same input.
            SearchFor.TextChanged += OnSearchBarTextChanged;
            SearchFor.SearchButtonPressed += OnSearchBarButtonPressed;
            mainStack.Children.Add (SearchFor);

            // The bar starts at 0 and hidden; FillAndExpand makes it span the full width once
            // shown.
            progressBar = new ProgressBar {
                Progress = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                IsEnabled = false,
                IsVisible = false,
                BackgroundColor = pageBackground
            };
            mainStack.Children.Add (progressBar);

            // This horizontal stack exists only to centre the single cancel button; its Spacing
            // has no effect while it holds one child.
            var cancelStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness (0, 0, 0, 0),
                Margin = new Thickness (0, 0, 0, 0),
                Spacing = 5
            };
            // A 48 by 48 icon-only button, disabled and hidden at start, with the page colour
            // behind it so only the image shows.
            cancelSearchButton = new Button {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness (0, 0, 0, 0),
                IsEnabled = false,
                IsVisible = false,
                Image = "cancel.png",
                WidthRequest = 48,
                HeightRequest = 48,
                BackgroundColor = pageBackground
            };
            cancelSearchButton.Clicked += OnCancelSearchButton;
            cancelStack.Children.Add (cancelSearchButton);
            mainStack.Children.Add (cancelStack);

            // The previous-searches block is visible from the start; its 7-unit side padding
            // insets the heading and list from the screen edges.
            SearchBar_stack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness (7, 0, 7, 0),
                Margin = new Thickness (0, 0, 0, 0)
            };
            SearchBar_stack.Children.Add (new Label {
                Text = "Previous searches",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize (NamedSize.Large, typeof (Label)),
                HorizontalOptions = LayoutOptions.Center
            });
            // RecycleElement reuses cells while scrolling, so a cell's content has to come from
            // its binding context rather than be kept per row.
            listView_searchBar = new ListView (ListViewCachingStrategy.RecycleElement) {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                ItemTemplate = CreateSearchBarWordTemplate ()
            };
            SearchBar_stack.Children.Add (listView_searchBar);
            mainStack.Children.Add (SearchBar_stack);

            // This block copies the previous-searches layout. It, the previous-searches stack and
            // resultsStack all use FillAndExpand, so StackLayout shares leftover height among
            // whichever of them are visible.
            TrendingWords_stack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness (7, 0, 7, 0),
                Margin = new Thickness (0, 0, 0, 0)
            };
            TrendingWords_stack.Children.Add (new Label {
                Text = "Trending keywords",
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize (NamedSize.Large, typeof (Label)),
                HorizontalOptions = LayoutOptions.Center
            });
            // As with the other lists, HasUnevenRows lets each cell size itself instead of using
            // one fixed row height.
            listView_trendingWords = new ListView (ListViewCachingStrategy.RecycleElement) {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                ItemTemplate = CreateTrendingWordTemplate ()
            };
            TrendingWords_stack.Children.Add (listView_trendingWords);
            mainStack.Children.Add (TrendingWords_stack);

            var resultsStack = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness (7, 0, 7, 0),
                Margin = new Thickness (0, 0, 0, 0)
            };
            // The results list starts disabled and hidden, so at first only the previous-searches
            // and trending blocks share the expanding space.
            listView = new ListView (ListViewCachingStrategy.RecycleElement) {
                VerticalOptions = LayoutOptions.FillAndExpand,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                IsEnabled = false,
                IsVisible = false,
                ItemTemplate = CreateResultItemTemplate ()
            };
            resultsStack.Children.Add (listView);
            mainStack.Children.Add (resultsStack);

            // Unlike the other wrapper stacks this one has 5 units of left padding, which nudges
            // the centred buy button slightly right.
            var buyStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness (5, 0, 0, 0),
                Margin = new Thickness (0, 0, 0, 0),
                Spacing = 5
            };
            // The buy button is the only button here with text instead of an image, sized with the
            // platform's Large named font.
            var buyButton = new Button {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Buy full version",
                Margin = new Thickness (0, 0, 0, 0),
                FontSize = Device.GetNamedSize (NamedSize.Large, typeof (Button)),
                BackgroundColor = barBackground,
                TextColor = Color.White
            };
            // The buy button is not kept in a field, so its handler is its only hook.
            buyButton.Clicked += OnViewButton_BuyFullVersion;
            buyStack.Children.Add (buyButton);
            mainStack.Children.Add (buyStack);

            var frameStack = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness (0, 0, 0, 0),
                Margin = new Thickness (0, 0, 0, 0),
                Spacing = 0
            };
            // Zero padding and no shadow keep the frame tight around the buttons, so its
            // barBackground reads as a flat band.
            var buttonFrame = new Frame {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness (0, 0, 0, 0),
                Margin = new Thickness (0, 0, 0, 0),
                BackgroundColor = barBackground,
                HasShadow = false
            };
            // Spacing of 10 separates the five 48-wide view buttons.
            var viewButtons = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness (0, 0, 0, 0),
                Margin = new Thickness (0, 0, 0, 0),
                Spacing = 10
            };

            // Each view button gets its own Clicked handler; buttons sit left to right in the
            // order they are added here: status, link, image, video, audio.
            var statusButton = CreateViewButton ("button_status.png", barBackground);
            statusButton.Clicked += OnViewButton_Status;
            viewButtons.Children.Add (statusButton);

            var linkButton = CreateViewButton ("button_link.png", barBackground);
            linkButton.Clicked += OnViewButton_Link;
            viewButtons.Children.Add (linkButton);

            var imageButton = CreateViewButton ("button_image.png", barBackground);
            imageButton.Clicked += OnViewButton_Image;
            viewButtons.Children.Add (imageButton);

            var videoButton = CreateViewButton ("button_video.png", barBackground);
            videoButton.Clicked += OnViewButton_Video;
            viewButtons.Children.Add (videoButton);

            var audioButton = CreateViewButton ("button_audio.png", barBackground);
            audioButton.Clicked += OnViewButton_Audio;
            viewButtons.Children.Add (audioButton);

            buttonFrame.Content = viewButtons;
            frameStack.Children.Add (buttonFrame);
            mainStack.Children.Add (frameStack);

            // Content is set only after the whole tree is built, so the page gets the finished
            // layout in one assignment.
            Content = mainStack;

            // Primary items appear on the toolbar itself as icons. Their names have no file
            // extension, so the platform's image lookup decides which file is used.
            ToolBarItem_Search = new ToolbarItem { Icon = "toolbar_search", Order = ToolbarItemOrder.Primary };
            ToolBarItem_Search.Clicked += OnToolBarItem_Search;
            ToolbarItems.Add (ToolBarItem_Search);

            ToolBarItem_Hot = new ToolbarItem { Icon = "toolbar_hot", Order = ToolbarItemOrder.Primary };
            ToolBarItem_Hot.Clicked += OnToolBarItem_Hot;
            ToolbarItems.Add (ToolBarItem_Hot);

            ToolBarItem_Favourite = new ToolbarItem { Icon = "toolbar_favourite", Order = ToolbarItemOrder.Primary };
            ToolBarItem_Favourite.Clicked += OnToolBarItem_Favourite;
            ToolbarItems.Add (ToolBarItem_Favourite);

            // Secondary items go to the overflow menu as text. Each label starts as "... : hide",
            // which names the hide action for that content type.
            ToolBarItem_Status = new ToolbarItem { Text = "Status : hide", Order = ToolbarItemOrder.Secondary };
            ToolBarItem_Status.Clicked += OnToolBarItem_Status;
            ToolbarItems.Add (ToolBarItem_Status);

            ToolBarItem_Link = new ToolbarItem { Text = "Links : hide", Order = ToolbarItemOrder.Secondary };
            ToolBarItem_Link.Clicked += OnToolBarItem_Link;
            ToolbarItems.Add (ToolBarItem_Link);

            ToolBarItem_Image = new ToolbarItem { Text = "Images : hide", Order = ToolbarItemOrder.Secondary };
            ToolBarItem_Image.Clicked += OnToolBarItem_Image;
            ToolbarItems.Add (ToolBarItem_Image);

            ToolBarItem_Video = new ToolbarItem { Text = "Videos : hide", Order = ToolbarItemOrder.Secondary };
            ToolBarItem_Video.Clicked += OnToolBarItem_Video;
            ToolbarItems.Add (ToolBarItem_Video);

            ToolBarItem_Audio = new ToolbarItem { Text = "Audio : hide", Order = ToolbarItemOrder.Secondary };
            ToolBarItem_Audio.Clicked += OnToolBarItem_Audio;
            ToolbarItems.Add (ToolBarItem_Audio);

            // "Show all" is added last, so it ends the secondary menu after the five per-type hide
            // items.
            ToolBarItem_All = new ToolbarItem { Text = "Show all", Order = ToolbarItemOrder.Secondary };
            ToolBarItem_All.Clicked += OnToolBarItem_All;
            ToolbarItems.Add (ToolBarItem_All);
        }

        /// <summary>
        /// Returns a fresh button on each call, so every view button can carry its own handler. The
        /// 48 by 44 size is a little shorter than the 48 by 48 cancel button, and the background
        /// matches the bar band.
        /// </summary>
        private static Button CreateViewButton (string image, Color background)
        {
            return new Button {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Image = image,
                Margin = new Thickness (0, 0, 0, 0),
                WidthRequest = 48,
                HeightRequest = 44,
                BackgroundColor = background
            };
        }
    }
}
