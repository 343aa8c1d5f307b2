/*
 * Builds the side menu: a mostly opaque blue page whose XAML list shows two entries, each with an
 * icon, a title and a page type, exposed through ListView.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeekALot
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MasterPage : ContentPage
	{
		public ListView ListView { get { return listView; } }

		public MasterPage()
		{
			// Must run first, since it creates listView, which is filled below.
			InitializeComponent ();

            // Channels are 0–255, so alpha 230 gives about 90% opacity.
            BackgroundColor = Color.FromRgba(25, 118, 210, 230);

			var masterPageItems = new List<MasterPageItem> ();
			masterPageItems.Add (new MasterPageItem { 
				IconSource = "settings.png",
				Title = "Settings",
				TargetType = typeof(MenuPage_Option1)
			});
            masterPageItems.Add (new MasterPageItem { 
				IconSource = "help.png",
				Title = "Help",
				TargetType = typeof(MenuPage_Option2)
			});
			listView.ItemsSource = masterPageItems;
		}
	}
}
