/*
 * Lets a user pick a company, then one of its salesmen, view that salesman's current block status,
 * and post a new status with remarks. OnAppearing loads companies into cmpList and companyEntry. A
 * company selection fetches salesmen into smnList. A salesman selection fetches status records,
 * fills the labels, and builds stsList from whichever of Open and Block the record's status does
 * not match. The save handler maps each control's SelectedIndex back into these lists, so each
 * list must keep the order of the DataSource it was bound to. After a confirmed save, ClearData
 * resets the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Xamarin.Essentials;
using ralveTro.Modal;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text;
using ralveTro.Utils;
using System.Linq;
using Acr.UserDialogs;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BookingBlockUnblockMaster : ContentPage
    {
        #region Properties
        private ViewModal.ReportFilterViewModals.AgeingViewModal vm;
        /// <summary>
        /// Each of these lists is bound as the DataSource of one autocomplete control, and that
        /// control's SelectedIndex is later used as an index into the same list.
        /// </summary>
        private List<FocusCompanies> cmpList { get; set; }
        private List<SalesManBot> smnList { get; set; }
        private List<SalesManStatus> stsList { get; set; }
        /// <summary>
        /// A single HttpClient instance serves every GET and POST made by this page.
        /// </summary>
        HttpClient client = new HttpClient();
        #endregion

        #region Constructor
        /// <summary>
        /// BindingContext is assigned before InitializeComponent, so bindings created by the XAML
        /// find vm already in place.
        /// </summary>
        public BookingBlockUnblockMaster()
        {
            vm = new ViewModal.ReportFilterViewModals.AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            InitializeComponent();
        }
        #endregion

        #region override method
        /// <summary>
        /// Runs on every appearance of the page, so the company list is rebuilt and refetched each
        /// time.
        /// </summary>
        protected override async void OnAppearing()
        {
            cmpList = new List<FocusCompanies>();
            try
            {
                UserDialogs.Instance.ShowLoading("Please wait...");

                var companyResult = await client.GetStringAsync(GeneralUrls.get_focus_companies);
                // The response is nested JSON: the outer object carries GetFocusCompanyResult as a
                // string, and that string is itself parsed as the array of companies.
                GetFocusCompany getFocusCompany = JsonConvert.DeserializeObject<GetFocusCompany>(companyResult);
                List<FocusCompanies> rptlstcompany = JsonConvert.DeserializeObject<List<FocusCompanies>>(getFocusCompany.GetFocusCompanyResult);

                // Only CompanyId and CompanyName are copied into the list that the control shows.
                foreach (var t in rptlstcompany)
                {
                    cmpList.Add(new FocusCompanies
                    {
                        CompanyId = t.CompanyId,
                        CompanyName = t.CompanyName,
                    });
                }

                companyEntry.DataSource = cmpList;

                UserDialogs.Instance.HideLoading();
            }
            catch (Exception ex)
            {

                // The loading overlay is hidden here too, so a failed request does not leave it on
                // screen.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
        #endregion

        #region events
        void Logout_Clicked(object sender, EventArgs e)
        {
            // Replaces the application's root page, which drops this page and its state.
            Application.Current.MainPage = new MainPage();
        }

        void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            this.navigationDrawer.ToggleDrawer();
        }
        #endregion

        #region company and sales man change events
        /// <summary>
        /// Clears any chosen salesman first, so a salesman from the previous company cannot stay
        /// selected.
        /// </summary>
        private async void companyEntry_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            salesmanEntry.Clear();

            int cmpSel = companyEntry.SelectedIndex;
            if (cmpSel >= 0)
            {
                var company = cmpList[cmpSel];

                smnList = new List<SalesManBot>();

                try
                {
                    UserDialogs.Instance.ShowLoading("Please wait...");

                    // The company id is appended directly to the base URL, e.g. get_salesman
                    // followed by "7" for CompanyId "7".
                    var smanResult = await client.GetStringAsync(GeneralUrls.get_salesman + "" + company.CompanyId + "");
                    GetSalesManBot getSalesManBot = JsonConvert.DeserializeObject<GetSalesManBot>(smanResult);
                    List<SalesManBot> rptlstsales = JsonConvert.DeserializeObject<List<SalesManBot>>(getSalesManBot.GetSalesManBotResult);

                    foreach (var t in rptlstsales)
                    {
                        smnList.Add(new SalesManBot
                        {
                            SalesManId = t.SalesManId,
                            Name = t.Name
                        });
                    }

                    salesmanEntry.DataSource = smnList;

                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception ex)
                {

                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                }

            }
            else
            {
                // With no company selected, an empty list is bound so the salesman control offers
                // nothing.
                smnList?.Clear();
                smnList = new List<SalesManBot>();
                salesmanEntry.DataSource = smnList;
            }

        }

        private async void salesmanEntry_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

            // Labels are reset to "None" before loading, and the save handler treats a "None"
            // current status as no status loaded.
            actionEntry.Clear();
            lblCurStatus.Text = "None";
            lblRemarks.Text = "None";
            lblStatusUpdates.Text = "None";
            lblCurBlockId.Text = "00000000-0000-0000-0000-000000000000";

            int smanSel = salesmanEntry.SelectedIndex;
            int cmpSel = companyEntry.SelectedIndex;

            if (cmpSel >= 0 && smanSel >= 0)
            {
                try
                {
                    var company = cmpList[cmpSel];
                    var salesman = smnList[smanSel];

                    UserDialogs.Instance.ShowLoading("Please wait...");

                    // The status URL takes the company id and the salesman id separated by "/".
                    var smsStResult = await client.GetStringAsync(GeneralUrls.get_salesman_status + "" + company.CompanyId + "/" + salesman.SalesManId + "");
                    GetSalesManStatus getSalesManStatus = JsonConvert.DeserializeObject<GetSalesManStatus>(smsStResult);
                    List<SalesManStatus> sblst = JsonConvert.DeserializeObject<List<SalesManStatus>>(getSalesManStatus.GetSalesManStatusResult);

                    stsList = new List<SalesManStatus>();


                    // The candidate actions start as Open (id "1") then Block (id "2"), and this
                    // order is what actionEntry's indexes refer to.
                    stsList.Add(new SalesManStatus
                    {
                        Status = "Open",
                        StatusId = "1",
                    });

                    stsList.Add(new SalesManStatus
                    {
                        Status = "Block",
                        StatusId = "2",
                    });

                    // Each record overwrites the labels, so with several records the last one is
                    // shown. With no records the labels stay "None" and the save is refused.
                    foreach (var sb in sblst)
                    {

                        lblCurStatus.Text = sb.Status;
                        lblCurBlockId.Text = sb.BlockedId;
                        lblRemarks.Text = sb.Remarks;
                        lblStatusUpdates.Text = sb.CreatedOn;
                        // StatusIds in stsList are distinct, so at most one entry matches. For
                        // example, a record with StatusId "2" removes Block and leaves only Open
                        // to choose.
                        var curSts = stsList.SingleOrDefault(x => x.StatusId == sb.StatusId);

                        if (curSts != null)
                            stsList.Remove(curSts);

                        actionEntry.DataSource = stsList;
                    }

                    UserDialogs.Instance.HideLoading();
                }
                catch (Exception ex)
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                }
            }
            else
            {
                stsList?.Clear();
                stsList = new List<SalesManStatus>();
                actionEntry.DataSource = stsList;
            }

        }

        #endregion

        #region save button clicked
        /// <summary>
        /// The save proceeds only with a company, salesman and action selected, non-empty remarks,
        /// and a current status loaded by the salesman lookup.
        /// </summary>
        private async void btnSave_Clicked(object sender, EventArgs e)
        {

            try
            {
                UserDialogs.Instance.ShowLoading("Saving details...");

                string blId = lblCurBlockId.Text;
                int cmpSel = companyEntry.SelectedIndex;
                int smanSel = salesmanEntry.SelectedIndex;
                int stsSel = actionEntry.SelectedIndex;
                string user = GeneralUrls.LogUserId;
                // Null remarks become "" so the emptiness check below rejects them.
                string rmks = txtRemarks.Text == null ? "" : txtRemarks.Text;

                if (cmpSel >= 0 && smanSel >= 0 && stsSel >= 0 && rmks != "" && lblCurStatus.Text != "None")
                {
                    string cmpId = cmpList[cmpSel].CompanyId;
                    string smanId = smnList[smanSel].SalesManId;
                    // stsSel indexes the filtered stsList, which holds the one or two actions left
                    // after the current status was removed.
                    string stsId = stsList[stsSel].StatusId;
                    // BlockedId comes from the label filled by the last status record, and
                    // CreatedBy is the logged-in user id.
                    SetSalesManStatus setSalesManStatus = new SetSalesManStatus { BlockedId = blId, CompanyId = cmpId, StatusId = stsId, SalesManId = smanId, CreatedBy = user, Remarks = rmks };
                    string json = JsonConvert.SerializeObject(setSalesManStatus);


                    // The payload is posted as a UTF-8 JSON body.
                    var response = await client.PostAsync(GeneralUrls.set_salesman_status, new StringContent(json, Encoding.UTF8, "application/json"));
                    if (response.IsSuccessStatusCode)
                    {
                        // The reply is nested like the GET responses: SetSalesManStatusResult is a
                        // JSON string holding a list of result details.
                        SetSalesManStatusResponse getResult = JsonConvert.DeserializeObject<SetSalesManStatusResponse>(response.Content.ReadAsStringAsync().Result.ToString());
                        List<GetSalesManStatusDetails> getrsltSManStatus = JsonConvert.DeserializeObject<List<GetSalesManStatusDetails>>(getResult.SetSalesManStatusResult);

                        // Only the first result's isSuccess string is checked against "true". An
                        // empty list throws here and falls through to the catch, which shows the
                        // generic alert.
                        if (getrsltSManStatus[0].isSuccess == "true")
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Alert", "Status changed for salesman", "Ok");
                            // The form is reset only after a confirmed success, so on failure the
                            // user's selections remain for a retry.
                            ClearData();

                        }
                        else
                        {
                            UserDialogs.Instance.HideLoading();
                            await DisplayAlert("Alert", "Something went wrong.Please try again!", "Ok");
                        }

                    }
                    else
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await DisplayAlert("Alert", "Please fill all the fields", "Ok");
                }
            }
            catch (Exception ex)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }

        }

        #endregion
        #region clear data
        /// <summary>
        /// Resets the selections, rebinds empty salesman and action lists, and restores the
        /// placeholder labels and remarks. It dereferences smnList and stsList, so both must
        /// already exist, as they do after a successful save.
        /// </summary>
        void ClearData()
        {
            companyEntry.Clear();
            salesmanEntry.Clear();
            smnList.Clear();
            smnList = new List<SalesManBot>();
            salesmanEntry.DataSource = smnList;
            actionEntry.Clear();
            stsList.Clear();
            stsList = new List<SalesManStatus>();
            actionEntry.DataSource = stsList;
            lblCurStatus.Text = "None";
            lblRemarks.Text = "None";
            lblCurBlockId.Text = "00000000-0000-0000-0000-000000000000";
            txtRemarks.Text = "";
        }
        #endregion
    }
}
