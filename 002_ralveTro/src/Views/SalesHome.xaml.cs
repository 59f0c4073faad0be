/*
 * Shows a sales dashboard page. On construction it binds an ageing view model, sets a greeting and
 * starts GetSalesCarddetails, which sends four GET requests one after another, each built from the
 * logged-in salesman, branch and company type. Each response is a JSON object whose result
 * property is itself a JSON string, so it is deserialized a second time into a list. The first
 * response fills three gauges, badges and a profit line; the second and third fill two grids with
 * formatted rows and a computed Total row, using shared total fields that are reset between
 * sections; the fourth feeds a yearly chart. ToKMB shortens amounts for both labels and gauge tick
 * text, and one busy dialog stays up across all the requests.
 */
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
using System.Collections.Generic;
using Syncfusion.SfChart.XForms;
using System.Drawing;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Plugin.Media;
using Syncfusion.XForms.NavigationDrawer;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using ralveTro.Modal;
using Acr.UserDialogs;
using ralveTro.Utils;
using System.Data.SqlTypes;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesHome : ContentPage
    {
        /// <summary>
        /// A single client instance serves all four dashboard requests in GetSalesCarddetails.
        /// </summary>
        HttpClient client = new HttpClient();
        AgeingViewModal vm;

        public SalesHome()
        {
            
            // The view model is created and set as BindingContext before InitializeComponent, so
            // XAML bindings resolve against it as the elements are built.
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            this.BindingContext = vm;
            InitializeComponent();
            try { 
                this.greetingLbl.Text = GreetingsViewModal.setLabel();
                // Called without await, so the constructor goes on once the method reaches its
                // first request, and the page fills in as responses arrive; errors raised after
                // that point are handled inside the method, not by this catch.
                GetSalesCarddetails();
               
            }
            catch(Exception ex) {  }
        }
        /// <summary>
        /// Running totals shared by both grid sections of GetSalesCarddetails. The sales section
        /// sums targets and sales here, and the collection section reuses the same fields for
        /// different columns, so each section resets them before it accumulates.
        /// </summary>
        double TargetTotal;
        double WTargetTotal;
        double TotalTargetTotal;
        double TotalSalesTotal;
        double WTotalSalesTotal;
        double GTotalSalesTotal;
        double SalesPercentTotal;
        double WSalesPercentTotal;
        double GTotalSalesPercentTotal;
        double ETOTotal;

        /// <summary>
        /// First day of the current month at midnight, on the device's local clock.
        /// </summary>
        private DateTime CurrentMonthStartDate()
        {
            return new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        }
        /// <summary>
        /// Today's date at midnight, so a range built from these two runs from the month start up
        /// to today.
        /// </summary>
        private DateTime CurrentMonthEndDate()
        {
            return DateTime.Now.Date;
        }

        /// <summary>
        /// Picks a suffix by magnitude, with negative values mirrored by the lower bounds. Values
        /// from -999 to 999 inclusive are printed unscaled, so 999 gives "999" and 1000 gives "1K".
        /// </summary>
        public string ToKMB(decimal num)
        {
            if (num > 999999999 || num < -999999999)
            {
                // In a custom format, each comma directly left of the decimal point divides by
                // 1000, so three commas scale to billions with up to three decimals, e.g.
                // 2500000000 gives "2.5B".
                return num.ToString("0,,,.###B", CultureInfo.InvariantCulture);
            }
            else if (num > 999999 || num < -999999)
            {
                // Two scaling commas divide by a million, e.g. 1200000 gives "1.2M"; trailing zero
                // decimals are dropped by the # placeholders.
                return num.ToString("0,,.##M", CultureInfo.InvariantCulture);
            }
            else if (num > 999 || num < -999)
            {
                // One scaling comma divides by a thousand, e.g. 50000 gives "50K" and 1500 gives
                // "1.5K".
                return num.ToString("0,.##K", CultureInfo.InvariantCulture);
            }
            else
            {
                // No scaling or grouping is applied, and decimals print as stored, e.g. 250.5
                // gives "250.5".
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

        /// <summary>
        /// Rewrites gauge tick labels whose raw text matches one of the listed values into short
        /// form, e.g. "150000" becomes "150K" and "2400000" becomes "2.4M"; any other label keeps
        /// its text.
        /// </summary>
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

        /// <summary>
        /// Loads every dashboard section in a fixed order. A section's controls are assigned as
        /// soon as its response is parsed, so a failure in a later request leaves the earlier
        /// sections filled and skips the rest.
        /// </summary>
        public async void GetSalesCarddetails()
        {
            string SalemanId = GeneralUrls.LogSalesManId;
            int CompanyTypeId = 1;
            int BranchId = 0;
            int isByComp = 0;

            // Convert.ToInt32 turns a null string into 0, which keeps the default type 1;
            // non-numeric text throws here, before the try block begins.
            if(Convert.ToInt32(GeneralUrls.LogCType) > 0)
            {
                CompanyTypeId = Convert.ToInt32(GeneralUrls.LogCType);

                // Only types 1 to 4 set a header text; any other positive type keeps the header
                // from XAML but is still sent in every request URL.
                if (CompanyTypeId == 1)
                {
                    lblHeader.Text = "Dashboard Based on Trading Company";
                }
                else if (CompanyTypeId == 2)
                {
                    lblHeader.Text = "Dashboard Based on Norsazo Company";
                }
                else if (CompanyTypeId == 3)
                {
                    lblHeader.Text = "Dashboard Based on Tyre Company";
                }
                else if (CompanyTypeId == 4)
                {
                    lblHeader.Text = "Dashboard Based on Transport Company";
                }
            }

            // This check runs after the company-type one, so for this branch its isByComp,
            // BranchId and header text replace whatever was set above.
            if (Convert.ToInt32(GeneralUrls.LogBranchId) == 12)
            {
                isByComp = 2;
                BranchId = 12;

                lblHeader.Text = "Dashboard Based on Norsazo under Trading";
            }

            // The loading dialog stays up across all four awaited requests; the catch hides it
            // before alerting, and the last line hides it again either way.
            UserDialogs.Instance.ShowLoading("Please wait...");
            try
            {
                // The totals are cleared so that a repeated call does not add onto sums left from
                // an earlier run.
                TargetTotal = 0; WTargetTotal = 0; TotalTargetTotal = 0; TotalSalesTotal = 0; WTotalSalesTotal = 0; GTotalSalesTotal = 0;
                    SalesPercentTotal = 0; WSalesPercentTotal = 0; GTotalSalesPercentTotal = 0; ETOTotal = 0;

                // Path segments go in the order salesman, branch, isByComp, company type, then a
                // fixed "0"; the other requests use the same order.
                string req_url = GeneralUrls.get_bind_sales_card_details_url + SalemanId + "/" + BranchId + "/" + isByComp + "/" + CompanyTypeId + "/" + "0";
                var salesCardJson = await client.GetStringAsync(req_url);

                BindSalesCardDetailsOutPut salesCardOutput = JsonConvert.DeserializeObject<BindSalesCardDetailsOutPut>(salesCardJson);
                // The outer object carries the list as a JSON string, so it is parsed twice.
                List<BindSalesCardDetails> TargetDetails = JsonConvert.DeserializeObject<List<BindSalesCardDetails>>(salesCardOutput.BindSalesCardDetailsResult);

                // Only the first element is read; an empty list throws here and ends up in the
                // alert below. Gauge pointers take the raw value, while the headers and labels
                // show the ToKMB form.
                ytdPointer.Value = Convert.ToDouble(TargetDetails[0].TotalYTD, CultureInfo.InvariantCulture);
                ytdHeader.Text = this.ToKMB(Convert.ToDecimal(TargetDetails[0].TotalYTD, CultureInfo.InvariantCulture));
                ytdLbl.Text = "YTD " + this.ToKMB(Convert.ToDecimal(TargetDetails[0].TotalYTD, CultureInfo.InvariantCulture)) + " AED";

                mtdPointer.Value = Convert.ToDouble(TargetDetails[0].TotalMTD, CultureInfo.InvariantCulture);
                mtdHeader.Text = this.ToKMB(Convert.ToDecimal(TargetDetails[0].TotalMTD, CultureInfo.InvariantCulture));
                mtdLbl.Text = "MTD " + this.ToKMB(Convert.ToDecimal(TargetDetails[0].TotalMTD, CultureInfo.InvariantCulture)) + " AED";

                etoPointer.Value = Convert.ToDouble(TargetDetails[0].ETOAmount, CultureInfo.InvariantCulture);
                etoHeader.Text = this.ToKMB(Convert.ToDecimal(TargetDetails[0].ETOAmount, CultureInfo.InvariantCulture));
                etoLbl.Text = "ETO " + this.ToKMB(Convert.ToDecimal(TargetDetails[0].ETOAmount, CultureInfo.InvariantCulture)) + " AED";

                customerBdg.BadgeText = TargetDetails[0].TotalRevenueCompaniesYTD;
                customersBdg.BadgeText = TargetDetails[0].CustomerCount;
                newcustomersBdg.BadgeText = TargetDetails[0].NewCustomerCount;

                // Convert.ToBoolean on a string accepts "True" or "False" in any letter case;
                // other text throws.
                if (Convert.ToBoolean(TargetDetails[0].Profit))
                {
                    profitImg.Source = "profitup.png";
                    lblProfit.TextColor = System.Drawing.Color.Green;
                }
                else
                {
                    profitImg.Source = "profitdown.png";
                    lblProfit.TextColor = System.Drawing.Color.Red;
                }

                lblProfit.Text = this.ToKMB(Convert.ToDecimal(TargetDetails[0].MTDDiff, CultureInfo.InvariantCulture)) +  " AED ";
                // ProfitPercent is parsed with the invariant culture but shown with two decimals
                // in the current culture, e.g. "7.5" gives "7.50%".
                lblDescription.Text = float.Parse(TargetDetails[0].ProfitPercent, CultureInfo.InvariantCulture).ToString("0.00") + "% Sales Compared to Last Month. Last Month Sales " + this.ToKMB(Convert.ToDecimal(TargetDetails[0].TotalPreviousMTD, CultureInfo.InvariantCulture)) + " AED";

                //sales vs target details

                req_url = GeneralUrls.get_sales_target_vs_acheive_url + SalemanId + "/" + BranchId + "/" +
                    isByComp + "/" + CompanyTypeId + "/" + "0";
                var targetVsSalesJson = await client.GetStringAsync(req_url);

                SalesTargetVsAcheivedOutPut targetVsSalesOutput = JsonConvert.DeserializeObject<SalesTargetVsAcheivedOutPut>(targetVsSalesJson);
                List<SalesTargetVsAcheived> targetvssales = JsonConvert.DeserializeObject<List<SalesTargetVsAcheived>>(targetVsSalesOutput.SalesTargetVsAcheivedResult);

                // Grid rows are new objects whose numeric strings are parsed as invariant and
                // reformatted with "N" in the current culture, e.g. "1234.5" shows as "1,234.50"
                // under an en-US culture.
                var griddata = new List<SalesTargetVsAcheived>();

                foreach (var item in targetvssales)
                {
                    griddata.Add(new SalesTargetVsAcheived()
                    {
                        Salesman = item.Salesman,
                        Target = double.Parse(item.Target, CultureInfo.InvariantCulture).ToString("N"),
                        WTarget = double.Parse(item.WTarget, CultureInfo.InvariantCulture).ToString("N"),
                        TotalTarget = double.Parse(item.TotalTarget, CultureInfo.InvariantCulture).ToString("N"),
                        TotalSales = double.Parse(item.TotalSales, CultureInfo.InvariantCulture).ToString("N"),
                        WTotalSales = double.Parse(item.WTotalSales, CultureInfo.InvariantCulture).ToString("N"),
                        GTotalSales = double.Parse(item.GTotalSales, CultureInfo.InvariantCulture).ToString("N"),
                        SalesPercent = float.Parse(item.SalesPercent, CultureInfo.InvariantCulture).ToString("N") + "%",
                        WSalesPercent = float.Parse(item.WSalesPercent, CultureInfo.InvariantCulture).ToString("N") + "%",
                        GTotalSalesPercent = float.Parse(item.GTotalSalesPercent, CultureInfo.InvariantCulture).ToString("N") + "%",
                        ETO = double.Parse(item.ETO, CultureInfo.InvariantCulture).ToString("N"),
                    });

                    // The same strings are parsed again here for the totals.
                    TargetTotal = TargetTotal + double.Parse(item.Target, CultureInfo.InvariantCulture);
                    WTargetTotal = WTargetTotal + double.Parse(item.WTarget, CultureInfo.InvariantCulture);
                    TotalTargetTotal = TotalTargetTotal + double.Parse(item.TotalTarget, CultureInfo.InvariantCulture);
                    TotalSalesTotal = TotalSalesTotal + double.Parse(item.TotalSales, CultureInfo.InvariantCulture);
                    WTotalSalesTotal = WTotalSalesTotal + double.Parse(item.WTotalSales, CultureInfo.InvariantCulture);
                    GTotalSalesTotal = GTotalSalesTotal + double.Parse(item.GTotalSales, CultureInfo.InvariantCulture);
                    // These percentages are recomputed on every pass from the running totals, so
                    // after the loop each one is the ratio of the sums, not the sum of the row
                    // percents: targets 100 and 300 with sales 50 and 150 give 200*100/400 = 50%.
                    // A zero target gives 0 instead of dividing.
                    SalesPercentTotal = TargetTotal == 0 ? 0 : TotalSalesTotal * 100 / TargetTotal;
                    WSalesPercentTotal = WTargetTotal == 0 ? 0 : WTotalSalesTotal * 100 / WTargetTotal;
                    GTotalSalesPercentTotal = TotalTargetTotal == 0 ? 0 : GTotalSalesTotal * 100 / TotalTargetTotal;
                    ETOTotal = ETOTotal + double.Parse(item.ETO, CultureInfo.InvariantCulture);
                }

                // The Total row is appended after the loop so it sits last in the grid.
                griddata.Add(new SalesTargetVsAcheived()
                {
                    Salesman = "Total:",
                    Target = TargetTotal.ToString("N"),
                    WTarget = WTargetTotal.ToString("N"),
                    TotalTarget = TotalTargetTotal.ToString("N"),
                    TotalSales = TotalSalesTotal.ToString("N"),
                    WTotalSales = WTotalSalesTotal.ToString("N"),
                    GTotalSales = GTotalSalesTotal.ToString("N"),
                    SalesPercent = SalesPercentTotal.ToString("N") + "%",
                    WSalesPercent = WSalesPercentTotal.ToString("N") + "%",
                    GTotalSalesPercent = GTotalSalesPercentTotal.ToString("N") + "%",
                    ETO = ETOTotal.ToString("N"),
                });

                salesdataGrid.ItemsSource = griddata;

                //Collection vs Target details

                TargetTotal = 0; WTargetTotal = 0; TotalTargetTotal = 0; TotalSalesTotal = 0; WTotalSalesTotal = 0; GTotalSalesTotal = 0;
                    // Together with the line above, this clears the sales totals, which the
                    // collection loop then reuses for its own columns.
                    SalesPercentTotal = 0; WSalesPercentTotal = 0; GTotalSalesPercentTotal = 0; ETOTotal = 0;

                req_url = GeneralUrls.get_collection_vs_acheived_url + SalemanId + "/" + BranchId + "/" + isByComp + "/" + 
                    CompanyTypeId + "/" + "3";
                // Same path order as the sales requests, but the last segment is "3" instead of
                // "0".
                var collectionVsTargetJson = await client.GetStringAsync(req_url);

                BindCollectionVsAcheivedOutPut collectionVsTargetOutput = JsonConvert.DeserializeObject<BindCollectionVsAcheivedOutPut>(collectionVsTargetJson);
                // The list again arrives as a JSON string inside the outer result.
                List<BindCollectionVsAcheived> collectionvstarget = JsonConvert.DeserializeObject<List<BindCollectionVsAcheived>>(collectionVsTargetOutput.BindCollectionVsAcheivedResult);

                var collectiongriddata = new List<BindCollectionVsAcheived>();

                foreach (var item in collectionvstarget)
                {
                    collectiongriddata.Add(new BindCollectionVsAcheived()
                    {
                        Salesman = item.Salesman,
                        CollectionTarget = double.Parse(item.CollectionTarget, CultureInfo.InvariantCulture).ToString("N"),
                        AchievedCollection = double.Parse(item.AchievedCollection, CultureInfo.InvariantCulture).ToString("N"),
                        ActualCollected = double.Parse(item.ActualCollected, CultureInfo.InvariantCulture).ToString("N"),
                        BalanceTobeCollected = double.Parse(item.BalanceTobeCollected, CultureInfo.InvariantCulture).ToString("N"),
                        CollectionAchievedPercent = float.Parse(item.CollectionAchievedPercent, CultureInfo.InvariantCulture).ToString("N") + "%",
                    });

                    // Field reuse in this loop: TargetTotal sums collection targets, WTargetTotal
                    // sums achieved amounts, TotalTargetTotal sums actual collections and
                    // TotalSalesTotal sums balances.
                    TargetTotal = TargetTotal + double.Parse(item.CollectionTarget, CultureInfo.InvariantCulture);
                    WTargetTotal = WTargetTotal + double.Parse(item.AchievedCollection, CultureInfo.InvariantCulture);
                    TotalTargetTotal = TotalTargetTotal + double.Parse(item.ActualCollected, CultureInfo.InvariantCulture);
                    TotalSalesTotal = TotalSalesTotal + double.Parse(item.BalanceTobeCollected, CultureInfo.InvariantCulture);
                    // WTotalSalesTotal holds the achieved percent of the running sums, e.g.
                    // targets 200 and 300 with achieved 100 and 150 give 250*100/500 = 50%.
                    WTotalSalesTotal = TargetTotal == 0 ? 0 : WTargetTotal * 100 / TargetTotal;
                }

                // Total row built from the reused fields, with the achieved percent in the last
                // column.
                collectiongriddata.Add(new BindCollectionVsAcheived()
                {
                    Salesman = "Total:",
                    CollectionTarget = TargetTotal.ToString("N"),
                    AchievedCollection = WTargetTotal.ToString("N"),
                    ActualCollected = TotalTargetTotal.ToString("N"),
                    BalanceTobeCollected = TotalSalesTotal.ToString("N"),
                    CollectionAchievedPercent = WTotalSalesTotal.ToString("N") + "%",
                });

                // The collection grid is assigned before the chart request, so it stays filled
                // even if that request fails.
                collectionGrid.ItemsSource = collectiongriddata;

                //Year wise chart

                req_url = GeneralUrls.get_year_wise_chart_url + SalemanId + "/" + BranchId + "/" + isByComp + "/" +
                    CompanyTypeId + "/" + "0";
                // The year-chart request uses the same path order as the sales requests, with a
                // trailing "0".
                var yearChartJson = await client.GetStringAsync(req_url);

                BindMonthlyTotalSalesDetailsOutPut yearChartOutput = JsonConvert.DeserializeObject<BindMonthlyTotalSalesDetailsOutPut>(yearChartJson);
                List<BindMonthlyTotalSalesDetails> yearchart = JsonConvert.DeserializeObject<List<BindMonthlyTotalSalesDetails>>(yearChartOutput.BindMonthlyTotalSalesDetailsResult);

                yearChart.ItemsSource = yearchart;
                // The title takes the salesman from the first collection row, which is the
                // "Total:" row when the collection list was empty, and the year from the first
                // chart entry; an empty chart list throws and shows the alert.
                sfYearChart.Title.Text = "Total Sales of " + collectiongriddata[0].Salesman + " for the Year of " + yearchart[0].YearValue;
                sfYearChart.Title.TextColor = Xamarin.Forms.Color.FromHex("#060404");

                collectiongriddata = null;
            }
            catch (Exception)
            {
                // Any exception from a request, a parse or an index in the try block lands here;
                // sections assigned before the failure stay on screen.
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }


            // Runs after both the try path and the catch path.
            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// Builds list cells that each show the item's Name property in bold black text on a light
        /// grey row 25 units high.
        /// </summary>
        private DataTemplate CreateListViewItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var nameLabel = new Label
                {
                    TextColor = Xamarin.Forms.Color.Black,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(5, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");

                var itemLayout = new StackLayout
                {
                    Padding = new Thickness(5, 0, 0, 0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Xamarin.Forms.Color.FromRgb(222, 222, 222)
                };
                itemLayout.Children.Add(nameLabel);

                return new ViewCell
                {
                    Height = 25,
                    View = itemLayout
                };
            });
        }
    }
}
