using System;
using Xamarin.Forms;

namespace PeekALot
{
    /// <summary>
    /// The app's root: the menu is the master, and the detail navigates from the one results page,
    /// so back from a menu page returns to the results.
    /// </summary>
    public class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            var masterPage = new MasterPage();
            masterPage.ListView.ItemSelected += OnMasterPageItemSelected;
            Master = masterPage;
            Detail = new NavigationPage(new ResultsPage());
        }

        /// <summary>
        /// Opens a new page of the selected item's type over the results page and closes the menu.
        /// </summary>
        async void OnMasterPageItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterPageItem;
            if (item != null)
            {
                ((ListView)sender).SelectedItem = null;
                IsPresented = false;
                await Detail.Navigation.PushAsync((Page)Activator.CreateInstance(item.TargetType));
            }
        }
    }
}
