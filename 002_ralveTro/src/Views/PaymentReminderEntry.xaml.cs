/*
 * Records payment-collection feedback for one follow-up customer row and posts it to a server as a
 * visit header. The constructor loads feedback options from the local SQLite FeedBack table into
 * the picker. Choosing an option shows or hides input rows, and the reminder button fills the date
 * field. Saving reads the customer row by the id given to the constructor, checks the inputs
 * against the chosen option, gets a location and posts JSON. When the server reports success it
 * marks the local row updated and closes the modal page.
 */
using Acr.UserDialogs;
using ralveTro.Utils;
using ralveTro.ViewModal;
using Newtonsoft.Json;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.Modal;
using SQLite;
using System.Linq;
using System.Collections.ObjectModel;
using static ralveTro.Utils.GeneralUrls;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentReminderEntry : ContentPage
    {
        /// <summary>
        /// Bound as the picker's data source, so the picker's SelectedIndex points at the same
        /// element in this list; both the selection handler and the save path rely on that.
        /// </summary>
        public List<FeedBack> FeedbackData { get; set; }
        /// <summary>
        /// Filled during save from a query by reminderId; element 0 supplies the customer and
        /// credit figures for the posted header. An empty result makes reminders[0] throw, which
        /// the save method's catch turns into the generic error alert.
        /// </summary>
        public List<GetQuickFollowupCustomers> reminders = new List<GetQuickFollowupCustomers>();
        private HttpClient client = new HttpClient();
        /// <summary>
        /// Row Id in the GetQuickFollowupCustomers table: the save path reads this row and then
        /// sets its UpdatedStatus.
        /// </summary>
        string reminderId;
        public PaymentReminderEntry(string CustId)
        {
            InitializeComponent();
            reminderId = CustId;
            getFeedbackData();
        }
        /// <summary>
        /// CreateTable runs first so the query does not fail when the table does not exist yet. Any
        /// exception is swallowed, which leaves FeedbackData as it was and the picker without
        /// items.
        /// </summary>
        void getFeedbackData()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<FeedBack>();
                    FeedbackData = new List<FeedBack>();
                    FeedbackData = conn.Table<FeedBack>().ToList();
                    collectionFeedback.DataSource = FeedbackData;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Closes this modal page without saving anything.
        /// </summary>
        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Lets the user pick a reminder date that is not in the past and writes it to reminderOn
        /// as yyyy-MM-dd. Cancelling the prompt clears the field, which the save checks for some
        /// options treat as a missing date.
        /// </summary>
        private async void Reminder_Clicked(object sender, EventArgs e)
        {
            try
            {
                DateTime reminderDate = DateTime.Now;
                var date = await UserDialogs.Instance.DatePromptAsync("", DateTime.Now);
                if (date.Ok)
                {
                    // The short-date round trip drops the time of day, so both sides compare as
                    // midnight values. For example, picking today at 15:00 compares equal to today
                    // at midnight and is accepted.
                    reminderDate = Convert.ToDateTime(date.SelectedDate.ToShortDateString());
                    if (reminderDate >= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                        reminderOn.Text = string.Format("{0:yyyy-MM-dd}", reminderDate);
                    else
                    {
                        // The field keeps its earlier value when a past date is rejected.
                        await DisplayAlert("Alert", "Can't select date less than current date", "Ok");
                        return;
                    }
                }
                else
                {
                    reminderOn.Text = "";
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Sets which rows are visible from the picked option's exact text. The three checks run in
        /// order, and later ones can turn reminderOnstk back on, so reordering them changes the
        /// result. Amount Collected hides the reminder row. Check will be ready on adds the
        /// expected value and PDC/CDC rows. Others adds the free-text row. Any other option shows
        /// only the reminder row. The cheque amount and receipt number rows stay hidden in every
        /// branch.
        /// </summary>
        private void Feedback_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                int feedbackIndex = collectionFeedback.SelectedIndex;
                if (feedbackIndex >= 0)
                {
                    FeedBack feedback = FeedbackData[feedbackIndex];
                    if (feedback.Feedback.Equals("Amount Collected"))
                    {
                        checkAmountstk.IsVisible = false;
                        receiptNostk.IsVisible = false;
                        reminderOnstk.IsVisible = false;
                    }
                    else
                    {
                        checkAmountstk.IsVisible = false;
                        receiptNostk.IsVisible = false;
                        reminderOnstk.IsVisible = true;
                    }
                    if (feedback.Feedback.Equals("Check will be ready on"))
                    {
                        expectedValuestk.IsVisible = true;
                        pdcCdc.IsVisible = true;
                        reminderOnstk.IsVisible = true;
                    }
                    else
                    {
                        expectedValuestk.IsVisible = false;
                        pdcCdc.IsVisible = false;
                    }
                    if (feedback.Feedback.Equals("Others"))
                    {
                        otherFeedbackstk.IsVisible = true;
                        reminderOnstk.IsVisible = true;
                    }
                    else
                    {
                        otherFeedbackstk.IsVisible = false;
                    }
                }
                else
                {
                    checkAmountstk.IsVisible = false;
                    receiptNostk.IsVisible = false;
                    reminderOnstk.IsVisible = true;
                    expectedValuestk.IsVisible = false;
                    pdcCdc.IsVisible = false;
                    otherFeedbackstk.IsVisible = false;
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void BtnUpdates_Clicked(object sender, EventArgs e)
        {
            endSession();
        }
        /// <summary>
        /// Runs after a yes/no confirmation. Every early return and the catch hide the loading
        /// dialog. If the server does not report success, or the update touches no row, the dialog
        /// is hidden and the page stays open without a message.
        /// </summary>
        private async void endSession()
        {
            if (await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig { Message = "Are you sure want to save feedback?", OkText = "Yes", CancelText = "No" }))
            {
                try
                {
                    UserDialogs.Instance.ShowLoading("Saving...");
                    var feedbackId = "00000000-0000-0000-0000-000000000000|0";
                    var feedbackValue = "";
                    string pdcCdcValue = "";
                    string posExistsValue = "";
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        conn.CreateTable<GetQuickFollowupCustomers>();
                        reminders = conn.Query<GetQuickFollowupCustomers>("Select * from GetQuickFollowupCustomers where Id=?", reminderId);
                    }
                    if (Convert.ToDouble(reminders[0].CollectionTarget, CultureInfo.InvariantCulture) > 0)
                    {
                        if (collectionFeedback.SelectedItem == null || collectionFeedback.SelectedItem.Equals(""))
                        {
                            await DisplayAlert("Alert", "Collection feedback is mandatory", "Ok");
                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }
                    // A valid index replaces the default id and text. With no selection,
                    // feedbackValue stays empty, so neither option-specific check below applies.
                    int feedbackIndex = collectionFeedback.SelectedIndex;
                    if (feedbackIndex >= 0)
                    {
                        FeedBack currentFeedback = FeedbackData[feedbackIndex];
                        feedbackId = currentFeedback.FeedbackId;
                        feedbackValue = currentFeedback.Feedback;
                    }
                    var reminderOnTxt = reminderOn.Text ?? "";
                    var chequeAmountTxt = chequeAmont.Text ?? "";
                    var receiptNoTxt = receiptNo.Text ?? "";
                    // A null text becomes "0.00", which the check-ready validation treats as no
                    // amount entered.
                    var expectedValueTxt = expectedValue.Text ?? "0.00";
                    if (pdc.IsChecked == true)
                    {
                        pdcCdcValue = "0";
                    }
                    // This check runs after the PDC one, so if both boxes are ticked the value is
                    // "1".
                    if (cdc.IsChecked == true)
                    {
                        pdcCdcValue = "1";
                    }
                    var otherFeedbackTxt = otherFeedback.Text ?? "";
                    if (feedbackValue.Equals("Check will be ready on"))
                    {
                        if (expectedValueTxt.Equals("0.00") || reminderOnTxt == null || reminderOnTxt.Equals("") || pdcCdcValue.Equals(""))
                        {
                            await DisplayAlert("Alert", "Please enter Expected Amount,Reminder Date and Select PDC/CDC", "Ok");
                            UserDialogs.Instance.HideLoading();
                            return;
                        }

                    }
                    else if (feedbackValue.Equals("Others"))
                    {
                        if (otherFeedbackTxt.Equals("") || reminderOnTxt == null || reminderOnTxt.Equals(""))
                        {
                            await DisplayAlert("Alert", "Please enter feedback details and collection followup date", "Ok");
                            UserDialogs.Instance.HideLoading();
                            return;
                        }
                    }
                    // Location comes from the last known fix first. If there is none and the
                    // platform supports geolocation, the user must have it available and enabled,
                    // or the save stops. A fresh fix is then requested with a 20 second timeout,
                    // and a failure there is swallowed. Unsupported platforms and failed fixes
                    // keep "0.00,0.00".
                    posExistsValue = "false";
                    var postn = "0.00,0.00";
                    var locator = CrossGeolocator.Current;
                    locator.DesiredAccuracy = 50;
                    var position = await locator.GetLastKnownLocationAsync();
                    if (position == null)
                    {
                        postn = "0.00,0.00";
                        if (CrossGeolocator.IsSupported)
                        {
                            if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
                            {
                                await DisplayAlert("Location Alert", "To continue booking,please enable GPS", "Ok");
                                UserDialogs.Instance.HideLoading();
                                return;
                            }
                            try
                            {
                                position = await locator.GetPositionAsync(TimeSpan.FromSeconds(20), null, true);
                                // Longitude comes before latitude, and invariant formatting keeps
                                // '.' as the decimal separator so the comma only separates the two
                                // values.
                                postn = position.Longitude.ToString(CultureInfo.InvariantCulture) + "," + position.Latitude.ToString(CultureInfo.InvariantCulture);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    else
                    {
                        postn = position.Longitude.ToString(CultureInfo.InvariantCulture) + "," + position.Latitude.ToString(CultureInfo.InvariantCulture);
                    }
                    var visitId = Guid.NewGuid();
                    var version = new Version(DependencyService.Get<IAppVersionAndBuild>().GetVersionNumber());
                    // Session start and end carry the same moment because the visit is created and
                    // closed in one step. The visit and plan ids are filled in here instead of
                    // being read from an earlier session.
                    var visitHeader = new PostData()
                    {
                        VisitId = visitId.ToString(),
                        SalesmanId = LogSalesManId,
                        CustomerId = reminders[0].CustomerId,
                        IsPOSExists = posExistsValue,
                        POSDocPath = "",
                        SessionStartOn = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        PaymentRemarks = otherFeedbackTxt,
                        PaymentReminderOn = reminderOnTxt,
                        PositionCoordinates = postn,
                        VisitType = "1",
                        SalesPlanId = "00000000-0000-0000-0000-000000000000",
                        RoutePlanId = "00000000-0000-0000-0000-000000000000",
                        CreditLimit = reminders[0].CreditLimit,
                        CreditDays = reminders[0].CreditDays,
                        OutstandingAmount = reminders[0].TotalOutstanding,
                        AvailableBalance = reminders[0].AvblBalance,
                        AverageSales = "0",
                        CollectionTarget = reminders[0].CollectionTarget,
                        ListType = "2",
                        CompanyType = LogCType,
                        SessionEndOn = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        FeedbackId = feedbackId.Remove(feedbackId.Length - 2),
                        ExpectedValue = expectedValueTxt,
                        ChequeType = pdcCdcValue,
                        POSRemarks = "",
                        DeviceType = Xamarin.Essentials.DeviceInfo.Idiom.ToString(),
                        DeviceOSVersion = Xamarin.Essentials.DeviceInfo.Version.ToString(),
                        AppVersion = version.ToString()
                    };
                    // FeedbackId is sent with its last two characters removed; for example, the
                    // default value loses its trailing "|0".
                    var postVisitJson = JsonConvert.SerializeObject(visitHeader);
                    var content = new StringContent(postVisitJson, Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(create_sales_visit_header_url, content);
                    if (response.IsSuccessStatusCode)
                    {
                        var readResponse = response.Content.ReadAsStringAsync().Result.ToString();
                        var headerResult = JsonConvert.DeserializeObject<CreateSalesVisitHeader>(readResponse);
                        // The response wraps a JSON string inside a JSON object, so the inner
                        // string is deserialized a second time into a list of results.
                        var getHeaderDetails = JsonConvert.DeserializeObject<List<CreateSalesHeaderDetails>>(headerResult.CreateSalesVisitHeaderResult);
                        var headerDetails = new CreateSalesHeaderDetails();
                        headerDetails.isSuccess = "false";
                        // Only the last element's values are kept. An empty list leaves isSuccess
                        // as "false", so nothing is written locally.
                        foreach (var header in getHeaderDetails)
                        {
                            headerDetails.isSuccess = header.isSuccess;
                            headerDetails.VisitId = header.VisitId;
                        }
                        if (headerDetails.isSuccess.Contains("true"))
                        {
                            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                            {
                                conn.CreateTable<GetQuickFollowupCustomers>();
                                // The page closes only after the local row has been marked
                                // updated; zero affected rows leaves it open.
                                if (conn.Execute("Update GetQuickFollowupCustomers set UpdatedStatus=1 where Id=?", reminderId) > 0)
                                {
                                    await DisplayAlert("Alert", "Successfully saved feedback", "Ok");
                                    await Navigation.PopModalAsync();
                                }
                            }

                        }
                    }
                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception e)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                }
            }
        }


    }
}
