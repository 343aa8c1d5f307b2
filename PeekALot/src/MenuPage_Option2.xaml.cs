/*
 * Fills a help page with fixed explanatory text and switches the app's main page gestures off
 * while it is shown. The constructor only builds the XAML layout. Each time the page appears,
 * every label gets its text and the gesture flag on the shared App._mainPage is cleared. When the
 * page goes away, the flag is set again, so the two overrides must stay paired.
 */
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeekALot
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MenuPage_Option2 : ContentPage
	{
		public MenuPage_Option2 ()
		{
			// Creates the named label fields from the XAML, so it must run before OnAppearing
			// touches any Label_ member.
			InitializeComponent ();
		}

		protected override void OnAppearing ()
		{
			// Gestures stay off on the shared main page for as long as this page is visible, and
			// OnDisappearing turns them back on.
			App._mainPage.IsGestureEnabled = false;

			// The text is assigned on every appearance rather than once in the constructor, so any
			// changes made to these labels elsewhere are overwritten each time the page is shown.
			Label_Introduction.Text =
				"Social Viewer gives users the ability to search through popular social media networks and the results are " +
				"categorized using the following :\n\n" +
				"* Status - post where the user has written a status update.\n\n" +
				"* Link - post where the user has provided a link to a external site or data file.\n\n" +
				"* Image - post where the user is showing a image either on the network itself or a link to an image.\n\n" +
				"* Video - post where the user is showing a video either on the network itself or a link to a video.\n\n" +
				"* Audio - post where the user has provided audio either on the network itself or a link to audio.";

			// Plain text only: this describes the sort order settings but reads none of them, so a
			// change to the real defaults needs a matching edit here.
			Label_SearchResults.Text =
				"When searching the social media networks Social Viewer will check for popular, relevant or current posts and order the results " +
				"by post catergory and date / time in descending order (newest posts first followed by older posts).\n\n" +
				"Post date / time ordering can be changed in the settings to either descending (default) or ascending order.\n\n" +
				"The following buttons can be used to quickly navigate to the start of category posts : ";
			// Short captions, one for each category jump button described in the sentence above.
			Label_SearchResults_ButtonStatus.Text = "Status posts.";
			Label_SearchResults_ButtonLink.Text = "Link posts.";
			Label_SearchResults_ButtonImage.Text = "Image posts.";
			Label_SearchResults_ButtonVideo.Text = "Video posts.";
			Label_SearchResults_ButtonAudio.Text = "Audio posts.";
			// The 14-day default and 2-day example are literal text, not values taken from the
			// settings.
			Label_SearchResults2.Text =
				"By default only social posts from the previous 14 days from the time of search are displayed. The total days can be changed in the settings.\n\n" +
				"For example, the previous days could be set to 2 so the search results will only display social posts from the past 2 days.\n\n" +
				"The pop-up menu (3 dot image) on the tool-bar can be used to show or hide the different social post categories.";

			Label_SocialPosts.Text =
				"Each result post will display the following information :\n\n" +
				"* Poster profile image (only for certain posts).\n" +
				"* Social network icon.\n" +
				"* Poster profile name.\n" +
				"* Category icon.\n" +
				"* Hot post icon (only for certain posts).\n" +
				"* Post date / time.\n" + 
				"* Stats (only for certain posts).\n" +
				"* Title (only for certain posts).\n" +
				"* Content (up to a maximum range).\n" +
				"* Image / video thumbnail preview (only for certain posts).\n\n" +
				"The result post will also have the following buttons :";
			// Captions for the four per-post buttons, in the order listed by the preceding text.
			Label_SocialPosts_ButtonFavorite.Text = "Select or un-select post as a favorite.";
			Label_SocialPosts_ButtonShare.Text = "Share the post.";
			Label_SocialPosts_ButtonOpen.Text = "Open the post social network site.";
			Label_SocialPosts_ButtonLink.Text = "Open the link provided by the post.";
			Label_SocialPosts2.Text =
				"Posts selected as favorites will be displayed on the favorites page which can be opened by selecting the star icon on the toolbar.\n\n" +
				"Favorite posts are automatically saved and loaded via storage.\n\n" +
				"Favorite posts can be cleared from the favorites page using the pop-up menu (3 dot image) on the tool-bar.";

			Label_HotPosts.Text = 
				"Popular social posts can be ordered to appear first in the results.\n\n" +
				"To enable or disable hot post ordering select the flame icon on the tool-bar.\n\n" +
				"When hot post ordering is enabled the most popular social posts will be ordered to the top of the search results.\n\n" +
				"Hot post ordering can be enabled or disabled as needed and can also be enabled or disabled on the favorites page.\n\n" +
				"Hot posts will have the following icon displayed:";
			Label_HotPosts_Hot.Text = "Hot post.";

			Label_Support.Text = "For support send an email to the following address :";

			base.OnAppearing ();
		}

		protected override void OnDisappearing ()
		{
			// Restores the gestures cleared in OnAppearing, so pages shown after this one behave
			// normally.
			App._mainPage.IsGestureEnabled = true;

			base.OnDisappearing ();
		}
	}
}
