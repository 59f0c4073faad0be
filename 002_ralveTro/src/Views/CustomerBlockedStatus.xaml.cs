using System;
using System.Collections.Generic;
using System.Net.Http;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.Utils;
using ralveTro.Modal;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerBlockedStatus : Syncfusion.XForms.Backdrop.SfBackdropPage
    {
        private HttpClient client = new HttpClient();

        private List<GetCustomerBlockedStatusDetails> dataList;

        ViewModal.ReportFilterViewModals.AgeingViewModal vm;

        public CustomerBlockedStatus()
        {
            vm = new ViewModal.ReportFilterViewModals.AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;

            vm.DisplayInvalidLoginPrompt += delegate {
                getBlockedStatus();
            };

            InitializeComponent();
            try
            {
                greetingLbl.Text = ViewModal.GreetingsViewModal.setLabel();
            }
            catch (Exception ex)
            {
            }
        }

        private async void getBlockedStatus()
        {
            try
            {
                dataGrid.ItemsSource = null;
                var com = GeneralUrls.CompanyValue;
                var div = GeneralUrls.DivisionValue;
                var bra = GeneralUrls.BranchValue;
                var war = GeneralUrls.WarehouseValue;
                var sat = GeneralUrls.SalesTypeValue;
                var sma = GeneralUrls.SalesmanValue;
                var cus = GeneralUrls.CustomerValue;
                var pmm = GeneralUrls.PaymentModeValue;
                int type = 0;
                GeneralUrls.IncldBadCase = 0;

                if (alltype.IsChecked == true)
                {
                    type = 0;
                }
                else if (activetype.IsChecked == true)
                {
                    type = 1;
                }
                else if (inactivetype.IsChecked == true)
                {
                    type = 2;
                }

                if (badCase.IsChecked == true)
                {
                    GeneralUrls.IncldBadCase = 1;
                }
                else if (badCase.IsChecked == false)
                {
                    GeneralUrls.IncldBadCase = 0;
                }

                var ibc = GeneralUrls.IncldBadCase;

                float creditlimittot = 0;
                float netblcetot = 0;
                float avbllmt = 0;
                float exposurelmt = 0;
                float crosdamt = 0;
                float dueamt = 0;
                float pndngso = 0;
                float avgsale = 0;
                float pdchand = 0;
                float exposurevalue = 0;

                dataList = new List<GetCustomerBlockedStatusDetails>();

                UserDialogs.Instance.ShowLoading ("Loading Data...");

                var pgurl = GeneralUrls.get_blocked_customer_status_report_url + com + "/" + div + "/" + bra + "/" + sma + "/" + cus + "/" + pmm + "/" + ibc + "/" + type;

                var pgcontent = await client.GetStringAsync (pgurl);
                var pgdata = JsonConvert.DeserializeObject<GetCustomerBlockedStatusDetailsOutPut>(pgcontent);

                foreach (var item in JsonConvert.DeserializeObject<List<GetCustomerBlockedStatusDetails>>(pgdata.GetCustomerBlockedStatusDetailsResult))
                {
                    dataList.Add(new GetCustomerBlockedStatusDetails
                        {
                            SalesManId = item.SalesManId,
                            SalesMan = item.SalesMan,
                            CustomerId = item.CustomerId,
                            CustomerName = item.CustomerName,
                            CreditDays = item.CreditDays,
                            ActualCreditDays = item.ActualCreditDays,
                            CreditLimit = float.Parse(item.CreditLimit).ToString("N"),
                            NetBalance = float.Parse(item.NetBalance).ToString("N"),
                            AvailableLimit = float.Parse(item.AvailableLimit).ToString("N"),
                            MaxElapsedDays = float.Parse(item.MaxElapsedDays).ToString("N"),
                            Status = item.Status,
                            BlockedReason = item.BlockedReason,
                            CompanyType = item.CompanyType,
                            Branch = item.Branch,
                            ExposureLimit = float.Parse(item.ExposureLimit).ToString("N"),
                            DueAmount = float.Parse(item.DueAmount).ToString("N"),
                            CrossedAmount = float.Parse(item.CrossedAmount).ToString("N"),
                            PendingSOValue = float.Parse(item.PendingSOValue).ToString("N"),
                            LastBilling = item.LastBilling,
                            AvgSale = float.Parse(item.AvgSale).ToString("N"),
                            LastBilledMonth = item.LastBilledMonth,
                            CustomerStatus = item.CustomerStatus,
                            PDCInHand = float.Parse(item.PDCInHand).ToString("N"),
                            Exposure = float.Parse(item.Exposure).ToString("N"),
                        });

                    creditlimittot = creditlimittot + float.Parse(item.CreditLimit);
                    netblcetot = netblcetot + float.Parse(item.NetBalance);
                    avbllmt = avbllmt + float.Parse(item.AvailableLimit);
                    exposurelmt = exposurelmt + float.Parse(item.ExposureLimit);
                    crosdamt = crosdamt + float.Parse(item.CrossedAmount);
                    dueamt = dueamt + float.Parse(item.DueAmount);
                    pndngso = pndngso + float.Parse(item.PendingSOValue);
                    avgsale = avgsale + float.Parse(item.AvgSale);
                    pdchand = pdchand + float.Parse(item.PDCInHand);
                    exposurevalue = exposurevalue + float.Parse(item.Exposure);
                }

                dataList.Add(new GetCustomerBlockedStatusDetails
                    {
                        SalesManId = "",
                        SalesMan = "",
                        CustomerId = "",
                        CustomerName = "",
                        CreditDays = "",
                        ActualCreditDays = "Total:",
                        CreditLimit = creditlimittot.ToString("N"),
                        NetBalance = netblcetot.ToString("N"),
                        AvailableLimit = avbllmt.ToString("N"),
                        MaxElapsedDays = "",
                        Status = "",
                        BlockedReason = "",
                        CompanyType = "",
                        Branch = "",
                        ExposureLimit = exposurelmt.ToString("N"),
                        DueAmount = dueamt.ToString("N"),
                        CrossedAmount = crosdamt.ToString("N"),
                        PendingSOValue = pndngso.ToString("N"),
                        LastBilling = "",
                        AvgSale = avgsale.ToString("N"),
                        LastBilledMonth = "",
                        CustomerStatus = "",
                        PDCInHand = pdchand.ToString("N"),
                        Exposure = exposurevalue.ToString("N"),
                    });

                dataGrid.ItemsSource = dataList;
                dataGrid.QueryRowStyle += DataGrid_QueryRowStyle;

                IsBackLayerRevealed = true;
                Show.IsEnabled = true;

                UserDialogs.Instance.HideLoading ();
            }
            catch(Exception ex)
            {
                IsBackLayerRevealed = true;
                UserDialogs.Instance.HideLoading();
            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer ();
        }

        private void Filter_Clicked(object sender, EventArgs e)
        {
            IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage ();
        }

        private void Show_Clicked(object sender, EventArgs e)
        {
            getBlockedStatus ();
        }

        private void DataGrid_QueryRowStyle(object sender, QueryRowStyleEventArgs e)
        {
            var value = (GetCustomerBlockedStatusDetails)e.RowData;
            if (value.Status.Equals("Open"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#F3D3A0");
            }

            if (value.Status.Equals("Blocked"))
            {
                e.Style.ForegroundColor = Color.FromHex("#04598c");
                e.Style.BackgroundColor = Color.FromHex("#EEB252");
            }

            e.Handled = true;
        }
    }
}
