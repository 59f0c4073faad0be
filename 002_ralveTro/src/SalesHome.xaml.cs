/*
 * Builds a salesman's dashboard from a local SQLite database. The constructor opens the
 * connection, greets the user and calls two loaders. The first loader fills the year-to-date,
 * customer and ETO gauges, the badges and the profit labels from the yearly-target and
 * current-month agent rows. The second binds aggregated performance and collection rows to two
 * grids and per-month sales totals to a chart. Both loaders read the shared salesdb field and
 * filter every query by the salesman code in Global.companyDetails.
 */
using ralveTro.Utils;
using SQLite;
using Syncfusion.SfChart.XForms;
using Syncfusion.SfDataGrid.XForms;
using Syncfusion.SfGauge.XForms;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.XForms.BadgeView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesHome : ContentPage
    {
        /// <summary>
        /// Shared by GetSalesManTarget and ListViewBinding; assigned only in the constructor.
        /// </summary>
        SQLiteConnection salesdb;


        public SalesHome()
        {
            InitializeComponent();

            // Must run before the two loaders, which both query salesdb; GetSalesManTarget uses it
            // without a null check.
            salesdb = GetConnection();

            lblHeader.Text = "Welcome " + Global.companyDetails.UserName;
            greetingLbl.Text = "Hi, " + Global.companyDetails.UserName;

            GetSalesManTarget();
            ListViewBinding();

        }

        private void GetSalesManTarget()
        {
            // Only the first matching YearlyTarget row is used; when the salesman has none, every
            // gauge, badge and profit label set below is left untouched.
            var masterAMTarget = salesdb.Query<YearlyTarget>("SELECT * FROM YearlyTarget where Salesman=?", Global.companyDetails.salescode).FirstOrDefault();

            if (masterAMTarget != null)
            {

                double percentage;

                #region Sales Target Gauge

                // SalesPercent is turned into text and parsed back; if parsing fails the
                // year-to-date gauge is skipped but the monthly section below still runs.
                if (Double.TryParse(masterAMTarget.SalesPercent.ToString(), out percentage))
                {

                    percentage = Math.Round(percentage, 2);
                    ytdLbl.Text = percentage.ToString() + " %";
                    ytdHeader.Text = percentage.ToString() + " %";

                    // Pointer scaling used by all three gauges: 50–100% is multiplied by 8000,
                    // below 50% by 16000, and above 100% is pinned at 860000. For example 40%
                    // gives 640000, 75% gives 600000 and 120% gives 860000.
                    if (percentage >= 50 && percentage <= 100)
                    {
                        ytdPointer.Value = percentage * 8000;
                    }
                    else if (percentage < 50)
                    {
                        ytdPointer.Value = percentage * 16000;
                    }
                    else
                    {
                        ytdPointer.Value = 860000;
                    }


                }

                #endregion
                string M;
                // Pads the month to two digits, so March becomes "03", because the query compares
                // this string against MasterAgent's Month column.
                if (DateTime.Now.Month.ToString().Length == 1)
                {
                    M = "0" + DateTime.Now.Month.ToString();
                }
                else
                {
                    M = DateTime.Now.Month.ToString();

                }
                var AgentMasterDetails = salesdb.Query<MasterAgent>("select * from MasterAgent where Salesman=? and Month=?", Global.companyDetails.salescode, M.Trim()).FirstOrDefault();
                if (AgentMasterDetails != null)
                {
                    // Widens both badges by 20 before their text is set in "current/yearly target"
                    // form.
                    customerBdg.IncrementWidthBy(20);
                    newcustomersBdg.IncrementWidthBy(20);
                    customerBdg.BadgeText = AgentMasterDetails.CURMTHOUTLET + "/" + masterAMTarget.YBillsOutlets.ToString();
                    newcustomersBdg.BadgeText = AgentMasterDetails.MTNEWCUST + "/" + masterAMTarget.YNewOutlets.ToString();
                    double mtdpercentage;
                    if (AgentMasterDetails.CURMTHOUTLET > 0 && masterAMTarget.YBillsOutlets > 0)
                    {
                        if (Double.TryParse(((Convert.ToDouble(AgentMasterDetails.CURMTHOUTLET) / Convert.ToDouble((masterAMTarget.YBillsOutlets / 12))) * 100).ToString(), out mtdpercentage))
                        {
                            mtdpercentage = Math.Round(mtdpercentage, 2);
                            mtdLbl.Text = "Customer %"; 
                            if (mtdpercentage >= 50 && mtdpercentage <= 100)
                            {
                                mtdpercentage = Math.Round(mtdpercentage, 2);
                                mtdHeader.Text = mtdpercentage + " % \n" + "("+ AgentMasterDetails.CURMTHOUTLET + "/" + (masterAMTarget.YBillsOutlets / 12) + ")";
                                mtdPointer.Value = (mtdpercentage * 8000);
                            }
                            else if (mtdpercentage < 50)
                            {
                                mtdpercentage = Math.Round(mtdpercentage, 2);
                                mtdHeader.Text = mtdpercentage + " % \n" + "(" + AgentMasterDetails.CURMTHOUTLET + "/" + (masterAMTarget.YBillsOutlets / 12) + ")";
                                mtdPointer.Value = (mtdpercentage * 16000);
                            }
                            else
                            {
                                mtdpercentage = Math.Round(mtdpercentage, 2);
                                mtdHeader.Text = mtdpercentage + " % \n" + "(" + AgentMasterDetails.CURMTHOUTLET + "/" + (masterAMTarget.YBillsOutlets / 12) + ")";
                                mtdPointer.Value = 860000;
                            }
                        }
                    }
                    else
                    {
                        // Reached when either count is zero or negative, not only when both are;
                        // shows 0% and resets the pointer.
                        mtdLbl.Text = "Customer %";
                        mtdHeader.Text = "0 %" + "\n" + "(0 / 0)";
                        mtdPointer.Value = 0;
                    }
                    #region ETO Gauge

                    double etopercentage;
                    // Same banding as the customer gauge, but YETO is converted to double before
                    // dividing by 12. For example, PRG6 of 90 against a YETO of 1200 gives
                    // 90/100×100 = 90%, so the pointer is set to 720000. The header prints YETO /
                    // 12 without the conversion.
                    if (AgentMasterDetails.PRG6 > 0 && masterAMTarget.YETO > 0)
                    {
                        if (Double.TryParse(((Convert.ToDouble(AgentMasterDetails.PRG6) / (Convert.ToDouble(masterAMTarget.YETO) / 12)) * 100).ToString(), out etopercentage))
                        {
                            etopercentage = Math.Round(etopercentage, 2);
                            etoLbl.Text = "ETO %";
                            if (etopercentage >= 50 && etopercentage <= 100)
                            {
                                etopercentage = Math.Round(etopercentage, 2);
                                etoHeader.Text = etopercentage + " % \n" + "(" + AgentMasterDetails.PRG6 + "/" + (masterAMTarget.YETO / 12) + ")";
                                etoPointer.Value = (etopercentage * 8000);
                            }
                            else if (etopercentage < 50)
                            {
                                etopercentage = Math.Round(etopercentage, 2);
                                etoHeader.Text = etopercentage + " % \n" + "(" + AgentMasterDetails.PRG6 + "/" + (masterAMTarget.YETO / 12) + ")";
                                etoPointer.Value = (etopercentage * 16000);
                            }
                            else
                            {
                                etopercentage = Math.Round(etopercentage, 2);
                                etoHeader.Text = etopercentage + " % \n" + "(" + AgentMasterDetails.PRG6 + "/" + (masterAMTarget.YETO / 12) + ")";
                                etoPointer.Value = 860000;
                            }
                        }
                      
                    }
                    else
                    {
                        etoLbl.Text = "ETO %";
                        etoHeader.Text = "0 %" + "\n" + "(0 / 0)";
                        etoPointer.Value = 0;
                    }
                    #endregion
                    // A DLC1 greater than PREVDLC1 selects the profit display, and the difference
                    // is the number of workdays shown; otherwise the balance and loss display is
                    // used.
                    if (AgentMasterDetails.DLC1 > AgentMasterDetails.PREVDLC1)
                    {
                        var selectDSR = salesdb.Query<MasterDSR>("select * from MasterDSR where Salesman=?", Global.companyDetails.salescode).FirstOrDefault();
                        if (selectDSR != null)
                        {
                            // Daily target times the workday difference. For example, a
                            // TOTALTARGET of 30000 over 30 planned days, with DLC1 of 12 and
                            // PREVDLC1 of 10, gives 1000×2, shown as 2000.00.
                            var profitAmt = (selectDSR.TOTALTARGET / selectDSR.PLANNEDWORKINGDAYS) * (AgentMasterDetails.DLC1 - AgentMasterDetails.PREVDLC1);
                            lblDescription.Text = "Profit prv Day (" + (AgentMasterDetails.DLC1 - AgentMasterDetails.PREVDLC1) + " workdays) on Total @ " + selectDSR.NETTARGETBNTARGET + " is " + String.Format("{0:0.00}", Math.Round(Convert.ToDouble(profitAmt), 2));
                            lblProfit.Text = "Profit : " + String.Format("{0:0.00}", Math.Round(Convert.ToDouble(profitAmt), 2)) + " (" + (AgentMasterDetails.DLC1 - AgentMasterDetails.PREVDLC1) + " workdays)";
                            profitImg.Source = "profit.png";
                        }
                    }
                    else
                    {
                        // The balance is the sum of both targets minus the sum of both actuals.
                        // Profit is the average achieved per passed day times (PassWorkingDays −
                        // DLC1 + DELWRK). For example, 20000 achieved over 20 days, with DLC1 of 5
                        // and DELWRK of 1, gives 1000×16 = 16000.
                        if (Double.TryParse(((Convert.ToDouble(AgentMasterDetails.TARGETACTUAL) + Convert.ToDouble(AgentMasterDetails.WTRGTACTUALS)) - (Convert.ToDouble(AgentMasterDetails.YESACTUALS) + Convert.ToDouble(AgentMasterDetails.WHUACTUAL))).ToString(), out double balanceSales))
                        {
                            lblDescription.Text = "Balance Sales(Total):" + balanceSales.ToString();
                            lblProfit.Text = "Profit :" + (masterAMTarget.ActualAchieved / AgentMasterDetails.PassWorkingDays) * (AgentMasterDetails.PassWorkingDays - AgentMasterDetails.DLC1 + AgentMasterDetails.DELWRK);
                            profitImg.Source = "loss.png";
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Binds three data sources: one grouped performance row, one grouped collection row and
        /// the per-month chart points. Nothing is loaded when salesdb is null.
        /// </summary>
        private void ListViewBinding()
        {
            if (salesdb != null)
            {
                // Collapses all of the salesman's CusomerPerformance rows into one row. The
                // percentage columns divide a SUM by an AVG of the targets, so three rows each
                // targeting 1000 with 2400 total sales give 240%.
                var salesManCPerformList = salesdb.Query<CusomerPerformance>("SELECT SalesManCode,sum(TotalTargetAmt) as Target,sum(WTrgtAmt) as WTarget,sum(TotalTargetAmt + WTrgtAmt) as TotalTarget, sum(ActualRVAmt) as TotalSales,sum(WholeSaleActual) as WTotalSales, sum(TotalSalesSalesReturn+WholeSaleActual) as GTotalSales, SUM(ActualRVAmt)/AVG(TotalTargetAmt)*100 as SalesPercent, SUM(WholeSaleActual)/AVG(WTrgtAmt) * 100 as WSalesPercent,sum(TotalSalesSalesReturn+WholeSaleActual)/AVG(TotalTargetAmt+WTrgtAmt)*100 as GTotalSalesPercent,SUM(InsOSAMT) CollectionTarget,SUM(InstTotAMT) AchievedCollection,SUM(InsActAMT) as ActualCollected,SUM(InsOSAMT)-SUM(InsActAMT) BalanceTobeCollected,SUM(InsActAMT)/SUM(InsOSAMT) * 100 CollectionAchievedPercent, SUM(TotalETO) as ETO FROM CusomerPerformance where SalesManCode = ? Group by SalesManCode", Global.companyDetails.salescode).ToList();
                if (salesManCPerformList != null)
                {
                    // When the query matches nothing, the grid is bound to an empty list.
                    salesdataGrid.ItemsSource = salesManCPerformList;
                }

                // Same collection figures, computed from InvoiceDetail using OSAMT as the target.
                var salesManCollectionList = salesdb.Query<InvoiceDetail>("SELECT a.Salesman,  sum(OSAMT) CollectionTarget,sum(InstTotAMT) AchievedCollection,sum (InsActAMT) as ActualCollected, sum(OSAMT)-sum (InsActAMT) BalanceTobeCollected,sum (InsActAMT)/sum(OSAMT) * 100 CollectionAchievedPercent from InvoiceDetail a where a.Salesman = ? GROUP by  a.Salesman",Global.companyDetails.salescode).ToList();

                if (salesManCollectionList != null)
                {
                    collectionGrid.ItemsSource = salesManCollectionList;
                }

                #region GetYearChartDatas

                var monthlyProfits = new List<CustomTuple<string, int>>();

                // One row per memo value, ordered by instyear. Each row becomes one chart point
                // labelled "memo-instyear".
                var yearAMsales = salesdb.Query<CusomerPerformance>("select SUM(ActualRVAmt) Sales, SUM(WholeSaleActual) WSales,(SUM(ActualRVAmt)+SUM(WholeSaleActual)) TotalSales,memo,instyear from CusomerPerformance where SalesManCode=? Group By memo Order by instyear", Global.companyDetails.salescode);
                if (yearAMsales.ToList() != null)
                {
                    foreach (var s in yearAMsales.ToList())
                    {
                        // The (int) cast drops any fractional part of TotalSales, so 1234.9 is
                        // plotted as 1234.
                        monthlyProfits.Add(new CustomTuple<string, int>(s.memo + '-' + s.instyear, (int)s.TotalSales));
                    }

                    yearChart.ItemsSource = monthlyProfits;
                }
                #endregion
            }
        }

        /// <summary>
        /// Generic pair whose fixed property names Month and TotalSales label the two values
        /// whatever the type arguments are; used here as a string label and an int total for
        /// yearChart.
        /// </summary>
        public class CustomTuple<Tx, Ty>
        {
            public CustomTuple(Tx item1, Ty item2)
            {
                Month = item1;
                TotalSales = item2;
            }

            public Tx Month { get; set; }
            public Ty TotalSales { get; set; }
        }


        /// <summary>
        /// The database lives in the Personal folder. Only the first run copies the bundled file
        /// obtained through ISQLiteDb, so later runs keep any changes written to the local copy.
        /// </summary>
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "ObroRio.db3";
            string documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal); // Documents folder
            var path = Path.Combine(documentsPath, sqliteFilename);

            // Check if the DB file exists in the Documents folder
            if (!File.Exists(path))
            {
                // If it doesn't exist, copy it from the Assets
                var existingDb = DependencyService.Get<ISQLiteDb>().GetExistingDbFromAssets();

                // Copy the DB file
                File.Copy(existingDb, path);
            }
            // Each call opens a new connection on the same file; the constructor calls it once.
            return new SQLiteConnection(path);
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole root page with a new Login instead of navigating back, so this
            // dashboard is discarded.
            Application.Current.MainPage = new Login();
        }

        private void ScaleSecond_LabelCreated(object sender, ScaleLabelEventArgs args)
        {
            // Blanks every label the scale raises this event for, so that scale shows no text.
            args.Label = String.Empty;
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            // Opens the drawer if it is closed and closes it if it is open.
            navigationDrawer.ToggleDrawer();
        }
    }
}
