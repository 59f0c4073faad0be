/*
 * A page whose button opens the app's store listing, picking the store from the platform the app
 * runs on; it keeps no state.
 */
using Plugin.DownloadManager;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateApp : ContentPage
    {
        public UpdateApp()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Only iOS and Android are matched, so a click on any other platform does nothing.
            if (Device.RuntimePlatform == "iOS")
            {
                Device.OpenUri(new Uri("https://apps.apple.com/app/sales-order-app/id0000000000"));
            }
            else if (Device.RuntimePlatform == "Android")
            {
                Device.OpenUri(new Uri("https://play.google.com/store/apps/details?id=com.example.salesorder&hl=en"));
            }
        }
    }
}
