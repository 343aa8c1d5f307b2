/*
 * Builds list-cell templates for keyword results. Two factory methods return DataTemplates that
 * differ only in text colour, and both pass that colour to one shared cell builder, which puts a
 * bound label in a horizontal stack inside a dark, shadowed frame.
 */
using Xamarin.Forms;

namespace PeekALot
{
    public partial class ResultsPage : ContentPage
    {
        private static DataTemplate CreateSearchBarWordTemplate()
        {
            // The lambda runs each time the template makes a cell, so every row gets its own
            // label, stack and frame.
            return new DataTemplate(() => CreateKeywordCell(Color.FromHex("#1976D2")));
        }

        private static DataTemplate CreateTrendingWordTemplate()
        {
            return new DataTemplate(() => CreateKeywordCell(Color.FromHex("#FA3F7E")));
        }

        private static ViewCell CreateKeywordCell(Color textColor)
        {
            var keywordLabel = new Label
            {
                TextColor = textColor,
                FontAttributes = FontAttributes.None,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
            };
            // Reads the "Keyword" property of each row's binding context.
            keywordLabel.SetBinding(Label.TextProperty, "Keyword");

            var keywordStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 5),
                Margin = new Thickness(0, 0, 0, 0)
            };
            keywordStack.Children.Add(keywordLabel);

            var keywordFrame = new Frame
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 5, 5, 0),
                Margin = new Thickness(1, 5, 1, 0),
                BackgroundColor = Color.FromHex("#232323"),
                HasShadow = true,
                Content = keywordStack
            };

            return new ViewCell { View = keywordFrame };
        }
    }
}
