/*
 * Builds the DataTemplate that draws each search result as a dark card in the results page's list.
 * The factory lambda runs for each cell the list creates. Each run builds fresh views, wires tap
 * and click handlers kept elsewhere in the partial class, and binds each view to a property name
 * on that cell's item. The card stacks a header row, two subtitles, body text, a media picture and
 * a row of action buttons, all on one shared background color.
 */
using System;
using Autofac;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Settings;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PeekALot
{
	public partial class ResultsPage : ContentPage
	{
		/// <summary>
		/// The card, the picture frames and each action button share this color, so their
		/// backgrounds blend into one surface.
		/// </summary>
		private static readonly Color CardBackgroundColor = Color.FromHex("#232323");

		/// <summary>
		/// Bindings here are string property names resolved against each cell's binding context at
		/// run time, so renaming an item property breaks its binding without any compile error.
		/// </summary>
		private DataTemplate CreateResultItemTemplate()
		{
			// The views are created inside the factory, so each cell owns its own controls and
			// gesture recognizers instead of sharing one instance.
			return new DataTemplate(() =>
			{
				// Header: profile picture, network and item icons, trending mark and first title
				var profileImage = new Image
				{
					WidthRequest = 60,
					HeightRequest = 60
				};
				profileImage.SetBinding(Image.SourceProperty, "ProfileImageURL");
				var profileTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
				profileTap.Tapped += OnProfileImage_Tapped;
				profileImage.GestureRecognizers.Add(profileTap);

				var profileFrame = new Frame
				{
					Padding = new Thickness(0, 0, 0, 0),
					HasShadow = false,
					BackgroundColor = CardBackgroundColor,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.Center,
					Content = profileImage
				};
				// Enabled and visible state both follow one boolean item property, so a hidden
				// profile picture also ignores taps and takes no room in the header row.
				profileFrame.SetBinding(VisualElement.IsEnabledProperty, "ProfileImage");
				profileFrame.SetBinding(VisualElement.IsVisibleProperty, "ProfileImage");

				var networkTypeImage = new Image
				{
					WidthRequest = 24,
					HeightRequest = 24,
					VerticalOptions = LayoutOptions.Start
				};
				networkTypeImage.SetBinding(Image.SourceProperty, "SocialNetworkTypeImageSource");

				var itemTypeImage = new Image
				{
					WidthRequest = 24,
					HeightRequest = 24,
					VerticalOptions = LayoutOptions.Start
				};
				itemTypeImage.SetBinding(Image.SourceProperty, "SocialItemTypeImageSource");

				// The source is fixed and only visibility comes from the item, so the mark shows
				// just on items whose HotPost is true.
				var hotImage = new Image
				{
					Source = "hot.png",
					WidthRequest = 24,
					HeightRequest = 24,
					VerticalOptions = LayoutOptions.Start
				};
				hotImage.SetBinding(VisualElement.IsEnabledProperty, "HotPost");
				hotImage.SetBinding(VisualElement.IsVisibleProperty, "HotPost");

				var title1Label = new Label
				{
					TextColor = Color.FromHex("#1976D2"),
					FontAttributes = FontAttributes.Bold,
					VerticalTextAlignment = TextAlignment.Center,
					VerticalOptions = LayoutOptions.Start
				};
				title1Label.SetBinding(Label.TextProperty, "Title1");
				// Every text label binds FontSize to the same item property, so one value sets the
				// text size for the whole card.
				title1Label.SetBinding(Label.FontSizeProperty, "FontSize");

				var headerLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Start,
					Padding = new Thickness(0, 0, 0, 4),
					Margin = new Thickness(0, 0, 0, 0),
					Spacing = 8
				};
				// Children are added in display order, left to right: picture, network icon, item
				// type icon, trending mark, then the first title.
				headerLayout.Children.Add(profileFrame);
				headerLayout.Children.Add(networkTypeImage);
				headerLayout.Children.Add(itemTypeImage);
				headerLayout.Children.Add(hotImage);
				headerLayout.Children.Add(title1Label);

				var title2Label = new Label
				{
					TextColor = Color.FromHex("#2196F3"),
					FontAttributes = FontAttributes.None,
					FontFamily = new OnPlatform<string> { Android = "sans-serif-condensed" }
				};
				title2Label.SetBinding(Label.TextProperty, "Title2");
				title2Label.SetBinding(Label.FontSizeProperty, "FontSize");

				var title3Label = new Label
				{
					TextColor = Color.FromHex("#29B220"),
					FontAttributes = FontAttributes.None,
					FontFamily = new OnPlatform<string> { Android = "sans-serif-condensed" }
				};
				title3Label.SetBinding(Label.TextProperty, "Title3");
				title3Label.SetBinding(Label.FontSizeProperty, "FontSize");
				// Stats drives both state and visibility of the third title, as Content1_Enabled
				// does for the body text below.
				title3Label.SetBinding(VisualElement.IsEnabledProperty, "Stats");
				title3Label.SetBinding(VisualElement.IsVisibleProperty, "Stats");

				var content1Label = new Label
				{
					TextColor = Color.FromHex("#DFDFDF"),
					Margin = new Thickness(0, 2, 0, 0),
					FontFamily = new OnPlatform<string> { Android = "sans-serif-light" }
				};
				content1Label.SetBinding(Label.TextProperty, "Content1");
				content1Label.SetBinding(Label.FontSizeProperty, "FontSize");
				content1Label.SetBinding(VisualElement.IsEnabledProperty, "Content1_Enabled");
				content1Label.SetBinding(VisualElement.IsVisibleProperty, "Content1_Enabled");

				// Media picture
				var mediaImage = new Image();
				mediaImage.SetBinding(Image.SourceProperty, "MediaImageURL");
				var mediaTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
				mediaTap.Tapped += OnMediaImage_Tapped;
				mediaImage.GestureRecognizers.Add(mediaTap);

				var mediaFrame = new Frame
				{
					Padding = new Thickness(0, 0, 0, 0),
					Margin = new Thickness(0, 5, 0, 5),
					HasShadow = false,
					BackgroundColor = CardBackgroundColor,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.Center,
					Content = mediaImage
				};
				// When MediaImage is false the frame collapses, and its 5-unit top and bottom
				// margins go with it.
				mediaFrame.SetBinding(VisualElement.IsEnabledProperty, "MediaImage");
				mediaFrame.SetBinding(VisualElement.IsVisibleProperty, "MediaImage");

				// Action buttons
				var favouriteButton = CreateItemButton();
				// The favourite and open buttons take their icons from item properties, so the
				// item decides which icon they show; the share icon is fixed.
				favouriteButton.SetBinding(Button.ImageProperty, "FavouriteButtonFileImageSource", BindingMode.TwoWay);
				favouriteButton.Clicked += OnItemButton_Favourite;
				// Binding CommandParameter to "." hands the whole item to the button, so a Clicked
				// handler can read it back from the sender.
				favouriteButton.SetBinding(Button.CommandParameterProperty, ".");

				var shareButton = CreateItemButton();
				shareButton.Image = "item_share.png";
				shareButton.Clicked += OnItemButton_Share;
				shareButton.SetBinding(Button.CommandParameterProperty, ".");

				var openButton = CreateItemButton();
				openButton.SetBinding(Button.ImageProperty, "OpenButtonFileImageSource", BindingMode.TwoWay);
				openButton.Clicked += OnItemButton_Open;
				openButton.SetBinding(Button.CommandParameterProperty, ".");

				var linkButton = CreateItemButton();
				linkButton.SetBinding(Button.ImageProperty, "LinkButtonFileImageSource", BindingMode.TwoWay);
				linkButton.Clicked += OnItemButton_Link;
				// Unlike the other controls, the link button gets enabled and visible state from
				// two separate item properties, so it can be shown yet disabled.
				linkButton.SetBinding(VisualElement.IsEnabledProperty, "LinkButtonEnabled");
				linkButton.SetBinding(VisualElement.IsVisibleProperty, "LinkButtonVisible");
				linkButton.SetBinding(Button.CommandParameterProperty, ".");

				var buttonsLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Start,
					Padding = new Thickness(0, 0, 0, 0),
					Margin = new Thickness(0, 0, 0, 0),
					Spacing = 5
				};
				buttonsLayout.Children.Add(favouriteButton);
				buttonsLayout.Children.Add(shareButton);
				buttonsLayout.Children.Add(openButton);
				buttonsLayout.Children.Add(linkButton);

				var cardLayout = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0, 0, 0, 0),
					Spacing = 0
				};
				// Sections stack with zero spacing, so the only gaps come from the margins on the
				// body label, media frame and card frame.
				cardLayout.Children.Add(headerLayout);
				cardLayout.Children.Add(title2Label);
				cardLayout.Children.Add(title3Label);
				cardLayout.Children.Add(content1Label);
				cardLayout.Children.Add(mediaFrame);
				cardLayout.Children.Add(buttonsLayout);

				// The padding leaves 7 units on the left, top and right but none below, which
				// keeps the button row at the card's bottom edge.
				var cardFrame = new Frame
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(7, 7, 7, 0),
					Margin = new Thickness(1, 5, 1, 4),
					BackgroundColor = CardBackgroundColor,
					HasShadow = true,
					Content = cardLayout
				};

				// The template has to return a Cell, so a ViewCell hosts the card frame as its
				// view.
				return new ViewCell { View = cardFrame };
			});
		}

		/// <summary>
		/// Builds one 48 by 36 action button with the card background; the caller adds its icon,
		/// Clicked handler and bindings.
		/// </summary>
		private static Button CreateItemButton()
		{
			return new Button
			{
				VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 0, 0, 0),
				WidthRequest = 48,
				HeightRequest = 36,
				BackgroundColor = CardBackgroundColor
			};
		}
	}
}
