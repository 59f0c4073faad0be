/*
 * Builds the collection page in code: a drawer with a title bar, hidden customer details, a form
 * and a grouped menu.
 */
using System.Collections.Generic;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ralveTro.Views
{
    public partial class DataForm : ContentPage
    {
        /// <summary>
        /// Assigns Content only at the end, after every view, binding and handler is attached.
        /// </summary>
        private void InitializeComponent()
        {
            var red = Color.FromRgb(192, 13, 13);
            var lightGrey = Color.FromRgb(240, 241, 241);
            var white = Color.FromRgb(255, 255, 255);

            var textSize = new OnPlatform<double>();
            textSize.Platforms.Add(new On { Platform = new List<string> { "iOS", "UWP" }, Value = "12" });
            textSize.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "13" });
            Resources = new ResourceDictionary();
            Resources.Add("textSize", textSize);

            SetValue(NavigationPage.HasNavigationBarProperty, false);
            SetValue(Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.UseSafeAreaProperty, true);
            BackgroundColor = red;

            navigationDrawer = new SfNavigationDrawer
            {
                BackgroundColor = Color.White,
                DrawerHeaderHeight = 100,
                DrawerFooterHeight = 40,
                Transition = Transition.SlideOnTop
            };

            // Main content
            mainContentView = new Grid
            {
                BackgroundColor = Color.White,
                RowSpacing = 0,
                Padding = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition()
                }
            };

            var titleBar = new StackLayout
            {
                BackgroundColor = red,
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 50
            };

            hamburgerButton = new SfButton
            {
                ImageWidth = 50,
                HeightRequest = 50,
                WidthRequest = 50,
                BackgroundColor = red,
                HorizontalOptions = LayoutOptions.Start,
                ShowIcon = true,
                ImageSource = "menu.png"
            };
            hamburgerButton.Clicked += hamburgerButton_Clicked;
            titleBar.Children.Add(hamburgerButton);

            titleBar.Children.Add(new Image
            {
                HeightRequest = 50,
                Source = "iblogonewnew.png",
                Aspect = Aspect.AspectFit
            });

            titleBar.Children.Add(new Label
            {
                Text = "Details:",
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });

            var detailsSwitch = new Switch
            {
                IsToggled = false,
                OnColor = Color.GreenYellow,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            detailsSwitch.Toggled += Switch_Toggled;
            titleBar.Children.Add(detailsSwitch);

            mainContentView.Children.Add(titleBar);

            // Customer details
            custDetails = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(custDetails, 1);

            var detailsGrid = new Grid
            {
                Padding = new Thickness(5),
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                }
            };
            for (int i = 0; i < 7; i++)
            {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            void Place(Grid grid, View view, int row, int column = 0, int columnSpan = 1)
            {
                Grid.SetRow(view, row);
                Grid.SetColumn(view, column);
                Grid.SetColumnSpan(view, columnSpan);
                grid.Children.Add(view);
            }

            for (int row = 0; row < 7; row++)
            {
                Place(detailsGrid, new BoxView
                {
                    Color = row % 2 == 0 ? lightGrey : white,
                    HeightRequest = row == 0 ? 50 : 40
                }, row, 0, 3);
            }

            Label CaptionLabel(string text) => new Label
            {
                Margin = new Thickness(20, 0),
                Text = text,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            Label ColonLabel() => new Label
            {
                Margin = new Thickness(0, 0),
                Text = ":",
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };

            Label ValueLabel() => new Label
            {
                Margin = new Thickness(10, 0, 10, 0),
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = textSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };

            lblCustomer = new Label
            {
                Margin = new Thickness(20, 0),
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                TextColor = Color.Teal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            Place(detailsGrid, lblCustomer, 0, 0, 3);

            CreditLimit = ValueLabel();
            CreditDays = ValueLabel();
            OutStanding = ValueLabel();
            AvailBalnce = ValueLabel();
            AvgSales = ValueLabel();
            CollectionTrgt = ValueLabel();

            Place(detailsGrid, CaptionLabel("Credit Limit"), 1);
            Place(detailsGrid, ColonLabel(), 1, 1);
            Place(detailsGrid, CreditLimit, 1, 2);

            Place(detailsGrid, CaptionLabel("Credit Days"), 2);
            Place(detailsGrid, ColonLabel(), 2, 1);
            Place(detailsGrid, CreditDays, 2, 2);

            Place(detailsGrid, CaptionLabel("Outstanding Amount(AED)"), 3);
            Place(detailsGrid, ColonLabel(), 3, 1);
            Place(detailsGrid, OutStanding, 3, 2);

            Place(detailsGrid, CaptionLabel("Available Balance(AED)"), 4);
            Place(detailsGrid, ColonLabel(), 4, 1);
            Place(detailsGrid, AvailBalnce, 4, 2);

            Place(detailsGrid, CaptionLabel("Average Sales"), 5);
            Place(detailsGrid, ColonLabel(), 5, 1);
            Place(detailsGrid, AvgSales, 5, 2);

            Place(detailsGrid, CaptionLabel("Collection Target"), 6);
            Place(detailsGrid, ColonLabel(), 6, 1);
            Place(detailsGrid, CollectionTrgt, 6, 2);

            custDetails.Children.Add(detailsGrid);
            mainContentView.Children.Add(custDetails);

            // Collection form
            var formScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                MinimumHeightRequest = 500
            };
            Grid.SetRow(formScroll, 2);

            var formGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8)
            };
            for (int i = 0; i < 14; i++)
            {
                formGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            SfTextInputLayout InputLayout(string hint, View input) => new SfTextInputLayout
            {
                ReserveSpaceForAssistiveLabels = false,
                ContainerType = ContainerType.Filled,
                OutlineCornerRadius = 8,
                Hint = hint,
                ContainerBackgroundColor = white,
                InputView = input
            };

            collectionFeedback = new SfAutoComplete
            {
                DropDownItemHeight = 45,
                ShowBorder = false,
                ShowSuggestionsOnFocus = true,
                Watermark = "Collection Feedback",
                DisplayMemberPath = "Feedback",
                SelectedValuePath = "FeedbackId"
            };
            collectionFeedback.SelectionChanged += Feedback_SelectionChanged;
            var feedbackBorder = new SfBorder
            {
                BorderColor = Color.Gray,
                BorderWidth = 1,
                CornerRadius = new Thickness(8),
                HeightRequest = 55,
                Content = collectionFeedback
            };
            Place(formGrid, feedbackBorder, 2);

            var reminderStack = new StackLayout();
            var reminderTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            reminderTap.Tapped += Reminder_Clicked;
            reminderStack.GestureRecognizers.Add(reminderTap);
            reminderOn = new Entry
            {
                BackgroundColor = Color.Transparent,
                IsEnabled = false
            };
            reminderOnstk = InputLayout("Reminder On", reminderOn);
            reminderStack.Children.Add(reminderOnstk);
            Place(formGrid, reminderStack, 3);

            chequeAmont = new Entry
            {
                BackgroundColor = Color.Transparent,
                Keyboard = Keyboard.Numeric
            };
            checkAmountstk = InputLayout("Cheque Amount", chequeAmont);
            checkAmountstk.IsVisible = false;
            Place(formGrid, checkAmountstk, 4);

            receiptNo = new Entry { BackgroundColor = Color.Transparent };
            receiptNostk = InputLayout("Receipt Nos", receiptNo);
            receiptNostk.IsVisible = false;
            Place(formGrid, receiptNostk, 5);

            expectedValue = new Entry
            {
                BackgroundColor = Color.Transparent,
                Keyboard = Keyboard.Numeric
            };
            expectedValuestk = InputLayout("Expected Value", expectedValue);
            expectedValuestk.IsVisible = false;
            Place(formGrid, expectedValuestk, 6);

            pdcCdc = new SfRadioGroup
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal
            };
            pdc = new SfRadioButton { Text = "PDC" };
            pdcCdc.Children.Add(pdc);
            cdc = new SfRadioButton { Text = "CDC" };
            pdcCdc.Children.Add(cdc);
            Place(formGrid, pdcCdc, 7);

            otherFeedback = new Entry { BackgroundColor = Color.Transparent };
            otherFeedbackstk = InputLayout("Other Feedback", otherFeedback);
            otherFeedbackstk.IsVisible = false;
            Place(formGrid, otherFeedbackstk, 8);

            posExists = new SfRadioGroup { Orientation = StackOrientation.Horizontal };
            no = new SfRadioButton
            {
                Text = "POS Not Exists",
                IsChecked = true
            };
            no.StateChanged += No_StateChanged;
            posExists.Children.Add(no);
            yes = new SfRadioButton { Text = "POS Exists" };
            yes.StateChanged += Yes_StateChanged;
            posExists.Children.Add(yes);
            Place(formGrid, posExists, 9);

            posRemarks = new Entry { BackgroundColor = Color.Transparent };
            posRemarksStk = InputLayout("POS Remarks", posRemarks);
            posRemarksStk.IsVisible = true;
            Place(formGrid, posRemarksStk, 10);

            Button ActionButton(string text) => new Button
            {
                Text = text,
                TextColor = Color.White,
                BorderWidth = 0,
                BorderColor = Color.White,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = red
            };

            btnPicCapture = ActionButton("Take Picture");
            btnPicCapture.IsVisible = false;
            btnPicCapture.Clicked += BtnPicCapture_Clicked;
            Place(formGrid, btnPicCapture, 10);

            paymentTerms = new SfAutoComplete
            {
                DropDownItemHeight = 45,
                ShowBorder = false,
                ShowSuggestionsOnFocus = true,
                Watermark = "Payment Terms",
                DisplayMemberPath = "Item"
            };
            brdTerms = new SfBorder
            {
                BorderColor = Color.Gray,
                BorderWidth = 1,
                CornerRadius = new Thickness(8),
                HeightRequest = 55,
                Content = paymentTerms
            };
            Place(formGrid, brdTerms, 11);

            siteName = new Entry { BackgroundColor = Color.Transparent };
            siteNamestk = InputLayout("Site Name", siteName);
            Place(formGrid, siteNamestk, 12);

            lpoNo = new Entry { BackgroundColor = Color.Transparent };
            lpoNostk = InputLayout("LPO No", lpoNo);
            Place(formGrid, lpoNostk, 13);

            formScroll.Content = formGrid;
            mainContentView.Children.Add(formScroll);

            var pageLayout = new StackLayout();
            pageLayout.Children.Add(mainContentView);

            var actionBar = new StackLayout
            {
                VerticalOptions = LayoutOptions.EndAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            btnAddItems = ActionButton("Add Items");
            btnAddItems.Clicked += BtnAddItems_Clicked;
            actionBar.Children.Add(btnAddItems);

            btnEndSession = ActionButton("End Session");
            btnEndSession.Clicked += BtnEndSession_Clicked;
            actionBar.Children.Add(btnEndSession);

            pageLayout.Children.Add(actionBar);
            navigationDrawer.ContentView = pageLayout;

            // Drawer header
            var drawerHeader = new Grid
            {
                BackgroundColor = red,
                RowDefinitions =
                {
                    new RowDefinition { Height = 50 },
                    new RowDefinition { Height = 50 }
                }
            };

            greetingLbl = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 20,
                TextColor = Color.White
            };
            Place(drawerHeader, greetingLbl, 0);

            var logoutButton = new Button
            {
                Text = "Log Out",
                CornerRadius = 0,
                TextColor = Color.Black,
                FontSize = 18,
                BorderWidth = 0,
                BackgroundColor = Color.Silver,
                BorderColor = Color.Silver,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            logoutButton.Clicked += Logout_Clicked;
            Place(drawerHeader, logoutButton, 1);

            navigationDrawer.DrawerHeaderView = drawerHeader;

            // Drawer menu
            listView = new ListView
            {
                BackgroundColor = Color.White,
                IsGroupingEnabled = true,
                GroupDisplayBinding = new Binding("Name")
            };
            listView.SetBinding(ListView.ItemsSourceProperty, "MenuItems");
            listView.SetBinding(ListView.SelectedItemProperty, "SelectedMenuItem");

            var groupHeaderTemplate = new DataTemplate();
            var groupHeaderLoader = new GroupHeaderTemplateLoader
            {
                parentValues = new object[] { groupHeaderTemplate, listView, navigationDrawer, this },
                root = this
            };
            ((IDataTemplate)groupHeaderTemplate).LoadTemplate = groupHeaderLoader.LoadDataTemplate;
            listView.GroupHeaderTemplate = groupHeaderTemplate;

            var itemTemplate = new DataTemplate();
            var itemLoader = new MenuItemTemplateLoader
            {
                parentValues = new object[] { itemTemplate, listView, navigationDrawer, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemLoader.LoadDataTemplate;
            listView.ItemTemplate = itemTemplate;

            navigationDrawer.DrawerContentView = listView;

            Content = navigationDrawer;
        }
    }
}
