/*
 * Builds, in code, the row shown for each menu entry: a ViewCell holding a two-column grid, with a
 * bound icon on the left and a bound title on the right. Each call makes a fresh cell, and its
 * bindings read the Image and Title properties of whatever item the list assigns as that cell's
 * binding context.
 */
namespace ralveTro.Views {
    using ralveTro.Data;
    using ralveTro.Services;
    using ralveTro.ViewModel;
    using ralveTro.Interfaces;
    using Plugin.Geolocator;
    using Plugin.Media;
    using Toasts.Forms.Plugin.Abstractions;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using GenericContentService.Models;
    
    
    [global::Xamarin.Forms.Xaml.XamlFilePathAttribute("Views\\SalesHome.xaml")]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class SalesHome : global::Xamarin.Forms.ContentPage {
        private sealed partial class MenuItemTemplate {
            /// <summary>
            /// Every call creates new controls, so no view is shared between rows.
            /// </summary>
            internal object LoadDataTemplate() {
                global::Xamarin.Forms.ViewCell cell = new global::Xamarin.Forms.ViewCell();
                global::Xamarin.Forms.Grid grid = new global::Xamarin.Forms.Grid();
                grid.HeightRequest = 50D;
                // The fixed 40-unit column fits the 30-unit image plus its 10-unit left margin;
                // the star column takes the remaining width.
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = new global::Xamarin.Forms.GridLength(40D) });
                grid.ColumnDefinitions.Add(new global::Xamarin.Forms.ColumnDefinition { Width = global::Xamarin.Forms.GridLength.Star });

                global::Xamarin.Forms.Image image = new global::Xamarin.Forms.Image();
                image.SetBinding(global::Xamarin.Forms.Image.SourceProperty, "Image");
                // With this 7-unit top margin and a 30-unit height, the icon spans from 7 to 37 of
                // the 50-unit row.
                image.Margin = new global::Xamarin.Forms.Thickness(10, 7, 0, 0);
                global::Xamarin.Forms.Grid.SetColumn(image, 0);
                image.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Start;
                image.WidthRequest = 30D;
                image.HeightRequest = 30D;
                image.Aspect = global::Xamarin.Forms.Aspect.AspectFit;
                grid.Children.Add(image);

                global::Xamarin.Forms.Label title = new global::Xamarin.Forms.Label();
                title.Margin = new global::Xamarin.Forms.Thickness(10, 5, 0, 0);
                title.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Title");
                global::Xamarin.Forms.Grid.SetColumn(title, 1);
                title.FontSize = 16D;
                title.TextColor = global::Xamarin.Forms.Color.Black;
                grid.Children.Add(title);

                // The cell holds only the grid; the image and title reach it through the grid's
                // children.
                cell.View = grid;
                return cell;
            }
        }
    }
}
