/*
 * Backs a settings page that shows stored app settings as switches, labels and an entry, and
 * writes some user changes back to the static Settings class. OnAppearing copies the stored values
 * into the controls while _appearing is set, and the guarded Toggled handlers do nothing during
 * that window, so only later user changes reach Settings. The on/off handlers flip the stored
 * boolean instead of reading the switch value, so they rely on the switch and the setting being in
 * step. The search size and font size groups act as single choices: a Reset method clears the
 * whole group, then the chosen row is marked active and its switch hidden. Many handlers only show
 * a full version alert and store nothing.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Settings = PeekALot.Settings;
using App = PeekALot.App;
using Xamarin.Forms.Xaml;

namespace PeekALot
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage_Option1 : ContentPage
    {
		/// <summary>
		/// Set true only for the span of OnAppearing. Every handler that checks it skips its work
		/// while it is true, so switches set from stored values aren't taken as user changes that
		/// would flip a setting.
		/// </summary>
		bool _appearing;

        public MenuPage_Option1 ()
		{
			// Builds the XAML controls that every method below reads by name, so it has to run
			// before OnAppearing or any handler.
			InitializeComponent ();
		}

		/// <summary>
		/// Runs each time the page is shown, so the controls are re-synced from Settings on every
		/// visit, not only the first.
		/// </summary>
		protected override void OnAppearing()
        {
			_appearing = true;

			// Turns off the main page's gesture while this page is shown; OnDisappearing turns it
			// back on.
			App._mainPage.IsGestureEnabled = false;

			// A network switch is only ever turned off here when its setting is false. When the
			// setting is true the switch keeps whatever state the XAML or an earlier visit left.
			if (Settings.Settings_Network_Twitter == false)
			{
				SwitchCell_Network_Twitter.IsToggled = false;
			}

			if (Settings.Settings_Network_Reddit == false)
			{
				SwitchCell_Network_Reddit.IsToggled = false;
			}

			if (Settings.Settings_Network_Tumblr == false)
			{
				SwitchCell_Network_Tumblr.IsToggled = false;
			}

			if (Settings.Settings_Network_YouTube == false)
			{
				SwitchCell_Network_YouTube.IsToggled = false;
			}

			if (Settings.Settings_Network_GooglePlus == false)
			{
				SwitchCell_Network_GooglePlus.IsToggled = false;
			}

			if (Settings.Settings_Network_Flickr == false)
			{
				SwitchCell_Network_Flickr.IsToggled = false;
			}

			// The Imgur switch is turned off on every appearance without reading any setting.
			SwitchCell_Network_Imgur.IsToggled = false;

			if (Settings.Settings_Network_Wikipedia == false)
			{
				SwitchCell_Network_Wikipedia.IsToggled = false;
			}

			// Only the Small result size is marked here. For any other state the XAML defaults stay,
			// with Medium on.
			if (Settings.Settings_SearchResultsState == (int)Settings.SearchResultsState.SearchResultsState_Small)
			{
				SwitchCell_SearchResults_Tiny.IsToggled = false;
				SwitchCell_SearchResults_Small.IsToggled = true;
				SwitchCell_SearchResults_Medium.IsToggled = false;
				SwitchCell_SearchResults_Large.IsToggled = false;
				SwitchCell_SearchResults_Massive.IsToggled = false;

				// Disabling and hiding the active row's switch keeps the user from switching off
				// the active size; the label's text and color carry the active marker instead.
				SwitchCell_SearchResults_Small.IsEnabled = false;
				SwitchCell_SearchResults_Small.IsVisible = false;

				SearchResults_Label_Small.Text = "Small : active";
				SearchResults_Label_Small.TextColor = Color.FromHex("FA3F7E");
				// This rewrites the total on every appearance, so the Small state always pairs with
				// the Small total.
				Settings.Settings_SearchResultsTotal = (int)Settings.SearchResultsTotal.SearchResultsTotal_Small;
			}

			// The stored day count is shown as text, and the numeric keyboard is set in code on
			// each appearance.
			PreviousDays_Entry.Text = Settings.Settings_TotalPreviousDays.ToString();
			PreviousDays_Entry.Keyboard = Keyboard.Numeric;

			// Both branches set the switch, so it always matches the stored flag, unlike the
			// network switches, which are only ever turned off.
			if (Settings.Settings_RemoveTwitterDuplicates == true)
			{
				SwitchCell_SearchResults_RemoveTwitterDuplicates.IsToggled = true;
			}
			else
			{
				SwitchCell_SearchResults_RemoveTwitterDuplicates.IsToggled = false;
			}

			if (Settings.Settings_FlickrHDImages == true)
			{
				SwitchCell_SearchResults_FlickrHDImages.IsToggled = true;
			}
			else
			{
				SwitchCell_SearchResults_FlickrHDImages.IsToggled = false;
			}

			// Descending shows the switch on and ascending shows it off. Any other value leaves the
			// XAML default, which is on.
			if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Descending)
			{
				SwitchCell_DateTimeOrdering.IsToggled = true;
			}
			else if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Ascending)
			{
				SwitchCell_DateTimeOrdering.IsToggled = false;
			}

			// Only the on state is pushed here. A false setting leaves the switch as the XAML or
			// an earlier visit set it.
			if (Settings.Settings_ViewListScrolling == true)
			{
				SwitchCell_ResultsScrolling.IsToggled = true;
			}

			// The Micro font size is the Tiny row. The matching row is marked active the same way as
			// the result size rows.
			if (Settings.Settings_FontSize == (int)Settings.FontSize.FontSize_Micro)
			{
				SwitchCell_Results_TinyFontSize.IsToggled = true;
				SwitchCell_Results_SmallFontSize.IsToggled = false;
				SwitchCell_Results_MediumFontSize.IsToggled = false;

				SwitchCell_Results_TinyFontSize.IsEnabled = false;
				SwitchCell_Results_TinyFontSize.IsVisible = false;

				Results_TinyFontSize.Text = "Tiny font size : active";
				Results_TinyFontSize.TextColor = Color.FromHex("FA3F7E");
			}

			// This is a separate if from the Micro check. For a stored FontSize_Small the Micro
			// check fails, this branch marks the Small row active, and the Medium branch is
			// skipped.
			if (Settings.Settings_FontSize == (int)Settings.FontSize.FontSize_Small)
			{
				SwitchCell_Results_MediumFontSize.IsToggled = false;
				SwitchCell_Results_SmallFontSize.IsToggled = true;
				SwitchCell_Results_MediumFontSize.IsToggled = false;

				SwitchCell_Results_SmallFontSize.IsEnabled = false;
				SwitchCell_Results_SmallFontSize.IsVisible = false;

				Results_SmallFontSize.Text = "Small font size : active";
				Results_SmallFontSize.TextColor = Color.FromHex("FA3F7E");
			}
			else if (Settings.Settings_FontSize == (int)Settings.FontSize.FontSize_Medium)
			{
				SwitchCell_Results_MediumFontSize.IsToggled = false;
				SwitchCell_Results_SmallFontSize.IsToggled = false;
				SwitchCell_Results_MediumFontSize.IsToggled = true;

				SwitchCell_Results_MediumFontSize.IsEnabled = false;
				SwitchCell_Results_MediumFontSize.IsVisible = false;

				Results_MediumFontSize.Text = "Medium font size : active";
				Results_MediumFontSize.TextColor = Color.FromHex("FA3F7E");
			}

			// Like the scrolling switch, only the on state is pushed from Settings.
			if (Settings.Settings_TextDisplayedOnImagePostTypes == true)
			{
				SwitchCell_Results_TextDisplayedOnImagePostTypes.IsToggled = true;
			}

			// base.OnAppearing runs before _appearing is cleared, so the base call stays inside
			// the guarded window too.
			base.OnAppearing ();
			_appearing = false;
		}

		protected override void OnDisappearing()
		{
			// Undoes the gesture change made in OnAppearing, so the main page gets its gesture
			// back whenever this page goes away.
			App._mainPage.IsGestureEnabled = true;
			base.OnDisappearing();
		}

		// OnChanged methods

		public void SwitchCell_OnChanged_Twitter(object sender, ToggledEventArgs args)
		{
			// Flips the stored Twitter flag instead of reading args.Value, so each user toggle
			// makes one change of state.
			if (_appearing == false)
			{
				if (Settings.Settings_Network_Twitter == false)
				{
					Settings.Settings_Network_Twitter = true;
				}
				else
				{
					Settings.Settings_Network_Twitter = false;
				}
			}
		}

		/// <summary>
		/// Shows a full version alert and writes no setting; the switch itself is left where the
		/// user put it. The other network handlers below follow the same pattern.
		/// </summary>
		public async void SwitchCell_OnChanged_Reddit(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "Reddit network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_Tumblr(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "Tumblr network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_YouTube(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "YouTube network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_GooglePlus(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "GooglePlus network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_Flickr(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "Flickr network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_Imgur(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "Imgur network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_Wikipedia(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "Wikipedia network only available in the full version", "OK");
            }
        }

		public async void SwitchCell_OnChanged_Tiny(object sender, ToggledEventArgs args)
		{
			// Shows the alert without checking _appearing and stores nothing.
			await DisplayAlert("Social Viewer", "Tiny search results only available in the full version", "OK");
        }

		public void SwitchCell_OnChanged_Small(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Clearing every size row first means Small ends up the only row marked active,
				// since the lines below then mark just this one.
				ResetSearchResults();

				SwitchCell_SearchResults_Small.IsEnabled = false;
				SwitchCell_SearchResults_Small.IsVisible = false;

				SearchResults_Label_Small.Text = "Small : active";
				SearchResults_Label_Small.TextColor = Color.FromHex("FA3F7E");

				// The Small state and the Small total are written together, matching what OnAppearing
				// restores.
				Settings.Settings_SearchResultsState = (int)Settings.SearchResultsState.SearchResultsState_Small;
			    Settings.Settings_SearchResultsTotal = (int)Settings.SearchResultsTotal.SearchResultsTotal_Small;
		    }
		}

		/// <summary>
		/// Unlike the Tiny, Large and Massive handlers, this one checks _appearing before showing
		/// its alert.
		/// </summary>
		public async void SwitchCell_OnChanged_Medium(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				await DisplayAlert("Social Viewer", "Medium search results only available in the full version", "OK");
			}
		}

		public async void SwitchCell_OnChanged_Large(object sender, ToggledEventArgs args)
		{
			await DisplayAlert("Social Viewer", "Large search results only available in the full version", "OK");
        }

		public async void SwitchCell_OnChanged_Massive(object sender, ToggledEventArgs args)
		{
			await DisplayAlert("Social Viewer", "Massive search results only available in the full version", "OK");
        }

		private void OnEntry_TextChanged(object sender, TextChangedEventArgs args)
		{
			string newTextValue = args.NewTextValue;

			// Empty or whitespace text is skipped. For other text TryParse gives 0 when the text
			// isn't a whole number, and the parsed value is not stored.
			if (!string.IsNullOrWhiteSpace(newTextValue))
			{
				int convert;
				int.TryParse(newTextValue, out convert);
			}
		}

		private async void OnEntryCompleted_TotalPreviousDays(object sender, System.EventArgs args)
		{
			// The entry is put back to 14 before the alert, and Settings_TotalPreviousDays is not
			// written, so the next OnAppearing shows the stored value again.
			PreviousDays_Entry.Text = "14";

			await DisplayAlert("Social Viewer", "Setting previous days only available in the full version", "OK");
		}

		public void SwitchCell_OnChanged_RemoveTwitterDuplicates(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Flips the stored flag, which OnAppearing copies back into the switch on the next
				// visit.
				if (Settings.Settings_RemoveTwitterDuplicates == true)
				{
					Settings.Settings_RemoveTwitterDuplicates = false;
				}
				else
				{
					Settings.Settings_RemoveTwitterDuplicates = true;
				}
			}
		}

		public void SwitchCell_OnChanged_FlickrHDImages(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Same flip pattern as the duplicates handler, kept in step by the two-way sync in
				// OnAppearing.
				if (Settings.Settings_FlickrHDImages == true)
				{
					Settings.Settings_FlickrHDImages = false;
				}
				else
				{
					Settings.Settings_FlickrHDImages = true;
				}
			}
		}

		private void ResetSearchResults()
		{
			// Returns all five size rows to off, enabled, visible, plain label text and the
			// default color, undoing whatever active marking OnAppearing or
			// SwitchCell_OnChanged_Small applied.
			SwitchCell_SearchResults_Tiny.IsToggled = false;
			SwitchCell_SearchResults_Small.IsToggled = false;
			SwitchCell_SearchResults_Medium.IsToggled = false;
			SwitchCell_SearchResults_Large.IsToggled = false;
			SwitchCell_SearchResults_Massive.IsToggled = false;

			SwitchCell_SearchResults_Tiny.IsEnabled = true;
			SwitchCell_SearchResults_Small.IsEnabled = true;
			SwitchCell_SearchResults_Medium.IsEnabled = true;
			SwitchCell_SearchResults_Large.IsEnabled = true;
			SwitchCell_SearchResults_Massive.IsEnabled = true;

			SwitchCell_SearchResults_Tiny.IsVisible = true;
			SwitchCell_SearchResults_Small.IsVisible = true;
			SwitchCell_SearchResults_Medium.IsVisible = true;
			SwitchCell_SearchResults_Large.IsVisible = true;
			SwitchCell_SearchResults_Massive.IsVisible = true;

			SearchResults_Label_Tiny.Text = "Tiny";
			SearchResults_Label_Small.Text = "Small";
			SearchResults_Label_Medium.Text = "Medium";
			SearchResults_Label_Large.Text = "Large";
			SearchResults_Label_Massive.Text = "Massive";

			// 1976D2 is the color every label gets back here, while FA3F7E is the one set on the
			// active row.
			SearchResults_Label_Tiny.TextColor = Color.FromHex("1976D2");
			SearchResults_Label_Small.TextColor = Color.FromHex("1976D2");
			SearchResults_Label_Medium.TextColor = Color.FromHex("1976D2");
			SearchResults_Label_Large.TextColor = Color.FromHex("1976D2");
			SearchResults_Label_Massive.TextColor = Color.FromHex("1976D2");
		}

		public void SwitchCell_OnChanged_DateTimeOrder(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Only descending and ascending are swapped. Any other stored value is left as it is.
				if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Descending)
				{
					// Descending becomes ascending, which OnAppearing later shows as the switch
					// off.
					Settings.Settings_PostDateTimeOrdering = (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Ascending;
				}
				else if (Settings.Settings_PostDateTimeOrdering == (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Ascending)
				{
					Settings.Settings_PostDateTimeOrdering = (int)Settings.PostDateTimeOrdering.PostDateTimeOrdering_Descending;
				}
			}
		}

		public void SwitchCell_OnChanged_ResultsScrolling(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Flips the stored scrolling flag; OnAppearing only copies it back when it is
				// true.
				if (Settings.Settings_ViewListScrolling == false)
				{
					Settings.Settings_ViewListScrolling = true;
				}
				else
				{
					Settings.Settings_ViewListScrolling = false;
				}
			}
		}

		public void SwitchCell_OnChanged_TinyFontSize(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Clearing all three font rows before marking Tiny means only one row carries the
				// active text and color.
				ResetFontSizes();

				SwitchCell_Results_TinyFontSize.IsEnabled = false;
				SwitchCell_Results_TinyFontSize.IsVisible = false;

				Results_TinyFontSize.Text = "Tiny font size : active";
				Results_TinyFontSize.TextColor = Color.FromHex("FA3F7E");

				// The Tiny row stores the Micro font size, as OnAppearing reads it.
				Settings.Settings_FontSize = (int)Settings.FontSize.FontSize_Micro;
			}
		}

		public void SwitchCell_OnChanged_SmallFontSize(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Same reset-then-mark order as the Tiny handler, ending with FontSize_Small
				// stored.
				ResetFontSizes();

				SwitchCell_Results_SmallFontSize.IsEnabled = false;
				SwitchCell_Results_SmallFontSize.IsVisible = false;

				Results_SmallFontSize.Text = "Small font size : active";
				Results_SmallFontSize.TextColor = Color.FromHex("FA3F7E");

				Settings.Settings_FontSize = (int)Settings.FontSize.FontSize_Small;
			}
		}

		public void SwitchCell_OnChanged_MediumFontSize(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Same reset-then-mark order, ending with FontSize_Medium stored.
				ResetFontSizes();

				SwitchCell_Results_MediumFontSize.IsEnabled = false;
				SwitchCell_Results_MediumFontSize.IsVisible = false;

				Results_MediumFontSize.Text = "Medium font size : active";
				Results_MediumFontSize.TextColor = Color.FromHex("FA3F7E");

				Settings.Settings_FontSize = (int)Settings.FontSize.FontSize_Medium;
			}
		}

		public void SwitchCell_OnChanged_TextDisplayedOnImagePostTypes(object sender, ToggledEventArgs args)
		{
			if (_appearing == false)
			{
				// Flips the stored flag; OnAppearing only copies it into the switch when it is
				// true.
				if (Settings.Settings_TextDisplayedOnImagePostTypes == false)
				{
					Settings.Settings_TextDisplayedOnImagePostTypes = true;
				}
				else
				{
					Settings.Settings_TextDisplayedOnImagePostTypes = false;
				}
			}
		}

		private void ResetFontSizes()
		{
			// Puts the three font rows into the same neutral state that ResetSearchResults gives
			// the size rows: off, enabled, visible, plain text and the default color.
			SwitchCell_Results_TinyFontSize.IsToggled = false;
			SwitchCell_Results_SmallFontSize.IsToggled = false;
			SwitchCell_Results_MediumFontSize.IsToggled = false;

			SwitchCell_Results_TinyFontSize.IsEnabled = true;
			SwitchCell_Results_SmallFontSize.IsEnabled = true;
			SwitchCell_Results_MediumFontSize.IsEnabled = true;

			SwitchCell_Results_TinyFontSize.IsVisible = true;
			SwitchCell_Results_SmallFontSize.IsVisible = true;
			SwitchCell_Results_MediumFontSize.IsVisible = true;

			Results_TinyFontSize.Text = "Tiny font size";
			Results_SmallFontSize.Text = "Small font size";
			Results_MediumFontSize.Text = "Medium font size";

			Results_TinyFontSize.TextColor = Color.FromHex("1976D2");
			Results_SmallFontSize.TextColor = Color.FromHex("1976D2");
			Results_MediumFontSize.TextColor = Color.FromHex("1976D2");
		}
	}
}
