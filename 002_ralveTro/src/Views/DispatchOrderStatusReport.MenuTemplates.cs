/*
 * Provides two list-cell templates for a backdrop page: one shows an item's bound Name in bold on
 * a grey strip, the other an icon beside a bound Title. Each template's factory builds fresh
 * controls for every cell, and the bindings resolve against that cell's item, so items need Name,
 * or Image and Title, properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Backdrop;


namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DispatchOrderStatusReport : SfBackdropPage
    {
        public DispatchOrderStatusReport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read of the property returns a new DataTemplate that calls the factory once per
        /// cell created.
        /// </summary>
        public DataTemplate NameCellTemplate => new DataTemplate(CreateNameCell);

        public DataTemplate ImageTitleCellTemplate => new DataTemplate(CreateImageTitleCell);

        private static object CreateNameCell()
        {
            var nameValue = new Label
            {
                TextColor = Color.Black,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // The path is resolved against the row's item; if it has no Name property, the label
            // stays empty and no exception is thrown.
            nameValue.SetBinding(Label.TextProperty, "Name");

            var stack = new StackLayout
            {
                Padding = new Thickness(5, 0, 0, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(222, 222, 222)
            };
            stack.Children.Add(nameValue);

            // Fixes the row at 25 units tall, so the grey stack fills a thin header-like strip.
            return new ViewCell
            {
                Height = 25,
                View = stack
            };
        }

        private static object CreateImageTitleCell()
        {
            Grid grdList = new Grid
            {
                HeightRequest = 50

            };
            // 40 units fits the icon exactly: 10 left margin plus 30 width; the star column below
            // takes all remaining width.
            grdList.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grdList.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            Image reportassign = new Image
            {
                Margin = new Thickness(10, 7, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 30,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };
            reportassign.SetBinding(Image.SourceProperty, "Image");
            Grid.SetColumn(reportassign, 0);
            grdList.Children.Add(reportassign);

            Label lblVwDispatchCode = new Label
            {
                Margin = new Thickness(10, 5, 0, 0),
                FontSize = 16,
                TextColor = Color.Black
            };
            // Title goes in column 1, to the right of the icon.
            lblVwDispatchCode.SetBinding(Label.TextProperty, "Title");
            Grid.SetColumn(lblVwDispatchCode, 1);

            grdList.Children.Add(lblVwDispatchCode);

            // Unlike the name cell, no Height is set here; the grid only requests 50.
            return new ViewCell
            {
                View = grdList
            };
        }
    }
}
