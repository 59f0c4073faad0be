using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfGauge.XForms;
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using Newtonsoft.Json.Linq;
using System.Globalization;
using Toasts.Forms.Plugin.Abstractions;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesHome : ContentPage
    {
        HttpClient client = new HttpClient();
        AgeingViewModal vm;

        public SalesHome()
        {
            
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            InitializeComponent();
            try { 
                this.greetingLbl.Text = GreetingsViewModal.setLabel();
                getData();
               
            }
            catch(Exception ex) {  }
        }
        float TargetTotal;
        float WTargetTotal;
        float TotalTargetTotal;
        float TotalSalesTotal;
        float WTotalSalesTotal;
        float GTotalSalesTotal;
        float SalesPercentTotal;
        float WSalesPercentTotal;
        float GTotalSalesPercentTotal;
        float ETOTotal;

        public async void getData()
        {
            await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.YTDPlusYr);
            string picResult = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.YTDPercentage);
            string YTDResult = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.YTDAchievedSP);
            string _noOfCustomerResult = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.NumberOfCustomer);

            var ytdAchieved = Convert.ToDecimal(YTDResult);
            var ytdPct = $"{Math.Round(Convert.ToDouble(picResult), 2).ToString()}%";
            this.ytdLbl.Text = $"YTD${ ToKMB(ytdAchieved)}";
            this.ytdHeader.DescriptionText = ytdPct;
            this.ytdPointer.Value = Convert.ToDouble(ytdPct.Replace("%", ""));
            this.customerBdg.Value = Convert.ToDouble(_noOfCustomerResult);


            string picResultMTD = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.MTDPercentage);
            string YTDResultMTD = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.MTDAchievedSP);
            string _noOfCustomerResultMTD = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.MTDCustomer);
            string _noOfNewCustomerResultMTD = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.NumberOfNewCustomer);

            var mtdAchieved = Convert.ToDecimal(YTDResultMTD);
            var mtdPct = $"{Math.Round(Convert.ToDouble(picResultMTD), 2).ToString()}%";
            this.mtdLbl.Text = $"MTD${ ToKMB(mtdAchieved)}";
            this.mtdHeader.DescriptionText = mtdPct;
            this.mtdPointer.Value = Convert.ToDouble(mtdPct.Replace("%", ""));
            this.customersBdg.Value = Convert.ToDouble(_noOfCustomerResultMTD);
            this.newcustomersBdg.Value = Convert.ToDouble(_noOfNewCustomerResultMTD);
            

            string picResultETO = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.ETOPercentage);
            string YTDResultETO = await SalesReportViewModal.GetYTDKPIPercentage(YTDQueries.ETOAchievedSP);

            var etoAchieved = Convert.ToDecimal(YTDResultETO);
            var etoPct = $"{Math.Round(Convert.ToDouble(picResultETO), 2).ToString()}%";
            this.etoLbl.Text = $"ETO${ ToKMB(etoAchieved)}";
            this.etoHeader.DescriptionText = etoPct;
            this.etoPointer.Value = Convert.ToDouble(etoPct.Replace("%", ""));

            try
            { 
            this.profitImg.Source = ImageSource.FromFile(etoAchieved >= 0 ? "green.png" : "red.png");
            this.profitImg.Rotation = etoAchieved >= 0 ? 270 : 90;
            this.lblProfit.Text = $"${ToKMB(etoAchieved)}";
            this.lblProfit.TextColor = etoAchieved >= 0 ? Color.ForestGreen : Color.Red;
            this.lblDescription.Text = etoAchieved >= 0 ? "Your profit for last 5 years" : "Your Profit for last 5 years is";
            
            }
            catch (Exception e) { }
        }

        private DateTime CurrentMonthStartDate()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }
        private DateTime CurrentMonthEndDate()
        {
            return DateTime.Now.Date;
        }

        public string ToKMB(decimal num)
        {
            if (num > 999999999 || num < -999999999)
            {
                return num.ToString("0,,,.###B", CultureInfo.InvariantCulture);
            }
            else if (num > 999999 || num < -999999)
            {
                return num.ToString("0,,.##M", CultureInfo.InvariantCulture);
            }
            else if (num > 999 || num < -999)
            {
                return num.ToString("0,.##K", CultureInfo.InvariantCulture);
            }
            else
            {
                return num.ToString(CultureInfo.InvariantCulture);
            }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage();
        }

        private void ScaleSecond_LabelCreated(object sender, LabelCreatedEventArgs args)
        {
            switch (args.LabelContent)
            {
                case "0":
                    args.LabelContent = ToKMB(0).ToString();
                    break;
                case "50000":
                    args.LabelContent = ToKMB(50000).ToString();
                    break;
                case "100000":
                    args.LabelContent = ToKMB(100000).ToString();
                    break;
                case "150000":
                    args.LabelContent = ToKMB(150000).ToString();
                    break;
                case "200000":
                    args.LabelContent = ToKMB(200000).ToString();
                    break;
                case "600000":
                    args.LabelContent = ToKMB(600000).ToString();
                    break;
                case "1200000":
                    args.LabelContent = ToKMB(1200000).ToString();
                    break;
                case "1800000":
                    args.LabelContent = ToKMB(1800000).ToString();
                    break;
                case "2400000":
                    args.LabelContent = ToKMB(2400000).ToString();
                    break;
            }
        }
    }
}
