/*
 * Modal page that previews a picked media file and, on save, posts it as multipart form data to
 * the service's Uploads endpoint. After the server answers OK, the page appends the file's bare
 * name followed by "||" to POSDocPath of the sales visit header with the given id. It disposes the
 * file and closes only when that update changes a row. Cancel closes the page without uploading. A
 * loading dialog covers the whole save, and failures are shown as alerts.
 */
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewPicture : ContentPage
    {
        MediaFile _mediaFile;
        int SalesId;
        public ViewPicture(MediaFile file, int salesId)
        {
            InitializeComponent();
            _mediaFile = file;
            SalesId = salesId;

            ((Image)this.FindByName("imgPicture")).Source = ImageSource.FromStream(() =>
            {
                // The image source calls this factory each time it loads, and each call opens a
                // new stream from the file.
                var stream = file.GetStream();

                return stream;
            });

        }


        private async void BtnCancel_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void BtnSave_Clicked(object sender, EventArgs e)
        {
            UserDialogs.Instance.ShowLoading("Please wait...");

            try
            {
                MultipartFormDataContent multiContent = new MultipartFormDataContent();
                // The part is named "file" and carries the file's full path, in quotes, as its
                // file name.
                multiContent.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", "\"" + this._mediaFile.Path + "\"");

                HttpClient httpClient = new HttpClient();
                string URL = GeneralUrls.service_domain + "api/Uploads";

                var response = await httpClient.PostAsync(URL, multiContent);

                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // This keeps only the last segment of the path under either separator and
                    // strips all whitespace; for example, "/a/b/IMG 01.jpg" becomes "IMG01.jpg||".
                    // POSDocPath therefore grows as names that each end in "||".
                    string Img = Regex.Replace(this._mediaFile.Path.Split('\\').LastOrDefault().Split('/').LastOrDefault(), @"\s+", "") + "||";
                    using (var conn = new SQLite.SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<SalesVisitHeaderData>();
                        List<SalesVisitHeaderData> model = conn.Query<SalesVisitHeaderData>("select POSDocPath from SalesVisitHeaderData where Id=?", SalesId);
                        // If no row has this id, model[0] throws into the catch; a null POSDocPath
                        // concatenates as empty.
                        string posDocPath = model[0].POSDocPath + Img;
                        var result = conn.Execute("Update SalesVisitHeaderData set POSDocPath=? where Id=?", posDocPath, SalesId);

                        // When no row is updated, the page stays open with no message and only the
                        // loading dialog is hidden.
                        if (result > 0)
                        {
                            _mediaFile.Dispose();
                            await DisplayAlert("Image Upload", "Image saved successfully", "Ok");
                            await Navigation.PopModalAsync();
                        }
                    }
                }
                else
                {
                    await DisplayAlert("Image Upload", "Something went wrong.Please try again", "Ok");
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Image Upload", "Something went wrong.Please try again", "Ok");
                UserDialogs.Instance.HideLoading();

            }

            // This is reached on every path, because the catch does not rethrow.
            UserDialogs.Instance.HideLoading();

        }
    }
}
