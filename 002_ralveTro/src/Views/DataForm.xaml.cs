/*
 * Records the closing details of one sales visit, which is identified by the integer id of its
 * SalesVisitHeaderData row in the local SQLite database. The constructor loads the feedback
 * options and two fixed payment terms. It then decides which controls are visible from the visit's
 * block flags and its VisitType. Choosing a collection feedback changes which follow-up fields are
 * shown. Ending the session validates the form, writes the answers to the visit row, marks the row
 * closed, uploads and returns to the dashboard. Adding items validates the same fields plus a
 * payment term, saves them without closing the visit, rewrites the pending SODetails header for
 * the visit and opens the cart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using SQLite;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.SfBackdrop.XForms;
using Acr.UserDialogs;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataForm : ContentPage
    {
        /// <summary>
        /// Rows of the FeedBack table in table order. This list is the data source of
        /// collectionFeedback, so the control's SelectedIndex is used directly as an index into it
        /// by the selection handler and both buttons.
        /// </summary>
        public List<FeedBack> FeedbackData { get; set; }
        /// <summary>
        /// Filled by AddItemButtonVisible with only the Id and VisitType of this visit's row.
        /// </summary>
        public List<SalesVisitHeaderData> CustomerData { get; set; }

        /// <summary>
        /// Backing list of the paymentTerms control, so a selected index j maps to paymentTerm[j]:
        /// index 0 is Cash (1) and index 1 is Credit (2).
        /// </summary>
        private List<PaymentTerms> paymentTerm;
        GetServerDatas _datas = new GetServerDatas();
        /// <summary>
        /// Id of this visit's SalesVisitHeaderData row. Every query here filters on it, and it is
        /// also stored as the SOId of the order header.
        /// </summary>
        private int SalesId;
        private string custName = "";

        private CustomerDetailsViewModal custDetailsViewModal;
        private ralveTro.ViewModal.ReportFilterViewModals.AgeingViewModal vm;

        /// <summary>
        /// The binding context is set before InitializeComponent, and the named controls are only
        /// touched after it. An exception while loading feedback or filling the payment terms is
        /// swallowed, and the visibility checks below still run.
        /// </summary>
        public DataForm(int Ids)
        {
            vm = new ralveTro.ViewModal.ReportFilterViewModals.AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;

            InitializeComponent();

            try
            {
                greetingLbl.Text = ralveTro.ViewModal.GreetingsViewModal.setLabel();
                SalesId = Ids;

                getFeedbackData();
                paymentTerm = new List<PaymentTerms>();
                {
                    // These Value numbers are what BtnAddItems_Clicked stores as the PaymentTerms
                    // string, "1" or "2".
                    paymentTerm.Add(new PaymentTerms() { Item = "Cash", Value = 1 });
                    paymentTerm.Add(new PaymentTerms() { Item = "Credit", Value = 2 });
                    paymentTerms.DataSource = paymentTerm;
                };
            }
            catch (Exception ex)
            {
            }

            // hideSales runs here and again inside AddItemButtonVisible for visit types 0 and 2.
            // For any other type, AddItemButtonVisible hides Add Items afterwards whatever
            // hideSales decided.
            hideSales();
            AddItemButtonVisible();
        }

        /// <summary>
        /// Runs three checks in order, and the first match hides Add Items. The first query has no
        /// Id filter, so one row anywhere in the table with the outstanding-customers message and
        /// BlockSales 'true' hides the button for this visit too. Next comes this visit's own
        /// BlockSales flag, then the global SalesManaBlockStatus equal to "2". The button is shown
        /// only when all three checks pass.
        /// </summary>
        private void hideSales()
        {
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
            {
                // CreateTable creates the table when it is absent, so the query also works on a
                // fresh database.
                conn.CreateTable<SalesVisitHeaderData>();
                var collOutStanding = conn.Query<SalesVisitHeaderData>("Select CustomerId from SalesVisitHeaderData where Message like '%of your cash/credit customers have outstanding%' and BlockSales='true'");
                if (collOutStanding.Count > 0)
                {
                    btnAddItems.IsVisible = false;
                }
                else
                {
                    var collStatusWise = conn.Query<SalesVisitHeaderData>("Select Message from SalesVisitHeaderData where Id=" + SalesId.ToString() + " and BlockSales='true'");
                    if (collStatusWise.Count > 0)
                    {
                        btnAddItems.IsVisible = false;
                    }
                    else
                    {
                        if (ralveTro.Utils.GeneralUrls.SalesManaBlockStatus == "2")
                        {
                            btnAddItems.IsVisible = false;
                        }
                        else
                        {
                            btnAddItems.IsVisible = true;
                        }
                    }
                }               
            }
        }

        /// <summary>
        /// Loads every feedback option into FeedbackData and binds it to the picker. On failure the
        /// list may stay unset, and later index lookups then throw inside their own try blocks.
        /// </summary>
        private void getFeedbackData()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<FeedBack>();
                    FeedbackData = new List<FeedBack>();
                    FeedbackData = conn.Table<FeedBack>().ToList();
                    collectionFeedback.DataSource = FeedbackData;
                }
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Uses the visit's VisitType to choose the layout. Types 0 and 2 get the full form: block
        /// checks, payment terms, site name and LPO number. Any other type shows only End Session.
        /// When no row matches, CustomerData[0] throws, the catch swallows it, and the visibility
        /// set by the constructor's hideSales call stays.
        /// </summary>
        private void AddItemButtonVisible()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<SalesVisitHeaderData>();
                    CustomerData = new List<SalesVisitHeaderData>();
                    CustomerData = conn.Query<SalesVisitHeaderData>("Select Id,VisitType from SalesVisitHeaderData where Id=" + SalesId.ToString() + "").ToList();
                    // VisitType goes through Convert.ToInt32, so a non-numeric value throws and is
                    // swallowed like the empty case.
                    if (Convert.ToInt32(CustomerData[0].VisitType) == 0 || Convert.ToInt32(CustomerData[0].VisitType) == 2)
                    {
                        hideSales();
                        btnEndSession.IsVisible = true;
                        brdTerms.IsVisible = true;
                        siteNamestk.IsVisible = true;
                        lpoNostk.IsVisible = true;
                    }
                    else
                    {
                        btnAddItems.IsVisible = false;
                        btnEndSession.IsVisible = true;
                        brdTerms.IsVisible = false;
                        siteNamestk.IsVisible = false;
                        lpoNostk.IsVisible = false;
                    }

                    collectionFeedback.DataSource = FeedbackData;
                }
            }
            catch(Exception ex)
            {
            }
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replacing MainPage discards the whole navigation stack instead of popping back.
            Xamarin.Forms.Application.Current.MainPage = new MainPage();
        }

        void Customer_SelectionChanged(System.Object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

        }

        /// <summary>
        /// Lets the user pick a reminder date no earlier than today. Both dates go through
        /// ToShortDateString and back, which drops the time part, so picking today at any hour
        /// compares as equal and is accepted. Cancelling the prompt clears the field, and an
        /// earlier date leaves the previous text unchanged.
        /// </summary>
        async void Reminder_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                DateTime reminderDate = DateTime.Now;
                var result = await UserDialogs.Instance.DatePromptAsync("", DateTime.Now);
                if (result.Ok)
                {
                    reminderDate = Convert.ToDateTime(result.SelectedDate.ToShortDateString());
                    if (reminderDate >= Convert.ToDateTime(DateTime.Now.ToShortDateString()))
                    {
                        // Stored as yyyy-MM-dd, and the buttons save this text as
                        // PaymentReminderOn.
                        reminderOn.Text = string.Format("{0:yyyy-MM-dd}", reminderDate);
                    }
                    else
                    {
                        await DisplayAlert("Alert", "Can't select date less than current date", "Ok");
                    }
                }
                else
                {
                    reminderOn.Text = "";
                }
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Three separate checks run one after another, so later ones can override reminderOnstk.
        /// For example, "Check will be ready on" first takes the else branch (reminder visible) and
        /// then also shows the expected value and PDC/CDC choice. "Amount Collected" hides the
        /// reminder. Cheque amount and receipt number are hidden in every branch.
        /// </summary>
        void Feedback_SelectionChanged(System.Object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                int i = collectionFeedback.SelectedIndex;
                if (i >= 0)
                {
                    FeedBack feedback = FeedbackData[i];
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
                    // With no selection (index -1), only the reminder field stays visible.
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

        /// <summary>
        /// Asks for confirmation, then validates and closes the visit. Any exception, including a
        /// non-numeric CollectionTarget, ends in the generic alert at the bottom instead of being
        /// swallowed.
        /// </summary>
        async void BtnEndSession_Clicked(System.Object sender, System.EventArgs e)
        {
            var confirm = UserDialogs.Instance;
            if (await confirm.ConfirmAsync(new ConfirmConfig()
            {
                Message = "Are you sure want to end session?",
                OkText = "Yes",
                CancelText = "No",
            }))
            {
                try
                {
                    // Feedback id saved when no feedback is selected.
                    string feedbackId = "00000000-0000-0000-0000-000000000000|0";
                    string feedbackStr = "";
                    string pdcCdcValue = "";
                    string posExistsValue = "";
                    string posRemarksStr = "";
                    // Collection feedback is required only when the collection target parses to a
                    // number greater than zero.
                    if (Convert.ToDouble(ralveTro.Utils.GeneralUrls.CollectionTarget) > 0)
                    {
                        if (collectionFeedback.SelectedItem == null || collectionFeedback.SelectedItem.Equals(""))
                        {
                            await DisplayAlert("Alert", "Collection feedback is mandatory", "Ok");
                            return;
                        }
                    }
                    int i = collectionFeedback.SelectedIndex;
                    if (i >= 0)
                    {
                        FeedBack currentFeedback = FeedbackData[i];
                        feedbackId = currentFeedback.FeedbackId;
                        feedbackStr = currentFeedback.Feedback;
                    }
                    int j = paymentTerms.SelectedIndex;
                    if (j >= 0)
                    {
                        int paymentTermValue = paymentTerm[j].Value;
                        string paymentTermsstr = paymentTermValue.ToString();
                    }
                    string reminderOnTxt = reminderOn.Text;
                    string chequeAmountTxt = chequeAmont.Text;
                    string receiptNoTxt = receiptNo.Text;
                    // Only a null expected value becomes "0.00", and the cheque check below treats
                    // "0.00" as not entered.
                    string expectedValueTxt = expectedValue.Text == null ? "0.00" : expectedValue.Text;
                    // PDC gives "0" and CDC gives "1". If both are checked, CDC wins because it is
                    // checked last. If neither is checked, the value stays "", which fails the
                    // cheque-feedback check.
                    if (pdc.IsChecked == true)
                    {
                        pdcCdcValue = "0";
                    }
                    if (cdc.IsChecked == true)
                    {
                        pdcCdcValue = "1";
                    }
                    string otherFeedbackTxt = otherFeedback.Text == null ? "" : otherFeedback.Text;
                    // Extra fields are required only for these two feedback texts. Any other
                    // feedback passes with what was entered.
                    if (feedbackStr.Equals("Check will be ready on"))
                    {
                        if (expectedValueTxt.Equals("0.00") || reminderOnTxt == null || reminderOnTxt.Equals("") || pdcCdcValue.Equals(""))
                        {
                            await DisplayAlert("Alert", "Please enter Expected Amount,Reminder Date and Select PDC/CDC", "Ok");
                            return;
                        }
                    }
                    else if (feedbackStr.Equals("Others"))
                    {
                        if (otherFeedbackTxt.Equals("") || reminderOnTxt == null || reminderOnTxt.Equals(""))
                        {
                            await DisplayAlert("Alert", "Please enter feedback details and collection followup date", "Ok");
                            return;
                        }
                    }

                    string siteNameTxt = siteName.Text;
                    string lpoNoTxt = lpoNo.Text;

                    // Choosing "no" requires a non-empty POS remark, while "yes" clears the
                    // remark. If neither is checked, both values stay "".
                    if (no.IsChecked == true)
                    {
                        posExistsValue = "false";
                        posRemarksStr = posRemarks.Text;
                        if (posRemarksStr == null)
                        {
                            await DisplayAlert("Alert", "POS remark is mandatory", "Ok");
                            return;
                        }
                        else if (posRemarksStr.Equals(""))
                        {
                            await DisplayAlert("Alert", "POS remark is mandatory", "Ok");
                            return;
                        }
                    }
                    if (yes.IsChecked == true)
                    {
                        posExistsValue = "true";
                        posRemarksStr = "";
                    }

                    // For LogCType "6", a free-text sales feedback is also required. Cancelling
                    // the prompt ends the handler without saving or showing a message.
                    if (ralveTro.Utils.GeneralUrls.LogCType == "6")
                    {
                        var resutl = await UserDialogs.Instance.PromptAsync("Please enter sales feedback", "Sales Feedback", "Confirm", "Cancel");
                        if (resutl.Ok)
                        {
                            string feedbackResult = resutl.Text;
                            if (!string.IsNullOrEmpty(feedbackResult))
                            {
                                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                                {
                                    conn.CreateTable<SalesVisitHeaderData>();
                                    // Closes the visit (IsOpenSession 0, IsVisitClosed 1) and sets
                                    // SyncStatus 1. The ? parameters bind by position, so
                                    // PaymentRemarks receives the other-feedback text and
                                    // SessionEndOn gets the local time as yyyy-MM-dd HH:mm:ss.
                                    string updateQry = "Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,PaymentRemarks=?,PaymentFeedback=?,PaymentReminderOn=?,ExpectedAmount=?,ChequeType=?,IsPOSExists=?,POSRemarks=?,SessionEndOn=?,SalesFeedback=? where Id=" + SalesId.ToString() + "";
                                    int updateCount = conn.Execute(updateQry, otherFeedbackTxt, feedbackId ?? "", reminderOnTxt ?? "", expectedValueTxt, pdcCdcValue, posExistsValue, posRemarksStr ?? "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), feedbackResult);
                                    // Upload and navigation happen only when a row was updated. If
                                    // no row matched, the handler finishes silently.
                                    if (updateCount > 0)
                                    {
                                        await _datas.UploadData();
                                        await DisplayAlert("Alert", "Successfully ended session", "Ok");
                                        // A new NavigationPage rooted at Dashboard(2) replaces the
                                        // app's main page, so Back cannot return to this form.
                                        Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                                    }
                                }
                            }
                            else
                            {
                                await DisplayAlert("Alert", "Please enter sales feedback", "Ok");
                                return;
                            }
                        }
                    }
                    else
                    {
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                        {
                            conn.CreateTable<SalesVisitHeaderData>();
                            // Same update as above, with SalesFeedback written as an empty string.
                            string updateQry = "Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,PaymentRemarks=?,PaymentFeedback=?,PaymentReminderOn=?,ExpectedAmount=?,ChequeType=?,IsPOSExists=?,POSRemarks=?,SessionEndOn=?,SalesFeedback='' where Id=" + SalesId.ToString() + "";
                            int updateCount = conn.Execute(updateQry, otherFeedbackTxt, feedbackId ?? "", reminderOnTxt ?? "", expectedValueTxt, pdcCdcValue, posExistsValue, posRemarksStr ?? "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            if (updateCount > 0)
                            {
                                await _datas.UploadData();
                                await DisplayAlert("Alert", "Successfully ended session", "Ok");
                                Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                }
            }
        }

        /// <summary>
        /// Applies the end-session validation plus a mandatory payment term. The handler is not
        /// async, so each DisplayAlert is not awaited: the alert appears and the handler returns at
        /// once. Exceptions here are swallowed without any message.
        /// </summary>
        void BtnAddItems_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                string feedbackId = "00000000-0000-0000-0000-000000000000|0";
                string feedbackStr = "";
                string paymentTermStr = "";
                string pdcCdcValue = "";
                string posExistsValue = "";
                string posRemarksStr = "";
                if (Convert.ToDouble(ralveTro.Utils.GeneralUrls.CollectionTarget) > 0)
                {
                    if (collectionFeedback.SelectedItem == null || collectionFeedback.SelectedItem.Equals(""))
                    {
                        DisplayAlert("Alert", "Collection feedback is mandatory", "Ok");
                        return;
                    }
                }
                if (paymentTerms.SelectedItem == null || paymentTerms.SelectedItem.Equals(""))
                {
                    DisplayAlert("Alert", "Payment term is mandatory", "Ok");
                    return;
                }
                int i = collectionFeedback.SelectedIndex;
                if (i >= 0)
                {
                    FeedBack currentFeedback = FeedbackData[i];
                    feedbackId = currentFeedback.FeedbackId;
                    feedbackStr = currentFeedback.Feedback;
                }
                int j = paymentTerms.SelectedIndex;
                if (j >= 0)
                {
                    int paymentTermValue = paymentTerm[j].Value;
                    paymentTermStr = paymentTermValue.ToString();
                }
                string reminderOnTxt = reminderOn.Text;
                string chequeAmountTxt = chequeAmont.Text;
                string receiptNoTxt = receiptNo.Text;
                string expectedValueTxt = expectedValue.Text == null ? "0.00" : expectedValue.Text;
                if (pdc.IsChecked == true)
                {
                    pdcCdcValue = "0";
                }
                if (cdc.IsChecked == true)
                {
                    pdcCdcValue = "1";
                }
                string otherFeedbackTxt = otherFeedback.Text == null ? "" : otherFeedback.Text;
                if (feedbackStr.Equals("Check will be ready on"))
                {
                    if (expectedValueTxt.Equals("0.00") || reminderOnTxt == null || reminderOnTxt.Equals("") || pdcCdcValue.Equals(""))
                    {
                        DisplayAlert("Alert", "Please enter Expected Amount,Reminder Date and Select PDC/CDC", "Ok");
                        return;
                    }
                }
                else if (feedbackStr.Equals("Others"))
                {
                    if (otherFeedbackTxt.Equals("") || reminderOnTxt == null || reminderOnTxt.Equals(""))
                    {
                        DisplayAlert("Alert", "Please enter feedback details and collection followup date", "Ok");
                        return;
                    }
                }

                // Null site name and LPO number become "" because they are copied into the order
                // header.
                string siteNameTxt = siteName.Text == null ? "" : siteName.Text;
                string lpoNoTxt = lpoNo.Text == null ? "" : lpoNo.Text;

                if (no.IsChecked == true)
                {
                    posExistsValue = "false";
                    posRemarksStr = posRemarks.Text;
                    if (posRemarksStr == null)
                    {
                        DisplayAlert("Alert", "POS remark is mandatory", "Ok");
                        return;
                    }
                    else if (posRemarksStr.Equals(""))
                    {
                        DisplayAlert("Alert", "POS remark is mandatory", "Ok");
                        return;
                    }
                }
                if (yes.IsChecked == true)
                {
                    posRemarksStr = "";
                    posExistsValue = "true";
                }

                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<SalesVisitHeaderData>();
                    // The customer and visit ids are read before the update, for the order header.
                    // If no row matches, the update count is 0 and no order is written.
                    List<SalesVisitHeaderData> visitRows = conn.Query<SalesVisitHeaderData>("Select CustomerId,VisitId from SalesVisitHeaderData where Id=" + SalesId.ToString() + "").ToList();
                    // Saves the same answers as ending the session but leaves IsOpenSession,
                    // IsVisitClosed and SyncStatus unchanged, so the visit stays open.
                    // SessionEndOn is still set to the current time.
                    string updateQry = "Update SalesVisitHeaderData set PaymentRemarks=?,PaymentFeedback=?,PaymentReminderOn=?,ExpectedAmount=?,ChequeType=?,IsPOSExists=?,POSRemarks=?,SessionEndOn=? where Id=" + SalesId.ToString() + "";
                    int updateCount = conn.Execute(updateQry, otherFeedbackTxt, feedbackId ?? "", reminderOnTxt ?? "", expectedValueTxt, pdcCdcValue, posExistsValue, posRemarksStr ?? "", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    if (updateCount > 0)
                    {
                        string myWareHouse = "0";
                        string placeOfSupplyId = "0";
                        conn.CreateTable<MasterTable>();
                        // Warehouse and place of supply come from the first MasterTable row. Both
                        // stay "0" when that table is empty.
                        List<MasterTable> warehouse = conn.Table<MasterTable>().ToList();
                        if (warehouse.Count > 0)
                        {
                            myWareHouse = warehouse[0].MyWarehouse;
                            placeOfSupplyId = warehouse[0].PlaceOfSupply;
                        }
                        // Order header keyed by the visit id, so each visit has at most one
                        // pending header. status 0 marks it as pending, and the fixed division and
                        // jurisdiction values are stored as they are.
                        var SOTable = new SODetails
                        {
                            SOId = SalesId.ToString(),
                            CustomerId = visitRows[0].CustomerId,
                            SalesManId = ralveTro.Utils.GeneralUrls.LogSalesManId,
                            WarehouseId = myWareHouse,
                            PreparedBy = ralveTro.Utils.GeneralUrls.PreparedById,
                            PaymentTerms = paymentTermStr,
                            Narration = "",
                            DeliveryNo = "",
                            SiteName = siteNameTxt,
                            LPONo = lpoNoTxt,
                            CType = ralveTro.Utils.GeneralUrls.LogCType,
                            SOFullDetails = "",
                            VisitId = visitRows[0].VisitId,
                            AsOnPackageIds = "",
                            BranchId = ralveTro.Utils.GeneralUrls.LogBranchId,
                            DivisionId = "6",
                            SalesSegment = "0",
                            PlaceofSupplyId = placeOfSupplyId,
                            PlaceOfJurisdictionId = "11",
                            status=0
                        };
                        conn.CreateTable<SODetails>();
                        // When a pending header exists, the delete removes every row with this
                        // SOId, because the delete has no status filter. Repeated taps therefore
                        // leave a single fresh header.
                        int existingOrders = conn.Query<SODetails>("select 1 from SODetails where SOId=" + SalesId.ToString() + " and status=0").Count;
                        if (existingOrders > 0)
                        {
                            conn.Execute("Delete from SODetails where SOId=" + SalesId.ToString() + "");
                        }
                        var sOCount = conn.Insert(SOTable);                        
                        if (sOCount > 0)
                        {
                            // Pushed onto the current navigation stack, so Back from the cart
                            // returns to this form.
                            Navigation.PushAsync(new AddToCart(SalesId));
                        }
                        else
                        {
                            DisplayAlert("Alert", "Something went wrong.Please check the form", "Ok");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
