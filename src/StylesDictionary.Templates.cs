/*
 * Builds the list cells used by the club and pass lists in code, as part of the styles resource
 * dictionary. Both templates share one cell builder and differ only in which bound paths feed the
 * subtitle and info lines. Each cell stacks a header strip and an item row in one grid, and
 * bindings on the row's data decide which of them shows. Resources are found by key, first in this
 * dictionary and then in the application's resources.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ZalraVex.Views;

namespace ZalraVex
{
    public partial class StylesDictionary : ResourceDictionary
    {
        // Row of the club list: the subtitle shows the address, the info line the place.
        private object LoadClubItemTemplate()
        {
            return CreateListItemCell("Item.Address", "Item.Place");
        }

        // Row of the pass list: the subtitle shows the place, the info line the pass number.
        private object LoadPassItemTemplate()
        {
            return CreateListItemCell("Item.Place", "Item.PassNumber");
        }

        /// <summary>
        /// Bindings resolve against the cell's binding context, which must expose Title, IsHeader,
        /// IsClub, DistanceVisible and an Item with the paths used below.
        /// </summary>
        private ViewCell CreateListItemCell(string subtitlePath, string infoPath)
        {
            var headerLabel = new Label
            {
                FontSize = 12d,
                FontAttributes = FontAttributes.Bold,
                FontFamily = "Helvetica",
                TextColor = Colors.White,
                HorizontalOptions = LayoutOptions.End
            };
            headerLabel.SetBinding(Label.TextProperty, "Title");

            var headerGrid = new Grid
            {
                Padding = new Thickness(10d, 0d),
                BackgroundColor = (Color)FindResource("ColorGray")
            };
            headerGrid.SetBinding(VisualElement.IsVisibleProperty, "IsHeader");
            headerGrid.Children.Add(headerLabel);

            var itemView = new BaseListItemView
            {
                Margin = new Thickness(0d, 10d)
            };
            // Set once rather than bound, so every row's logo uses this size.
            itemView.SetValue(BaseListItemView.ImageSizeProperty, 70d);
            itemView.SetBinding(BaseListItemView.ItemIconProperty, "Item.LogoUrl");
            itemView.SetBinding(BaseListItemView.ItemTitleProperty, "Item.Name");
            itemView.SetBinding(BaseListItemView.ItemDistanceProperty, "Item.DistanceString");
            itemView.SetBinding(BaseListItemView.ItemSubtitleProperty, subtitlePath);
            itemView.SetBinding(BaseListItemView.ItemInfoProperty, infoPath);
            itemView.SetBinding(BaseListItemView.ItemDistanceVisibleProperty, "DistanceVisible");

            var itemGrid = new Grid();
            itemGrid.SetBinding(VisualElement.IsVisibleProperty, "IsClub");
            itemGrid.Children.Add(itemView);

            // Both grids sit in the same single cell and overlap, so the IsHeader and IsClub
            // bindings decide which one is seen.
            var rootGrid = new Grid();
            rootGrid.Children.Add(headerGrid);
            rootGrid.Children.Add(itemGrid);

            return new ViewCell
            {
                View = rootGrid
            };
        }

        /// <summary>
        /// Entries in this dictionary win over application-level ones with the same key; null comes
        /// back when neither holds it or no application is running.
        /// </summary>
        private object FindResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
