/*
 * Shows a list of pending orders and lets the user open one by tapping a button in its row. The
 * constructor sets an ageing view model as the page's binding context. Every time the page
 * appears, it builds a new order view model, points the list at that model's items and shows an
 * info alert. A row's button reads two labels from its own layout, stores the first one's text in
 * GeneralUrls.CustomerId and opens the details page with the second one's number.
 */
using System;
using ralveTro.Utils;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyOrders : ContentPage
    {
        MyOrderViewModal viewmodal;
        int custType;
        AgeingViewModal vm;
        public MyOrders()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;

            InitializeComponent();
            try
            {
                // If building the greeting throws, the error is ignored and the label keeps its
                // XAML text.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception)
            {

            }
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // A new model is built each time, so the list is rebound whenever the page is shown
            // again, including on return from the details page.
            viewmodal = new MyOrderViewModal();
            ItemsListView.ItemsSource = viewmodal.Items;
            await DisplayAlert("Info", "Pending orders are those orders which are not synchronized to focus but saved in your phone for some reason.You can edit and synchronize the order here.Please check your internet connection before you proceed.If it is due to internet connection,turn on internet and recheck the pending orders after two minutes before you synchronize.", "Ok");
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }

        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            Application.Current.MainPage = new MainPage();
        }

        void Customer_SelectionChanged(System.Object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

        }

        void Handle_Clicked(System.Object sender, System.EventArgs e)
        {
            // This depends on the row template. The button's parent must be a Grid whose first
            // child is a StackLayout, holding the customer-id label and then the id label.
            // Changing the template breaks these casts.
            var detailsLayout = (StackLayout)((Grid)((Button)sender).Parent).Children[0];
            Label custid_, idLabel;
            custid_= (Label)detailsLayout.Children[0];
            idLabel = (Label)detailsLayout.Children[1];
            GeneralUrls.CustomerId = custid_.Text;

            // Convert.ToInt32 throws a FormatException on text that isn't a number, so the second
            // label must hold an integer.
            Navigation.PushAsync(new CustomerDetails(Convert.ToInt32(idLabel.Text)));
        }
    }
}
