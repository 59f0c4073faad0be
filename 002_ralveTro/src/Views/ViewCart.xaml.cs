/*
 * Shows the order cart for one sales visit, lets the user change line quantities, and saves the
 * finished order to the local SQLite database before uploading it. Cart rows live in the
 * NorsazoProductList table: getListData reads the rows with a positive Quantity into the in-memory
 * Items collection. When rows with SubCategoryOrder 1 and 2 are both present, it spreads a
 * percentage of the order-1 total over the order-2 rows as a per-unit discount. The plus, minus
 * and remove handlers write quantity changes straight to the table and then call getFooterData,
 * which fills the gross, VAT, net and discount labels. BtnStart_Clicked checks the balance and
 * minimum quantities and may ask for feedback and per-subcategory reasons, which
 * SaveReason_Clicked completes. It then closes the visit, resets the cart table and uploads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Matcha.BackgroundService;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using Newtonsoft.Json;
using SQLite;
using ralveTro.ViewModal;
using Toasts.Forms.Plugin.Abstractions;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewCart : ContentPage
    {
        /// <summary>
        /// Rows shown in the cart list and in the search box. getListData rebuilds this collection
        /// from the table on each load. For order-2 rows in the discounted case, Rate holds the
        /// already discounted rate and Discount holds the per-unit discount, both as
        /// invariant-culture strings.
        /// </summary>
        [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
        public ObservableCollection<NorsazoProductLists> Items { get; set; }
       
        /// <summary>
        /// _datas is used only to push data to the server once an order is saved. SalesId is the
        /// visit id from the constructor, used as the key for SalesVisitHeaderData.Id and
        /// SODetails.SOId.
        /// </summary>
        private GetServerDatas _datas = new GetServerDatas(); int SalesId;
        /// <summary>
        /// View model set as the page's BindingContext; the page only sets HideBackDrop on it.
        /// </summary>
        ViewModal.ReportFilterViewModals.AgeingViewModal vm;
        /// <summary>
        /// Created fresh on each save attempt from SalesId; its first item's AvblBalance caps the
        /// order's net value.
        /// </summary>
        CustomerDetailsViewModal custDetailsViewModal;

        /// <summary>
        /// setSubCategoryList fills these lists. SubCategoryTable holds the raw rows, and
        /// SubCategoryLists holds one entry per row with its reason choices and an IsChanged flag
        /// that the reason combo box sets.
        /// </summary>
        public List<SubCategoryTable> SubCategoryTable;
        public List<SubCategoryList> SubCategoryLists;
        /// <summary>
        /// Every feedback row copied once per subcategory, with CatId set to that subcategory's
        /// MasterId. IsSelected marks the one reason picked for each CatId.
        /// </summary>
        List<SubCategoryReason> reason;
        List<RPFeedbackMasterTable> Feedbacks;

        public ObservableCollection<SubCategoryTable> SubCategory { get; set; }
        /// <summary>
        /// Deferred query over the subcategories that have no item in the cart. Each Count()
        /// re-runs it against the current Items.
        /// </summary>
        IEnumerable<SubCategoryList> FilterSubCat;

        /// <summary>
        /// Feedback text entered in BtnStart_Clicked, kept so SaveReason_Clicked can write it to
        /// the visit header later.
        /// </summary>
        string strfeedback = "";

        /// <summary>
        /// Ids is the sales visit id. The cart is loaded at the end, after the XAML controls exist.
        /// </summary>
        public ViewCart(int Ids)
        {
            vm = new ViewModal.ReportFilterViewModals.AgeingViewModal();
            vm.HideBackDrop = false;
            // BindingContext is set before InitializeComponent, so bindings resolve against vm as
            // soon as the XAML controls are created.
            BindingContext = vm;
            InitializeComponent();
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
               
                SalesId = Ids;
            }
            catch (Exception ex) { }
            
            // Placed outside the try, so the cart loads even if the greeting label fails.
            getListData();
        }
        /// <summary>
        /// Loads the cart from the table into Items and binds it to the list and the search box. It
        /// also toggles the save/continue buttons and finally refreshes the footer totals. Any
        /// exception is caught and ignored, so getFooterData still runs on whatever Items holds.
        /// </summary>
        void getListData()
        {
            try
            {
                  using (SQLite.SQLiteConnection conn = new SQLite.SQLiteConnection(App.DatabasePath, true))
                {
                    // sqlite-net creates the table if it is missing, so the queries below do not
                    // fail on a fresh database.
                    conn.CreateTable<NorsazoProductList>();
                    List<NorsazoProductList> filters = new List<NorsazoProductList>();
                    Items = new ObservableCollection<NorsazoProductLists>();
                    var filter = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=1").ToList();
                    var bonus = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=2").ToList();
                    // The discount case applies only when the cart has at least one order-1 row
                    // and at least one order-2 row. In this branch only those two groups are
                    // listed; rows with any other SubCategoryOrder are left out of Items.
                    if (filter.Count > 0 && bonus.Count>0)
                    {
                      conn.CreateTable<PackagesList>();
                      // Only the first returned row's DiscountPercentage is used below.
                      var discPer = conn.Query<PackagesList>("select DiscountPercentage from PackagesList where BoolVal=1").ToList();
                      double sumFilter = filter.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));
                      double sumBonus = bonus.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));

                      double dicountPer = discPer[0].DiscountPercentage;
                      // The payout is a percentage of the order-1 line total. Example: order-1
                      // lines totalling 200 with a 10 percent package give a payout of 20.
                      double discountPayout = sumFilter * dicountPer / 100;

                      // A non-empty cart shows the save button and hides the continue button; the
                      // empty-cart case below reverses this.
                      btnStart.IsVisible = true;
                      btnContinue.IsVisible = false;
                      foreach (var items in filter)
                      {
                        // Order-1 rows keep their stored rate and carry a zero discount.
                        Items.Add(new NorsazoProductLists()
                        {
                          MasterId = items.MasterId,
                          AvailableStock = items.AvailableStock,
                          Name = items.Name,
                          Rate = items.Rate,
                          Image = items.Image,
                          Quantity = items.Quantity,
                          Colors = items.Colors,
                          PackageType = items.PackageType,
                          MinQty = items.MinQty,
                          MaxQty = items.MaxQty,
                          Id = items.Id,
                          BaseUnit = items.BaseUnit,
                          PackageItemId = items.PackageItemId,
                          SubCategoryOrder = items.SubCategoryOrder,
                          Discount = "0",
                          SubCategoryId = Convert.ToInt32(items.SubCategoryId)
                        });
                      }

                      foreach (var items in bonus)
                      {
                        // Quantity cancels out, so each unit's discount is payout × rate /
                        // sumBonus, and the payout is split in proportion to line value. Example:
                        // payout 20, bonus lines A (2 × 5) and B (1 × 30), sumBonus 40. A gets 2.5
                        // off per unit (new rate 2.5) and B gets 15 off (new rate 15), so the
                        // total is 2×2.5 + 15 = 20.
                        double discountRate = discountPayout / sumBonus * (Convert.ToInt32(items.Quantity) * double.Parse(items.Rate, CultureInfo.InvariantCulture)) / Convert.ToInt32(items.Quantity);
                        double newRate = double.Parse(items.Rate, CultureInfo.InvariantCulture) - discountRate;

                        // Rate and Discount are rounded to two places and written with the
                        // invariant culture, so the footer's invariant parse reads them back
                        // correctly.
                        Items.Add(new NorsazoProductLists()
                        {
                          MasterId = items.MasterId,
                          AvailableStock = items.AvailableStock,
                          Name = items.Name,
                          Rate = Math.Round(newRate, 2).ToString(CultureInfo.InvariantCulture),
                          Image = items.Image,
                          Quantity = items.Quantity,
                          Colors = items.Colors,
                          PackageType = items.PackageType,
                          MinQty = items.MinQty,
                          MaxQty = items.MaxQty,
                          Id = items.Id,
                          BaseUnit = items.BaseUnit,
                          PackageItemId = items.PackageItemId,
                          SubCategoryOrder = items.SubCategoryOrder,
                          Discount = Math.Round(discountRate, 2).ToString(CultureInfo.InvariantCulture),
                          SubCategoryId = Convert.ToInt32(items.SubCategoryId)
                        });
                      }
                    }   
                    else
                    {
                      // Without the discount pairing, every row with a positive Quantity is listed
                      // at its stored rate.
                      filters = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0").ToList();
                      if (filters.Count > 0)
                      {
                        btnStart.IsVisible = true;
                        btnContinue.IsVisible = false;
                        
                        foreach (var items in filters)
                        {
                          Items.Add(new NorsazoProductLists()
                          {
                            MasterId = items.MasterId,
                            AvailableStock = items.AvailableStock,
                            Name = items.Name,
                            Rate = items.Rate,
                            Image = items.Image,
                            Quantity = items.Quantity,
                            Colors = items.Colors,
                            PackageType = items.PackageType,
                            MinQty = items.MinQty,
                            MaxQty = items.MaxQty,
                            Id = items.Id,
                            BaseUnit = items.BaseUnit,
                            PackageItemId = items.PackageItemId,
                            SubCategoryOrder = items.SubCategoryOrder,
                            Discount = "0",
                            SubCategoryId=Convert.ToInt32(items.SubCategoryId)
                          });
                        }
                      }
                      else
                      {
                        // Nothing in the cart: only the continue button, which goes back, is
                        // offered.
                        btnStart.IsVisible = false;
                        btnContinue.IsVisible = true;                       
                      }   
                    }
               }
                // The search box uses the same collection as the list, so its SelectedIndex
                // indexes Items directly in Customer_SelectionChanged.
                listViewSf.ItemsSource = Items;
                autoComplete.DataSource = Items;
            }
            catch(Exception ex)
            {

            }
            // Runs even after an exception, so the footer always reflects the current Items.
            getFooterData();
        }
        /// <summary>
        /// Plus button handler: adds one to a line's quantity in the entry and in the table. For
        /// lines other than type 2 it also recomputes the order-2 discounts in Items.
        /// </summary>
        public void AddClick(object Sender, EventArgs args)
        {
            try
            {
                // Controls are found by position in the tapped image's parent layout: 0 is the row
                // Id, 1 the type, 2 the min quantity, 3 the max quantity and 5 the quantity entry.
                // Reordering the row's XAML breaks these casts.
                var stackLayout = (StackLayout)((Image)Sender).Parent;

                var lblCId = (Label)stackLayout.Children[0];
                var lblItemQty = (Entry)stackLayout.Children[5];
                
                var lblTypeId = (Label)stackLayout.Children[1];
                var lblMaxQty = (Label)stackLayout.Children[3];
                string itemQty = lblItemQty.Text;

                // Type-2 lines stop at MaxQty and do not trigger a discount recalculation.
                if (Convert.ToInt32(lblTypeId.Text) == 2)
                {
                    if (Convert.ToInt32(itemQty) < Convert.ToInt32(lblMaxQty.Text))
                    {
                        lblItemQty.Text = (Convert.ToInt32(itemQty)+1).ToString();
                    
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                        {
                            conn.CreateTable<NorsazoProductList>();
                            conn.Execute("Update NorsazoProductList set Quantity=Quantity+1 where Id=?", lblCId.Text);
                        }
                    }
                }else
                    {
                    // Other lines have no upper limit. After incrementing, the order-2 discounts
                    // are recomputed because the order-1 total may have changed.
                    lblItemQty.Text = ( Convert.ToInt32(itemQty)+1).ToString();
                    
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                    {
                      conn.CreateTable<NorsazoProductList>();
                      conn.Execute("Update NorsazoProductList set Quantity=Quantity+1 where Id=?", lblCId.Text);
                     
                      // Re-read after the update so the sums include the new quantity.
                      var filter = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=1").ToList();
                      var bonus = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=2").ToList();
                      if (bonus.Count > 0)
                      {
                        conn.CreateTable<PackagesList>();
                        var discPer = conn.Query<PackagesList>("select DiscountPercentage from PackagesList where BoolVal=1").ToList();
                        double sumFilter = filter.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));
                        double sumBonus = bonus.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));

                        double dicountPer = discPer[0].DiscountPercentage;
                        double discountPayout = sumFilter * dicountPer / 100;

                        foreach (var items in bonus)
                        {
                          // The entry's quantity appears in both the numerator and the denominator
                          // and cancels, giving the same payout × rate / sumBonus as getListData.
                          // The stored rate is never replaced by the discounted one on this page,
                          // so repeated recalculation does not stack discounts.
                          double discountRate = discountPayout / sumBonus * (Convert.ToInt32(lblItemQty.Text) * double.Parse(items.Rate, CultureInfo.InvariantCulture)) / Convert.ToInt32(lblItemQty.Text);
                          double newRate = double.Parse(items.Rate, CultureInfo.InvariantCulture) - discountRate;
                          // Only the in-memory rows are updated; the table keeps the undiscounted
                          // rate.
                          Items.Where(w => w.Id == items.Id).ToList().ForEach(f => { f.Rate = Math.Round(newRate, 2).ToString(CultureInfo.InvariantCulture); });
                          Items.Where(w => w.Id == items.Id).ToList().ForEach(f => { f.Discount = Math.Round(discountRate, 2).ToString(CultureInfo.InvariantCulture); });
                        }
                      }
                    }
                    }
            }
            catch (Exception ex)
            {

            }
            // Refreshes the totals whether or not the update succeeded.
            getFooterData();
        }
        
        /// <summary>
        /// Minus button handler, using the same child positions as AddClick. An empty entry is
        /// first reset: type-2 lines go to their MinQty and other lines to 0. Quantities of 1 or 0
        /// are not decremented here, and type-2 lines never go below MinQty.
        /// </summary>
        public void MinusClick(object Sender, EventArgs args)
        {
            try
            {
                var stackLayout = (StackLayout)((Image)Sender).Parent;

                var lblCId = (Label)stackLayout.Children[0];
                var lblItemQty = (Entry)stackLayout.Children[5];
             
                var lblTypeId = (Label)stackLayout.Children[1];
                var lblMinQty = (Label)stackLayout.Children[2];
                string itemQty = lblItemQty.Text;

                // Empty entry: the stored quantity is reset instead of decremented.
                if (itemQty.Equals(""))
                {
                    if(Convert.ToInt32(lblTypeId.Text)==2)
                    {
                        // Type-2 lines restart at their minimum, and itemQty takes that value for
                        // the check below.
                        itemQty = lblMinQty.Text;
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                        {
                            conn.CreateTable<NorsazoProductList>();
                            conn.Execute("Update NorsazoProductList set Quantity=? where Id=?", lblMinQty.Text, lblCId.Text);
                        }
                    }else
                    {
                    // Other lines go to zero. The order-2 discounts are then recomputed from the
                    // table in the same way as in AddClick.
                    itemQty = "0";
                   
                     using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                     {
                         conn.CreateTable<NorsazoProductList>();
                         conn.Execute("Update NorsazoProductList set Quantity=0 where Id=?", lblCId.Text);

                        var filter = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=1").ToList();
                        var bonus = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=2").ToList();
                        if (bonus.Count > 0)
                        {
                          conn.CreateTable<PackagesList>();
                          var discPer = conn.Query<PackagesList>("select DiscountPercentage from PackagesList where BoolVal=1").ToList();
                          double sumFilter = filter.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));
                          double sumBonus = bonus.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));

                          double dicountPer = discPer[0].DiscountPercentage;
                          double discountPayout = sumFilter * dicountPer / 100;

                          foreach (var items in bonus)
                          {
                            double discountRate = discountPayout / sumBonus * (Convert.ToInt32(lblItemQty.Text) * double.Parse(items.Rate, CultureInfo.InvariantCulture)) / Convert.ToInt32(lblItemQty.Text);
                            double newRate = double.Parse(items.Rate, CultureInfo.InvariantCulture) - discountRate;
                            Items.Where(w => w.Id == items.Id).ToList().ForEach(f => { f.Rate = Math.Round(newRate, 2).ToString(CultureInfo.InvariantCulture); });
                            Items.Where(w => w.Id == items.Id).ToList().ForEach(f => { f.Discount = Math.Round(discountRate, 2).ToString(CultureInfo.InvariantCulture); });
                          }
                        }
                    }
                    } 
                }
                
                // Only quantities above 1 are decremented, so a line never reaches 0 through this
                // button; Remove_Clicked clears a line instead.
                if (!itemQty.Equals("1") && !itemQty.Equals("0"))
                 {
                    if (Convert.ToInt32(lblTypeId.Text) == 2)
                    {
                        // Type-2 lines decrement only while above MinQty. Example: MinQty 3 and
                        // quantity 3 leave the line unchanged.
                        if (Convert.ToInt32(itemQty) > Convert.ToInt32(lblMinQty.Text))
                        {
                            lblItemQty.Text = (Convert.ToInt32(itemQty) - 1).ToString();
                       
                            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                            {
                                conn.CreateTable<NorsazoProductList>();
                                conn.Execute("Update NorsazoProductList set Quantity=Quantity-1 where Id=?", lblCId.Text);
                                
                            }
                        }
                    }else
                    {
                        // Other lines drop by one, and the order-2 discounts are then recomputed
                        // with the new order-1 total.
                        lblItemQty.Text =  (Convert.ToInt32(itemQty) - 1).ToString();
                   
                     using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                     {
                         conn.CreateTable<NorsazoProductList>();
                         conn.Execute("Update NorsazoProductList set Quantity=Quantity-1 where Id=?", lblCId.Text);
                      
                      var filter = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=1").ToList();
                      var bonus = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=2").ToList();
                        if (bonus.Count > 0)
                        {
                          conn.CreateTable<PackagesList>();
                          var discPer = conn.Query<PackagesList>("select DiscountPercentage from PackagesList where BoolVal=1").ToList();
                          double sumFilter = filter.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));
                          double sumBonus = bonus.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));

                          double dicountPer = discPer[0].DiscountPercentage;
                          double discountPayout = sumFilter * dicountPer / 100;

                          foreach (var items in bonus)
                          {
                            double discountRate = discountPayout / sumBonus * (Convert.ToInt32(lblItemQty.Text) * double.Parse(items.Rate, CultureInfo.InvariantCulture)) / Convert.ToInt32(lblItemQty.Text);
                            double newRate = double.Parse(items.Rate, CultureInfo.InvariantCulture) - discountRate;
                            Items.Where(w => w.Id == items.Id).ToList().ForEach(f => { f.Rate = Math.Round(newRate, 2).ToString(CultureInfo.InvariantCulture); });
                            Items.Where(w => w.Id == items.Id).ToList().ForEach(f => { f.Discount = Math.Round(discountRate, 2).ToString(CultureInfo.InvariantCulture); });
                          }
                        }
                     }
                    }
                }
            }
            catch(Exception ex)
            {

            }
            // Totals are refreshed after every path, including the caught exception.
            getFooterData();
        }
        /// <summary>
        /// Computes the footer. Gross is the sum of rate × quantity over Items, VAT is 5 percent of
        /// gross, and net is gross plus VAT. The discount label is recomputed from the table.
        /// </summary>
        void getFooterData()
        {
            try
            {
                double grossValue = 0;
                foreach (var items in Items)
                {
                    // Lines with zero quantity add nothing to the gross.
                    if(!string.IsNullOrWhiteSpace(items.Quantity.ToString()) && Convert.ToInt32(items.Quantity) != 0)
                    {
                    // Uses the in-memory Rate, so order-2 lines count at their discounted rate and
                    // the gross is already net of the discount.
                    grossValue = grossValue + (Convert.ToDouble(items.Rate, CultureInfo.InvariantCulture) * Convert.ToInt32(items.Quantity));
                  }
                }

                // Example: gross 100 gives VAT 5 and net 105.
                double vatValue = 0.05 * grossValue;
                double netValue = grossValue + vatValue;

                // These are formatted with the current culture, and BtnStart_Clicked parses txtNet
                // with the current culture too.
                txtGross.Text = Math.Round(grossValue,2).ToString();
                txtVat.Text = Math.Round(vatValue,2).ToString();
                txtNet.Text = Math.Round(netValue,2).ToString();

                double disVal = 0;
                // The discount shown is computed from the table's quantities and stored rates, not
                // from Items.
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    var filter = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=1").ToList();
                    var bonus = conn.Query<NorsazoProductList>("Select * from NorsazoProductList where Quantity>0 and SubCategoryOrder=2").ToList();
                    if (bonus.Count > 0)
                    {
                      conn.CreateTable<PackagesList>();
                      var discPer = conn.Query<PackagesList>("select DiscountPercentage from PackagesList where BoolVal=1").ToList();
                      double sumFilter = filter.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));
                      double sumBonus = bonus.Sum(item => (Convert.ToInt32(item.Quantity) * double.Parse(item.Rate, CultureInfo.InvariantCulture)));

                      double dicountPer = discPer[0].DiscountPercentage;
                      double discountPayout = sumFilter * dicountPer / 100;

                      foreach (var items in bonus)
                      {
                        // Same per-unit split as getListData: payout × rate / sumBonus.
                        double discountRate = discountPayout / sumBonus * (Convert.ToInt32(items.Quantity) * double.Parse(items.Rate, CultureInfo.InvariantCulture)) / Convert.ToInt32(items.Quantity);

                        // Summed over all bonus units, this equals the payout. Example: 2 × 2.5 +
                        // 1 × 15 = 20.
                        disVal = disVal + (discountRate* Convert.ToInt32(items.Quantity));
                      }

                      txtDiscount.Text = Math.Round(disVal, 2).ToString(); ;
                    }else
                        txtDiscount.Text = "0.00";
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Opens or closes the side drawer.
        /// </summary>
        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        /// <summary>
        /// Replaces the whole page stack with MainPage.
        /// </summary>
        private void Logout_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// When a search result is picked, the list shows only that item; clearing the selection
        /// reloads the full cart.
        /// </summary>
        private void Customer_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                int i = autoComplete.SelectedIndex;
                // A negative index means nothing is selected, which leads to getListData.
                if (i >= 0)
                {
                    // Works because autoComplete.DataSource is Items, so positions match.
                    var item = Items[i];

                    // The single-item list uses the table type and copies neither Discount nor
                    // SubCategoryId. A null Quantity becomes "0".
                    ObservableCollection<NorsazoProductList> Sitems = new ObservableCollection<NorsazoProductList>();
                    Sitems.Add(new NorsazoProductList()
                    {
                        MasterId = item.MasterId,
                        AvailableStock = item.AvailableStock,
                        Name = item.Name,
                        Rate = item.Rate,
                        Image = item.Image,
                        Quantity = item.Quantity ?? "0",
                        Colors = item.Colors,
                        PackageType = item.PackageType,
                        MinQty = item.MinQty,
                        MaxQty = item.MaxQty,
                        Id = item.Id,
                        SubCategoryOrder=item.SubCategoryOrder
                    });
                    listViewSf.ItemsSource = Sitems;
                }
                else getListData();
            }
            catch(Exception ex)
            {

            }
        }
        /// <summary>
        /// Remove button: sets the line's quantity to 0 and reloads the cart. The row stays in the
        /// table but is dropped from the list because loading requires Quantity&gt;0.
        /// </summary>
        private void Remove_Clicked(object sender, EventArgs e)
        {
            try
            {
                var stackLayout = (StackLayout)((Button)sender).Parent;

                var lblCId = (Label)stackLayout.Children[0];

                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
                    conn.CreateTable<NorsazoProductList>();
                    // The row Id comes from the first child of the button's parent layout.
                    conn.Execute("Update NorsazoProductList set Quantity=0 where Id=?", lblCId.Text);
                }

                // A full reload recomputes the discounts and totals.
                getListData();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Builds the subcategory reason data and finds which subcategories have no item in the
        /// cart. If any are found, it shows the reason panel. BtnStart_Clicked saves directly only
        /// when none are found.
        /// </summary>
        void setSubCategoryList()
        {
           
            SubCategoryTable = new List<SubCategoryTable>();
            SubCategoryLists = new List<SubCategoryList>();
            reason = new List<SubCategoryReason>();
            Feedbacks = new List<RPFeedbackMasterTable>();

            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
            {
            
                conn.CreateTable<SubCategoryTable>();
                SubCategoryTable = conn.Query<SubCategoryTable>("select * from SubCategoryTable").ToList();
                Feedbacks = conn.Query<RPFeedbackMasterTable>("select * from RPFeedbackMaster").ToList();
                // Cross product: each subcategory gets its own copy of every feedback row.
                // Example: 3 subcategories and 4 feedback rows give 12 reasons, 4 per subcategory.
                foreach (var items in SubCategoryTable)
                {
                    foreach (var fb in Feedbacks)
                    {
                        reason.Add(new SubCategoryReason()
                        {
                            Id = fb.Id,
                            ReasonName = fb.Feedback,
                            IsSelected = false,
                            CatId = items.MasterId,
                            ReasonId = Convert.ToInt32(fb.FeedbackId)

                        }) ;
                    }

                    // IsVisible is true when the subcategory has at least one reason, meaning the
                    // feedback table is not empty.
                    SubCategoryLists.Add(new SubCategoryList()
                    {
                        Id = items.Id,
                        Name = items.Name,
                        MasterId = items.MasterId,
                        Reasons = reason.Where(e => e.CatId == items.MasterId).ToList(),
                        IsVisible = reason.Where(e => e.CatId == items.MasterId).ToList().Count>0?true:false,
                        IsChanged=false
                    });
                   
                }

            }
            // Keeps subcategories whose MasterId equals no cart item's SubCategoryId. An empty
            // Items keeps them all.
            FilterSubCat = SubCategoryLists.Where(subCategory => Items.All(cartItem => cartItem.SubCategoryId != subCategory.MasterId));
            lvSubCategory.ItemsSource = FilterSubCat;

            // cvList is only shown here and never hidden on this page.
            if (FilterSubCat.Count() > 0)
            {
                cvList.IsVisible = true;
            }
        }

        /// <summary>
        /// Save flow. The net amount is checked against the customer's balance, the user confirms,
        /// and the combo-pack and package-subcategory minimums are checked. For LogCType "6" the
        /// user gives feedback and missing-subcategory reasons. The visit is then closed, the cart
        /// reset, the order JSON stored and the data uploaded.
        /// </summary>
        private async void BtnStart_Clicked(object sender, EventArgs e)
        {
            custDetailsViewModal = new CustomerDetailsViewModal(SalesId);

            // A null balance counts as 0.00.
            var bal = Convert.ToDouble(custDetailsViewModal.Items[0].AvblBalance ?? "0.00");
            // Example: net 105 against a balance of 100 blocks the order with an alert.
            if (Convert.ToDouble(txtNet.Text??"0.00")> bal)
            {
                 await DisplayAlert("Sales Block", "Net amount exceeded the available balance(" + bal + ")", "Ok");
                 return;
            }

            // Declining the dialog ends the handler without changes.
            var result  =   await UserDialogs.Instance.ConfirmAsync(new ConfirmConfig()
            {
                Message = "Are you sure want to save order?",
                OkText = "Yes",
                CancelText ="No"
            });

            if (result)
            {
                try
                {
                    var ItemList = new List<NorsazoProductList>();
                    int qty = 0; int minqty = 0;
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                    {
                        conn.CreateTable<NorsazoProductList>();
                        // Only PackageType 3 rows are used below. minqty ends as the MinQty of the
                        // last such row in this order.
                        var itemQtyOrder = conn.Query<NorsazoProductList>("Select * from NorsazoProductList order by PackageType desc").ToList();

                        foreach (var items in itemQtyOrder)
                        {
                            // Quantities of all type-3 rows are summed. With no type-3 rows both
                            // values stay 0, so the check passes.
                            if (Convert.ToInt32(items.PackageType) == 3)
                            {
                                qty = qty + Convert.ToInt32(items.Quantity);
                                minqty = Convert.ToInt32(items.MinQty);
                            }
                        }
                        // Example: type-3 quantities 2 and 1 against a MinQty of 5 give 3 < 5, and
                        // the save is refused.
                        if (qty < minqty)
                        {
                          await DisplayAlert("Alert", "Combo pack minimum quantity should be " + minqty, "Ok");
                          return;
                        }


                    conn.CreateTable<NorsazoProductList>();
                    // One row per distinct SubCategoryId/MinQty pair among rows flagged
                    // IsFiltered.
                    var subCatIds = conn.Query<NorsazoProductList>("select distinct SubCategoryId,MinQty from NorsazoProductList where IsFiltered=true").ToList();

                    if (subCatIds.Count > 0)
                    {
                        int i = 0;
                        foreach(var items in subCatIds)
                        {
                            // Counts the subcategories whose summed quantity is below their
                            // MinQty. Example: MinQty 6 with line quantities 2 and 3 gives 5 < 6,
                            // so that subcategory fails.
                            if (Convert.ToInt32(conn.Query<NorsazoProductList>("select sum(Quantity) as Quantity from NorsazoProductList where SubCategoryId=?", items.SubCategoryId)[0].Quantity) < Convert.ToInt32(items.MinQty))
                                i++;
                        }
                        if (i > 0)
                        {
                            await DisplayAlert("Alert", "Package category minimum quantity not satifying", "Ok");
                            return;
                        }

                            // Only this login type is asked for feedback and reasons; the other
                            // branch saves with an empty feedback.
                            if (GeneralUrls.LogCType == "6")
                            {
                                // Cancel ends the handler silently; confirming with empty text
                                // shows an alert.
                                var feedbackPrompt = await UserDialogs.Instance.PromptAsync("Please enter sales feedback", "Sales Feedback", "Confirm", "Cancel", "");

                                if (feedbackPrompt.Ok)
                                {
                                    if (!string.IsNullOrEmpty(feedbackPrompt.Text))
                                    {
                                        strfeedback = feedbackPrompt.Text;
                                        // Missing subcategories leave the reason panel open, and
                                        // the order is finished by SaveReason_Clicked instead of
                                        // here.
                                        setSubCategoryList();
                                        if(FilterSubCat.Count() <= 0)
                                        {
                                        // Serialized from the in-memory Items, which keep their
                                        // quantities and discounted rates after the table reset
                                        // below.
                                        var jsonStr = JsonConvert.SerializeObject(Items.ToArray());
                                        conn.CreateTable<SalesVisitHeaderData>();
                                        // The visit must exist: the header row for SalesId is
                                        // marked closed and pending sync, and only a changed row
                                        // lets the save continue.
                                        if (conn.Execute("Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,SessionEndOn=?,SalesFeedback=? where Id=?", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), feedbackPrompt.Text, SalesId) > 0)
                                        {
                                            conn.CreateTable<NorsazoProductList>();
                                            // Clears the whole cart table: quantities, filter
                                            // flags, min quantities and ordering, and restores
                                            // each row's rate from OriginalRate. effectRow is the
                                            // number of rows touched.
                                            int effectRow = conn.Execute("Update NorsazoProductList set Quantity=0,IsFiltered=false,MinQty=0,SubCategoryOrder=0,Rate=OriginalRate,IsRateEditable=true");

                                            // Rows added for packages (PackageType above 0) are
                                            // removed entirely.
                                            conn.Execute("delete from NorsazoProductList where PackageType>0");

                                            conn.CreateTable<PackagesList>();
                                            // Deselects every package, so no discount percentage
                                            // applies to the next order.
                                            conn.Execute("update PackagesList set BoolVal=0");

                                            // Zero reset rows is treated as a failed save.
                                            if (effectRow > 0)
                                            {
                                                conn.CreateTable<SODetails>();
                                                // The order JSON goes into the existing SODetails
                                                // row for this visit; the upload runs only if that
                                                // row was updated.
                                                if (conn.Execute("Update SODetails set SOFullDetails=? where SOId=?", jsonStr, SalesId) > 0)
                                                {
                                                    // Uploads local data and then replaces the page
                                                    // stack with the dashboard.
                                                    await _datas.UploadData();
                                                    await DisplayAlert("Alert", "Sales order saved successfully", "Ok");
                                                    // Resets navigation to a new root, so the cart
                                                    // cannot be reached with Back.
                                                    Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                await DisplayAlert("Alert", "Sales order not saved.Please contact admin", "Ok");
                                                return;
                                            }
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
                                // The non-"6" path follows the same save sequence with an empty
                                // SalesFeedback.
                                var jsonStr = JsonConvert.SerializeObject(Items.ToArray());
                                conn.CreateTable<SalesVisitHeaderData>();
                                // The feedback column is written as an empty string literal.
                                if (conn.Execute("Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,SessionEndOn=?,SalesFeedback='' where Id=?", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SalesId) > 0)
                                {
                                    conn.CreateTable<NorsazoProductList>();
                                    int effectRow = conn.Execute("Update NorsazoProductList set Quantity=0,IsFiltered=false,MinQty=0,SubCategoryOrder=0,Rate=OriginalRate,IsRateEditable=true");

                                    conn.Execute("delete from NorsazoProductList where PackageType>0");

                                    conn.CreateTable<PackagesList>();
                                    conn.Execute("update PackagesList set BoolVal=0");

                                    if (effectRow > 0)
                                    {
                                        conn.CreateTable<SODetails>();
                                        if (conn.Execute("Update SODetails set SOFullDetails=? where SOId=?", jsonStr, SalesId) > 0)
                                        {
                                            await _datas.UploadData();
                                            await DisplayAlert("Alert", "Sales order saved successfully", "Ok");
                                            Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        await DisplayAlert("Alert", "Sales order not saved.Please contact admin", "Ok");
                                        return;
                                    }
                                }
                            }
                    }else
                    {
                            // No IsFiltered subcategories: the same feedback and save steps as
                            // above, without the subcategory minimum check.
                            if (GeneralUrls.LogCType == "6")
                            {
                                var feedbackPrompt = await UserDialogs.Instance.PromptAsync("Please enter sales feedback", "Sales Feedback", "Confirm", "Cancel", "");

                                if (feedbackPrompt.Ok)
                                {
                                    if (!string.IsNullOrEmpty(feedbackPrompt.Text))
                                    {
                                        strfeedback = feedbackPrompt.Text;
                                        setSubCategoryList();
                                        // Again, missing subcategories defer the save to
                                        // SaveReason_Clicked.
                                        if(FilterSubCat.Count() <= 0)
                                        {
                                        var jsonStr = JsonConvert.SerializeObject(Items.ToArray());
                                        conn.CreateTable<SalesVisitHeaderData>();
                                        if (conn.Execute("Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,SessionEndOn=?,SalesFeedback=? where Id=?", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), feedbackPrompt.Text, SalesId) > 0)
                                        {
                                            conn.CreateTable<NorsazoProductList>();
                                            int effectRow = conn.Execute("Update NorsazoProductList set Quantity=0,IsFiltered=false,MinQty=0,SubCategoryOrder=0,Rate=OriginalRate,IsRateEditable=true");

                                            conn.Execute("delete from NorsazoProductList where PackageType>0");

                                            conn.CreateTable<PackagesList>();
                                            conn.Execute("update PackagesList set BoolVal=0");

                                            if (effectRow > 0)
                                            {
                                                conn.CreateTable<SODetails>();
                                                if (conn.Execute("Update SODetails set SOFullDetails=? where SOId=?", jsonStr, SalesId) > 0)
                                                {
                                                    await _datas.UploadData();
                                                    await DisplayAlert("Alert", "Sales order saved successfully", "Ok");
                                                    Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                await DisplayAlert("Alert", "Sales order not saved.Please contact admin", "Ok");
                                                return;
                                            }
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
                                // The save sequence for other login types when no subcategory
                                // minimums apply.
                                var jsonStr = JsonConvert.SerializeObject(Items.ToArray());
                                conn.CreateTable<SalesVisitHeaderData>();
                                if (conn.Execute("Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,SessionEndOn=?,SalesFeedback='' where Id=?", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), SalesId) > 0)
                                {
                                    conn.CreateTable<NorsazoProductList>();
                                    int effectRow = conn.Execute("Update NorsazoProductList set Quantity=0,IsFiltered=false,MinQty=0,SubCategoryOrder=0,Rate=OriginalRate,IsRateEditable=true");

                                    conn.Execute("delete from NorsazoProductList where PackageType>0");

                                    conn.CreateTable<PackagesList>();
                                    conn.Execute("update PackagesList set BoolVal=0");

                                    if (effectRow > 0)
                                    {
                                        conn.CreateTable<SODetails>();
                                        if (conn.Execute("Update SODetails set SOFullDetails=? where SOId=?", jsonStr, SalesId) > 0)
                                        {
                                            await _datas.UploadData();
                                            await DisplayAlert("Alert", "Sales order saved successfully", "Ok");
                                            Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        await DisplayAlert("Alert", "Sales order not saved.Please contact admin", "Ok");
                                    }
                                }
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Any exception in the checks or the save shows a generic alert; no rollback
                    // is done here.
                    await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                }
            }
        }

        /// <summary>
        /// Continue button: returns to the previous page.
        /// </summary>
        private async void BtnContinue_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }

        /// <summary>
        /// Reason picker for one subcategory row. It records the chosen reason and flags that
        /// subcategory as answered.
        /// </summary>
        private void reasonComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {

            Syncfusion.XForms.ComboBox.SfComboBox reasonComboBox = (Syncfusion.XForms.ComboBox.SfComboBox)sender;
            SubCategoryReason res = (SubCategoryReason)reasonComboBox.SelectedItem;
            
            // Radio-style selection: within the chosen reason's CatId, only that reason stays
            // selected.
            reason.Where(x => x.CatId==res.CatId).ToList().ForEach(s => { s.IsSelected = s.Id == res.Id; });

            // The subcategory Id comes from the first child of the combo box's parent grid, so
            // that label must stay first.
            var lblId = (Label)((Grid)reasonComboBox.Parent).Children[0];
            SubCategoryLists.Where(x => x.Id == Convert.ToInt32(lblId.Text)).ToList().ForEach(s => { s.IsChanged = true; });
           }

        /// <summary>
        /// Finishes a save deferred by BtnStart_Clicked. Every missing subcategory needs a reason.
        /// The reasons are stored as JSON with the order, followed by the same close, reset, store
        /// and upload steps.
        /// </summary>
        private async void SaveReason_Clicked(object sender, EventArgs e)
        {
          
            var changedSubCategories = SubCategoryLists.Where(c => c.IsChanged == true).ToList();
   
            // Compares counts only. Example: 3 subcategories missing from the cart need 3 changed
            // entries before saving.
            if (FilterSubCat.Count() == changedSubCategories.Count())
            {
            List<SelectedReasonAndCategory> catReson = new List<SelectedReasonAndCategory>();
             
                foreach (var items in changedSubCategories)
                {
                    // Only the first selected reason for the subcategory's MasterId is taken
                    // below.
                    var reasonSelected= reason.Where(x => x.IsSelected == true && x.CatId == items.MasterId).ToList();
                    // CatId is filled from the subcategory's Id, not its MasterId.
                    catReson.Add(new SelectedReasonAndCategory()
                    {
                        CatId = items.Id.ToString(),
                        ReasonId=reasonSelected[0].ReasonId.ToString() 
                    });
                }

               // Reason pairs are serialized into the FBDetails column written below.
               var reasonsJson = JsonConvert.SerializeObject(catReson.ToArray());
            
               using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath, true))
                {
               var itemsJson = JsonConvert.SerializeObject(Items.ToArray());
                conn.CreateTable<SalesVisitHeaderData>();
                    // Uses the feedback text kept in strfeedback from BtnStart_Clicked.
                    if (conn.Execute("Update SalesVisitHeaderData set IsOpenSession=0,SyncStatus=1,IsVisitClosed=1,SessionEndOn=?,SalesFeedback=? where Id=?", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), strfeedback, SalesId) > 0)
                    {
                      conn.CreateTable<NorsazoProductList>();
                      int effectRow = conn.Execute("Update NorsazoProductList set Quantity=0,IsFiltered=false,MinQty=0,SubCategoryOrder=0,Rate=OriginalRate,IsRateEditable=true");

                        conn.Execute("delete from NorsazoProductList where PackageType>0");

                      conn.CreateTable<PackagesList>();
                      conn.Execute("update PackagesList set BoolVal=0");

                      if (effectRow > 0)
                        {
                      conn.CreateTable<SODetails>();
                      // Unlike BtnStart_Clicked, this also stores the reasons JSON alongside the
                      // order.
                      if (conn.Execute("Update SODetails set SOFullDetails=?,FBDetails=? where SOId=?", itemsJson, reasonsJson, SalesId) > 0)
                      {
                         await _datas.UploadData();
                         await DisplayAlert("Alert", "Sales order saved successfully", "Ok");
                         Application.Current.MainPage = new NavigationPage(new Dashboard(2));
                         return;
                      }
                    }
                    else
                    {
                      await DisplayAlert("Alert", "Sales order not saved.Please contact admin", "Ok");
                    }
                }
             }

            }else
            {
                // Shown when the number of answered subcategories differs from the number missing
                // from the cart.
                await DisplayAlert("Alert", "Please enter reason for all sub categories", "Ok");
            }

    
        }
    }
}
