/*
 * Builds two list-row cells for the page in code: a 25-high grey header row showing an item's
 * Name, and a 50-high menu row with an icon and a title. Both are static factories whose labels
 * and image read their values through bindings, so each item given to a cell must expose Name, or
 * Image and Title.
 */
using Syncfusion.XForms.Backdrop;
using Xamarin.Forms;

namespace ralveTro.Views
{
    public partial class SalesOrderStatus : SfBackdropPage
    {
        private static ViewCell CreateNameCell()
        {
            Label nameLabel = new Label
            {
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The path is a string looked up at runtime on the cell's BindingContext, so a missing
            // Name property leaves the label blank instead of failing to build.
            nameLabel.SetBinding(Label.TextProperty, "Name");

            StackLayout layout = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#DEDEDE")
            };
            layout.Children.Add(nameLabel);

            return new ViewCell
            {
                Height = 25,
                View = layout
            };
        }

        private static ViewCell CreateMenuCell()
        {
            Grid grid = new Grid
            {
                HeightRequest = 50
            };
            // The 40-wide first column exactly fits the icon's 10 left margin plus its 30 width;
            // the star column gives the title all remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Image icon = new Image
            {
                Margin = new Thickness(10, 7, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 30,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };
            // The bound Image value becomes the icon's source.
            icon.SetBinding(Image.SourceProperty, "Image");
            Grid.SetColumn(icon, 0);
            grid.Children.Add(icon);

            Label titleLabel = new Label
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
        }
    }
}
