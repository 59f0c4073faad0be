/*
 * Code-behind handlers for the data-entry page, reacting to controls on it. A switch fills and
 * shows a customer summary panel loaded for the current SalesId, or hides it. Two check-style
 * buttons swap between a remarks entry and a photo button. The photo button takes a camera picture
 * and opens it, together with SalesId, in a modal ViewPicture page.
 */
using ralveTro.Utils;
using ralveTro.ViewModal;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.XForms.Buttons;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    public partial class DataForm : ContentPage
    {
        private void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            // A bool's ToString gives "True" or "False", so this branch runs only when the switch
            // is turned on.
            if (e.Value.ToString().Equals("True"))
            {
                // A new view model is built for SalesId on each switch-on, and only its first item
                // is read, so Items must have at least one entry or Items[0] throws.
                custDetailsViewModal = new CustomerDetailsViewModal(SalesId);
                lblCustomer.Text = custDetailsViewModal.Items[0].Customer;
                CreditLimit.Text = Convert.ToDouble(custDetailsViewModal.Items[0].CreditLimit == null ? "0.00" : (custDetailsViewModal.Items[0].CreditLimit)).ToString("0,0.0");
                CreditDays.Text = custDetailsViewModal.Items[0].CreditDays;
                OutStanding.Text = Convert.ToDouble(custDetailsViewModal.Items[0].TotalOutstanding == null ? "0.00" : (custDetailsViewModal.Items[0].TotalOutstanding)).ToString("0,0.0");
                AvailBalnce.Text = Convert.ToDouble(custDetailsViewModal.Items[0].AvblBalance == null ? "0.00" : (custDetailsViewModal.Items[0].AvblBalance)).ToString("0,0.0");
                AvgSales.Text = Convert.ToDouble(custDetailsViewModal.Items[0].AverageSales == null ? "0.00" : (custDetailsViewModal.Items[0].AverageSales)).ToString("0,0.0");
                CollectionTrgt.Text = Convert.ToDouble(custDetailsViewModal.Items[0].CollectionTarget == null ? "0.00" : (custDetailsViewModal.Items[0].CollectionTarget)).ToString("0,0.0");

                custDetails.IsVisible = true;
            }
            else
            {
                custDetails.IsVisible = false;
            }
        }

        private void No_StateChanged(object sender, StateChangedEventArgs e)
        {
            // Only a change to checked acts. Unchecking, or a null state, leaves both panels as
            // they are.
            if (e.IsChecked != null)
            {
                if ((bool)e.IsChecked == true)
                {
                    posRemarksStk.IsVisible = true;
                    btnPicCapture.IsVisible = false;
                }
            }
        }

        private void Yes_StateChanged(object sender, Syncfusion.XForms.Buttons.StateChangedEventArgs e)
        {
            if (e.IsChecked != null)
            {
                if ((bool)e.IsChecked == true)
                {
                    // Clearing the text stops an earlier "no" remark from staying in the entry
                    // while it is hidden.
                    posRemarks.Text = "";
                    posRemarksStk.IsVisible = false;
                    btnPicCapture.IsVisible = true;
                }
            }
        }

        private async void BtnPicCapture_Clicked(object sender, EventArgs e)
        {
            try
            {
                    // The handler stops early on devices that lack a camera or cannot take photos.
                    if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                    {
                        await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                        return;
                    }

                    string currentTime = DateTime.Now.ToString();
                    // Slashes, colons and hyphens become underscores so the timestamp can go in a
                    // file name. Spaces are kept.
                    currentTime = currentTime.Replace("/", "_");
                    currentTime = currentTime.Replace(":", "_");
                    currentTime = currentTime.Replace("-", "_");

                        var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
                        {
                            PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                            Directory = "QUALADEXPortal",
                            Name = currentTime + "_" + GeneralUrls.CustomerId + ".jpg"
                        });

                    // A null result means no photo came back, so nothing opens.
                    if (file == null)
                        return;
                    await Navigation.PushModalAsync(new ViewPicture(file, SalesId));

            }
            catch (Exception)
            {
                // Any exception in the capture or navigation steps ends in this one generic alert.
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
    }
}
