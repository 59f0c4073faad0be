/*
 * Builds two list-cell templates in code and exposes them as static properties, so each read of a
 * property creates a new DataTemplate. Each template's factory creates fresh views for every cell.
 * Those views bind by property name to the cell's item: one template shows a Name, the other an
 * Image and a Title.
 */
using Xamarin.Forms;

namespace ralveTro.Views
{
    public partial class DataForm : ContentPage
    {
        #region Item Templates

        //Row showing a bound Name on a grey background
        internal static DataTemplate NameItemTemplate => new DataTemplate(() =>
        {
            var nameLabel = new Label
            {
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The string path resolves against each cell's BindingContext, so the label shows that
            // list item's Name.
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var layout = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(222, 222, 222)
            };
            layout.Children.Add(nameLabel);

            // The fixed height of 25 takes effect when the list allows uneven row heights.
            return new ViewCell
            {
                Height = 25,
                View = layout
            };
        });

        //HamBurger menu row with an icon and a title
        internal static DataTemplate MenuItemTemplate => new DataTemplate(() =>
        {
            var grid = new Grid
            {
                HeightRequest = 50
            };
            // The 40-unit column fits the icon exactly: 10 left margin plus 30 width. The star
            // column gives the title all remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var menuImage = new Image
            {
                Margin = new Thickness(10, 7, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 30,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };
            // The bound Image value is used as the image source.
            menuImage.SetBinding(Image.SourceProperty, "Image");
            Grid.SetColumn(menuImage, 0);
            grid.Children.Add(menuImage);

            var titleLabel = new Label
            {
                Margin = new Thickness(10, 5, 0, 0),
                FontSize = 16,
                TextColor = Color.Black
            };
            titleLabel.SetBinding(Label.TextProperty, "Title");
            Grid.SetColumn(titleLabel, 1);
            grid.Children.Add(titleLabel);

            return new ViewCell
            {
                View = grid
            };
        });

        #endregion
    }
}
