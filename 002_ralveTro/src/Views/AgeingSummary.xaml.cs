/*
 * Loads ageing figures from the local SQLite database into a tabbed page and fills each tab's list
 * and total labels. The constructor may drop the product category tab and then calls getData once.
 * getData opens one connection, creates each table if needed, reads every row and binds it. The
 * detail rows supply the totals shared by the monthly and slab tabs. Any exception inside getData
 * is reported with an alert instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SQLite;
using ralveTro.Modal;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgeingSummary : TabbedPage
    {
        //SQL Table Model List Declaration
        List<SlabAgeingTable> slabresultset;
        List<MonthlyAgeingTable> monthlyresultset;
        List<MonthlyCollectionAgeingTable> collectionresultset;
        List<AgeingDetailsTable> mainresulset;
        List<ProductAgeingTable> productresultset;
        /// <summary>
        /// Sum of NetAmount over all detail rows, computed in getData before any tab label reads
        /// it.
        /// </summary>
        double totalbalance;
        /// <summary>
        /// totalbalance plus OnAccount minus UnAdjusted, both taken from the first detail row only.
        /// </summary>
        double netbalance;

        #region Constructor
        public AgeingSummary()
        {
            InitializeComponent();

            // The product category tab stays only when LogCType is exactly "6".
            if(ralveTro.Utils.GeneralUrls.LogCType != "6")
            {
                Children.Remove(prodCategory);
            }

            getData();
        }
        #endregion

        #region User Defined Method
        private void getData()
        {
            try
            {
                mainresulset = new List<AgeingDetailsTable>();
                slabresultset = new List<SlabAgeingTable>();
                monthlyresultset = new List<MonthlyAgeingTable>();
                collectionresultset = new List<MonthlyCollectionAgeingTable>();
                productresultset = new List<ProductAgeingTable>();

                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    //Table Creation
                    conn.CreateTable<AgeingDetailsTable>();

                    // Fetch Records
                    mainresulset = conn.Table<AgeingDetailsTable>().ToList();
                    // A null NetAmount counts as "0.00". Each amount is parsed, formatted with "N"
                    // and parsed again in the current culture, which rounds it to two decimals
                    // before summing. For example, "10.456" becomes 10.46.
                    totalbalance = mainresulset.Sum(x => Convert.ToDouble(Convert.ToDouble(x.NetAmount ?? "0.00").ToString("N")));
                    // When the details table is empty, FirstOrDefault yields null, which converts
                    // to 0, so netbalance equals totalbalance. For example, a total of 500 with
                    // OnAccount "100" and UnAdjusted "20" gives 580.
                    netbalance = totalbalance + Convert.ToDouble(mainresulset.FirstOrDefault()?.OnAccount, CultureInfo.InvariantCulture) - Convert.ToDouble(mainresulset.FirstOrDefault()?.UnAdjusted, CultureInfo.InvariantCulture);

                    //Table Creation
                    conn.CreateTable<MonthlyAgeingTable>();

                    // Fetch Records
                    monthlyresultset = conn.Table<MonthlyAgeingTable>().ToList();
                    monthly.ItemsSource = monthlyresultset;
                    // The total uses default formatting, while the net balance below uses "N"
                    // grouping.
                    mntlyageingTBalance.Text = totalbalance.ToString();
                    mntlyageingOnAccount.Text = string.Format("{0:N}", (mainresulset.FirstOrDefault()?.OnAccount));
                    mntlyageingUnAdjusted.Text = string.Format("{0:N}", (mainresulset.FirstOrDefault()?.UnAdjusted));
                    // netbalance is already an "N" string, so the outer format passes it through
                    // unchanged.
                    mntlyageingNetBalance.Text = string.Format("{0:N}", (netbalance.ToString("N")));


                    //Table Creation
                    conn.CreateTable<SlabAgeingTable>();

                    // Fetch Records
                    slabresultset = conn.Table<SlabAgeingTable>().ToList();
                    slab.ItemsSource = slabresultset;
                    slabageingTBalance.Text = totalbalance.ToString();
                    slabageingOnAccount.Text = string.Format("{0:N}", (mainresulset.FirstOrDefault()?.OnAccount));
                    slabageingUnAdjusted.Text = string.Format("{0:N}", (mainresulset.FirstOrDefault()?.UnAdjusted));
                    slabageingNetBalance.Text = string.Format("{0:N}", (netbalance.ToString("N")));

                    //Table Creation
                    conn.CreateTable<MonthlyCollectionAgeingTable>();

                    // Fetch Records
                    collectionresultset = conn.Table<MonthlyCollectionAgeingTable>().ToList();
                    collection.ItemsSource = collectionresultset;
                    // Unlike the other tabs, the collection tab shows the net balance.
                    mcollageingTBalance.Text = netbalance.ToString();

                    //Table Creation
                    conn.CreateTable<ProductAgeingTable>();

                    // Fetch Records
                    productresultset = conn.Table<ProductAgeingTable>().ToList();
                    productCat.ItemsSource = productresultset;
                    // Balances are parsed in the current culture and the sum is shown with "N"
                    // formatting.
                    prodCatTBalance.Text = productresultset.Sum(x => Convert.ToDouble(x.Balance)).ToString("N");
                }

            }
            catch (Exception)
            {
                // Lists bound before the failure stay on screen.
                DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }
        #endregion
    }
}
