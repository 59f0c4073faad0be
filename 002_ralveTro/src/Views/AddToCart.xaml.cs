/*
 * Backs a cart page that lists package products from the local SQLite table NorsazoProductList,
 * lets the user change each row's quantity, unit and rate, and keeps a cart-total label equal to
 * the sum of all stored quantities. Each quantity handler reads its row's ids and limits from
 * labels at fixed child positions in the item template. It writes the change straight to the
 * database and then refreshes the total through getFooterData. Before moving on to the ViewCart
 * page for SalesId, BtnStart_Clicked or the ViewCart method checks the minimum-quantity rules.
 * They then write the selected package ids into SODetails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using SQLite;
using Syncfusion.SfAutoComplete.XForms;
using ralveTro.Modal;
using ralveTro.ViewModal;
using ralveTro.ViewModal.ReportFilterViewModals;
using static ralveTro.ViewModal.ReportFilterViewModals.AgeingViewModal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;
using Xamarin.Essentials;
using Syncfusion.XForms.ComboBox;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddToCart : ContentPage
    {
        /// <summary>
        /// Rows shown in the list and offered by the autocomplete; the autocomplete's SelectedIndex
        /// is used as an index into this collection.
        /// </summary>
        public ObservableCollection<NorsazoProductList> Items { get; set; }
        /// <summary>
        /// Holds a copy of the one product picked in the autocomplete while a search is active, and
        /// is empty otherwise.
        /// </summary>
        private ObservableCollection<NorsazoProductList> SearchedItems = new ObservableCollection<NorsazoProductList>();
        /// <summary>
        /// Sales order id given to the constructor; used as SOId when updating SODetails and passed
        /// on to the ViewCart page.
        /// </summary>
        int SalesId;
        /// <summary>
        /// Built fresh before each SODetails update as a pipe-separated list of selected package
        /// ids.
        /// </summary>
        StringBuilder strPackageIds;
        /// <summary>
        /// Quantity text captured when a quantity entry gains focus; TxtQty_Unfocused subtracts it
        /// from the new text to get the change to apply.
        /// </summary>
        string OldValue = "0";
        List<PackagesList> pkgdata;
        /// <summary>
        /// View model used only as the page's binding context.
        /// </summary>
        AgeingViewModal vm;
        /// <summary>
        /// Sets the binding context before InitializeComponent, then fills the greeting label and
        /// keeps the sales order id.
        /// </summary>
        public AddToCart(int Ids)
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            InitializeComponent();
            try
            {
                greetingLbl.Text = GreetingsViewModal.setLabel();
                SalesId = Ids;
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Rows flagged IsFiltered take priority; if there are none, getListData loads the default
        /// list instead.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
            {
               var filteredData =  conn.Query<NorsazoProductList>("select * from NorsazoProductList where IsFiltered=true");
                if(filteredData.Count > 0)
                {
                    // SQLite's sum over the whole table is read back into the Quantity column of a
                    // single result row.
                    var cartTotal = conn.Query<NorsazoProductList>("select sum(Quantity) as Quantity from NorsazoProductList");
                    Items = new ObservableCollection<NorsazoProductList>();
                    foreach (var data in filteredData)
                    {
                        List<Uom> uom = new List<Uom>();
                        // The unit list for a product is every row sharing its MasterId and
                        // PackageItemId, one row per unit, each with its own rate and Id.
                        uom = conn.Query<Modal.Uom>("select UnitId,BaseUnit,Rate,Id,MasterId,OriginalRate from NorsazoProductList where MasterId=? and PackageItemId=?", data.MasterId, data.PackageItemId).ToList();
                        Items.Add(new NorsazoProductList()
                        {
                            MasterId = data.MasterId,
                            AvailableStock = data.AvailableStock,
                            Name = data.Name,
                            Rate = data.Rate,
                            IsRateEditable = data.IsRateEditable,
                            OriginalRate = data.OriginalRate,
                            Image = data.Image,
                            Quantity = data.Quantity ?? "0",
                            Colors = data.Colors,
                            PackageType = data.PackageType,
                            MinQty = data.MinQty,
                            MaxQty = data.MaxQty,
                            Id = data.Id,
                            PackageItemId = data.PackageItemId,
                            Uom = uom,
                            UomIndex = data.UomIndex

                        });
                    }
                    // The total covers all rows in the table, not only the filtered rows on
                    // screen.
                    txtCartLbl.Text = cartTotal[0].Quantity.ToString();
                    listViewSf.ItemsSource = Items;
                    autoComplete.DataSource = Items;
                }
                else
                {
                    getListData();
                }
         
            }

        }


        /// <summary>
        /// Loads only rows with UnitId 0, one per product, sorted by PackageType descending, and
        /// attaches each product's unit rows as its Uom list.
        /// </summary>
        private void getListData()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    // sqlite-net creates the table only if it does not exist yet, so the queries
                    // below run on first use too.
                    conn.CreateTable<NorsazoProductList>();
                    var products = conn.Query<NorsazoProductList>("select * from NorsazoProductList where UnitId=0 order by PackageType desc");
                    var cartTotal = conn.Query<NorsazoProductList>("select sum(Quantity) as Quantity from NorsazoProductList");
                  
                    Items = new ObservableCollection<NorsazoProductList>();
                    foreach (var data in products)
                    {
                        List<Uom> uom = new List<Uom>();
                        uom = conn.Query<Modal.Uom>("select UnitId,BaseUnit,Rate,Id,MasterId,OriginalRate from NorsazoProductList where MasterId=? and PackageItemId=?", data.MasterId, data.PackageItemId).ToList();
                        Items.Add(new NorsazoProductList()
                        {
                            MasterId = data.MasterId,
                            AvailableStock = data.AvailableStock,
                            Name = data.Name,
                            Rate = data.Rate,
                            OriginalRate = data.OriginalRate,
                            IsRateEditable = data.IsRateEditable,
                            Image = data.Image,
                            Quantity = data.Quantity ?? "0",
                            Colors = data.Colors,
                            PackageType = data.PackageType,
                            MinQty = data.MinQty,
                            MaxQty = data.MaxQty,
                            Id = data.Id,
                            PackageItemId = data.PackageItemId,
                            Uom = uom,
                            UomIndex = data.UomIndex
                        });
                    }
                    txtCartLbl.Text = cartTotal[0].Quantity.ToString();

                }
                listViewSf.ItemsSource = Items;
                autoComplete.DataSource = Items;
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Raises a row's quantity by one in both the entry and the database; a rate label of "0"
        /// blocks the change, and PackageType 2 rows stop at their MaxQty.
        /// </summary>
        public void AddClick(object Sender, EventArgs args)
        {
            try
            {
                // The tapped image sits in the row's quantity layout, whose children are at fixed
                // indexes: 0 Id, 1 PackageType, 2 MinQty, 3 MaxQty, 5 a stack holding the quantity
                // entry.
                StackLayout qtyLayout = (StackLayout)((Element)((Image)Sender)).Parent;
                // Reads the label at index 4 of the third child of the row; the rate handlers keep
                // the original rate at that index of their layout.
                if (((Label)((StackLayout)((StackLayout)((Element)qtyLayout).Parent).Children[2]).Children[4]).Text == "0")
                {
                    DisplayAlert("Alert", "Rate should be greater than zero", "Ok");
                }
                else
                {
                    Label PrdLblId = (qtyLayout.Children[0] as Label);
                    Entry PrdLblQty = (qtyLayout.Children[5] as StackLayout).Children[0] as Entry;
                    Label PrdLbltype = (qtyLayout.Children[1] as Label);
                    Label PrdMaxQty = (qtyLayout.Children[3] as Label);
                    var qty = PrdLblQty.Text;
                    if (Convert.ToInt32(PrdLbltype.Text) == 2)
                    {
                        // For PackageType 2 with MaxQty 5, a quantity of 4 becomes 5, but a
                        // quantity of 5 is left unchanged and nothing is written.
                        if (Convert.ToInt32(qty) < Convert.ToInt32(PrdMaxQty.Text))
                        {
                            PrdLblQty.Text = (Convert.ToInt32(qty) + 1).ToString();
                            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                            {
                                conn.CreateTable<NorsazoProductList>();
                                // The database increments its own stored value, so it moves by the
                                // same step as the entry.
                                int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity+1 where Id=?", PrdLblId.Text);
                            }
                        }
                    }
                    else
                    {
                        PrdLblQty.Text = (Convert.ToInt32(qty) + 1).ToString();
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<NorsazoProductList>();
                            int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity+1 where Id=?", PrdLblId.Text);
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {

            }
            // Runs even if an exception was swallowed, so the total label is refreshed from the
            // database on every tap.
            getFooterData();
        }
        /// <summary>
        /// Lowers a row's quantity by one without going below 0, or below MinQty for PackageType 2;
        /// an empty entry is first reset in the database.
        /// </summary>
        public void MinusClick(object Sender, EventArgs args)
        {
            try
            {
                StackLayout qtyLayout = (StackLayout)((Element)((Image)Sender)).Parent;
                Label PrdLblId = (qtyLayout.Children[0] as Label);
                Entry PrdLblQty = (qtyLayout.Children[5] as StackLayout).Children[0] as Entry;
                Label PrdLblType = (qtyLayout.Children[1] as Label);
                Label PrdMinQty = (qtyLayout.Children[2] as Label);
                var qty = PrdLblQty.Text;
                // An empty entry resets the stored quantity to MinQty for PackageType 2 or to 0
                // otherwise; the entry text itself changes only in the decrement step below.
                if (qty.Equals(""))
                {
                    if (Convert.ToInt32(PrdLblType.Text) == 2)
                    {
                        qty = PrdMinQty.Text;
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<NorsazoProductList>();
                            int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=? where Id=?", PrdMinQty.Text, PrdLblId.Text);
                        }
                    }
                    else
                    {
                        qty = "0";
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<NorsazoProductList>();
                            int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=0 where Id=?", PrdLblId.Text);
                        }
                    }
                }

                // For PackageType 2 with MinQty 3 and an empty entry, qty becomes "3"; since 3 is
                // not greater than 3, no decrement follows.
                if (!qty.Equals("0"))
                {
                    if (Convert.ToInt32(PrdLblType.Text) == 2)
                    {
                        if (Convert.ToInt32(qty) > Convert.ToInt32(PrdMinQty.Text))
                        {
                            PrdLblQty.Text = (Convert.ToInt32(qty) - 1).ToString();
                            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                            {
                                conn.CreateTable<NorsazoProductList>();
                                int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity-1 where Id=?", PrdLblId.Text);
                            }
                        }
                    }
                    else
                    {
                        // For types other than 2, only a quantity of "0" stops the decrement, so 1
                        // goes to 0 and then stays there.
                        PrdLblQty.Text = (Convert.ToInt32(qty) - 1).ToString();
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            conn.CreateTable<NorsazoProductList>();
                            int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity-1 where Id=?", PrdLblId.Text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            getFooterData();
        }
        /// <summary>
        /// Sets the cart label to the sum of Quantity over every row in NorsazoProductList; every
        /// quantity handler except Add_Clicked calls it after its write.
        /// </summary>
        private void getFooterData()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<NorsazoProductList>();

                    var cartTotal = conn.Query<NorsazoProductList>("select sum(Quantity) as Quantity from NorsazoProductList");
                    txtCartLbl.Text = cartTotal[0].Quantity.ToString();
                }
            }
            catch (Exception ex)
            {

            }
        }

        void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
        {
            // Opens or closes the side drawer.
            navigationDrawer.ToggleDrawer();
        }
        void Logout_Clicked(System.Object sender, System.EventArgs e)
        {
            // Replaces the whole navigation stack with a new MainPage rather than pushing onto it.
            Application.Current.MainPage = new MainPage();
        }

        /// <summary>
        /// Swaps the list between the full Items collection and a one-item copy of the product
        /// picked in the autocomplete.
        /// </summary>
        private void Customer_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                // Before the selection changes, quantities held on the copied search item are
                // written back to the matching Items entry by Id, so the full list shows them.
                SearchedItems.ToList().ForEach(s => Items.Where(w => w.Id == s.Id).ToList().ForEach(f => f.Quantity = s.Quantity));
                var selectedIndex = autoComplete.SelectedIndex;
                if (selectedIndex >= 0)
                {
                    // Indexes Items directly, relying on the autocomplete's DataSource being that
                    // same collection in the same order.
                    var selectedItem = Items[selectedIndex];
                    SearchedItems.Clear();
                    // A new object is added, so the search view and the full list hold separate
                    // instances until the write-back above syncs quantities.
                    SearchedItems.Add(new NorsazoProductList()
                    {
                        MasterId = selectedItem.MasterId,
                        AvailableStock = selectedItem.AvailableStock,
                        Name = selectedItem.Name,
                        Rate = selectedItem.Rate,
                        OriginalRate = selectedItem.OriginalRate,
                        IsRateEditable = selectedItem.IsRateEditable,
                        Image = selectedItem.Image,
                        Quantity = selectedItem.Quantity == null ? "0" : selectedItem.Quantity,
                        Colors = selectedItem.Colors,
                        PackageType = selectedItem.PackageType,
                        MinQty = selectedItem.MinQty,
                        MaxQty = selectedItem.MaxQty,
                        Id = selectedItem.Id,
                        PackageItemId = selectedItem.PackageItemId,
                        Uom = selectedItem.Uom,
                        UomIndex = selectedItem.UomIndex

                    });

                    listViewSf.ItemsSource = SearchedItems;
                }
                else
                {
                    SearchedItems.Clear();
                    // A negative index means the selection was cleared, so the full list is shown
                    // again.
                    listViewSf.ItemsSource = Items;
                }
            }
            catch (Exception ex)
            {

            }
            
        }

        /// <summary>
        /// Checks that each filtered subcategory meets its MinQty, then saves the selected packages
        /// on the sales order and opens the cart; with no filtered rows it hands off to the
        /// ViewCart method.
        /// </summary>
        private void BtnStart_Clicked(object sender, EventArgs e)
        {
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
            {
                conn.CreateTable<NorsazoProductList>();

                //check minimum qty satisfy?
                var subCategories =conn.Query<NorsazoProductList>("select distinct SubCategoryId,MinQty,SubCategoryOrder from NorsazoProductList where IsFiltered=true").ToList();
                if (subCategories.Count > 0)
                {
                    int categoriesBelowMin =0;
                    foreach (var prdCat in subCategories)
                    {
                        // Sums quantities over every row of the subcategory, whether or not it is
                        // flagged IsFiltered.
                        var categoryCount = conn.Query<NorsazoProductList>("select sum(Quantity) as Quantity from NorsazoProductList where SubCategoryId=?", prdCat.SubCategoryId);
                        // With MinQty 10 and quantities 4 and 3 in a subcategory, the sum 7 is
                        // below 10, so the count rises and navigation is blocked.
                        if (Convert.ToInt32(categoryCount[0].Quantity) < Convert.ToInt32(prdCat.MinQty))
                        {
                            categoriesBelowMin = categoriesBelowMin + 1;
                        }
                    }
                    if(categoriesBelowMin>0)
                    {
                        DisplayAlert("Alert", "Package category minimum quantity not satifying", "Ok");
                        return;
                    }

                    conn.CreateTable<PackagesList>();
                    pkgdata = new List<PackagesList>();
                    pkgdata = conn.Table<PackagesList>().ToList();
                    strPackageIds = new StringBuilder();
                    // Only packages with BoolVal set are included; for ids A and B the builder
                    // holds "A|B|", and the TrimEnd below turns it into "A|B".
                    foreach (var data in pkgdata)
                    {
                        if (data.BoolVal)
                        {
                            strPackageIds.Append(data.PackageId + "|");
                        }
                    }
                    // If no package is selected, the next line writes a fixed GUID string instead
                    // of a list.
                    if (strPackageIds.Length == 0)
                    {
                        strPackageIds.Append("00000000-0000-0000-0000-000000000000");
                    }
                    conn.CreateTable<SODetails>();
                    int res = conn.Execute("Update SODetails set AsOnPackageIds=? where SOId=?", strPackageIds.ToString().TrimEnd('|'), SalesId);
                    // The cart page opens only when an SODetails row with this SOId was updated;
                    // otherwise the tap does nothing visible.
                    if (res > 0)
                    {
                        Navigation.PushAsync(new ViewCart(SalesId));
                    }
                }
                else
                {
                    ViewCart();
                }
            }
        }

        /// <summary>
        /// Checks the combo-pack rule for PackageType 3 rows, then saves the selected package ids
        /// on the sales order and opens the cart page.
        /// </summary>
        private async void ViewCart()
        {
            try
            {
                List<NorsazoProductList> products = new List<NorsazoProductList>();
                // Reset here because BtnStart_Clicked may already have filled the shared builder.
                strPackageIds = new StringBuilder();
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<NorsazoProductList>();
                    products = conn.Query<NorsazoProductList>("Select * from NorsazoProductList order by PackageType desc").ToList();
                    int count = 0;
                    int minnimumqty = 0;
                    foreach (var data in products)
                    {
                        // Quantities of all PackageType 3 rows are added up, and minnimumqty ends
                        // up as the MinQty of the last such row in query order.
                        if (Convert.ToInt32(data.PackageType) == 3 )
                        {
                           count = count + Convert.ToInt32(data.Quantity);
                           minnimumqty = Convert.ToInt32(data.MinQty);
                        }
                    }
                    // With two type 3 rows of quantity 1 and 2 and MinQty 5, the total 3 is below
                    // 5 and the alert reports 5; with no type 3 rows both values stay 0 and the
                    // check passes.
                    if (count<minnimumqty)
                    {
                        await DisplayAlert("Alert", "Combo pack minimum quantity should be " + minnimumqty, "Ok");
                        return;
                    }
                    conn.CreateTable<PackagesList>();
                    pkgdata = new List<PackagesList>();
                    pkgdata = conn.Table<PackagesList>().ToList();
                    foreach (var data in pkgdata)
                    {
                        if (data.BoolVal)
                        {
                            strPackageIds.Append(data.PackageId + "|");
                        }
                    }
                    if (strPackageIds.Length == 0)
                    {
                        strPackageIds.Append("00000000-0000-0000-0000-000000000000");
                    }
                    conn.CreateTable<SODetails>();
                    // Same save-and-navigate step as in BtnStart_Clicked: trailing pipe removed,
                    // and the cart page opens only if a row was updated.
                    int res = conn.Execute("Update SODetails set AsOnPackageIds=? where SOId=?", strPackageIds.ToString().TrimEnd('|'), SalesId);
                    if (res > 0)
                    {
                        await Navigation.PushAsync(new ViewCart(SalesId));
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }


        /// <summary>
        /// Adds one of a product and hides the add button; here the Id label is index 3 of the
        /// button's parent, a different layout from the quantity layout.
        /// </summary>
        private void Add_Clicked(object sender, EventArgs e)
        {
            try
            {
                var addButton = sender as Button;
                Label Id = (Label)((StackLayout)((Element)addButton).Parent).Children[3];
                // A null label is treated as "0"; the total is bumped locally by one instead of
                // being read back from the database.
                var cartTxt = txtCartLbl.Text == null ? "0" : txtCartLbl.Text;
                var count = Convert.ToInt32(cartTxt);
                txtCartLbl.Text = (count + 1).ToString();
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    conn.CreateTable<NorsazoProductList>();
                    int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity+1 where Id=?", Id.Text);
                }
                // Hidden only after the database write succeeds; an exception leaves the button
                // visible.
                addButton.IsVisible = false;
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Dims the tapped grid to half opacity and back, 50 ms each way, as tap feedback before
        /// running the cart checks.
        /// </summary>
        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                Grid layout = (Grid)sender;

                    await layout.FadeTo(0.5, 50);
                    await layout.FadeTo(1, 50);

                    // Not awaited; ViewCart catches its own exceptions and shows its own alerts.
                    ViewCart();
               

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Shows the package list modally on top of this page.
        /// </summary>
        private void BtnPkg_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new AvailablePkg());
        }

        /// <summary>
        /// Applies the difference between the entry's new text and the text saved on focus, so the
        /// stored quantity changes by the same amount.
        /// </summary>
        private void TxtQty_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                var qtyEntry = sender as Entry;
                // The entry sits in a stack inside the quantity layout, so the layout is two
                // parents up and holds the Id, type, min and max labels at indexes 0 to 3.
                StackLayout qtyLayout = (StackLayout)((Element)((StackLayout)((Element)qtyEntry).Parent)).Parent;
                Label Id = (Label)((StackLayout)qtyLayout).Children[0];
                Label PrdType = (Label)((StackLayout)qtyLayout).Children[1];
                Label PrdMinQty = (Label)((StackLayout)qtyLayout).Children[2];
                Label PrdMaxQty = (Label)((StackLayout)qtyLayout).Children[3];
                // OldValue is a single page field, so this relies on TxtQty_Focused having run for
                // this same entry just before.
                var oldvalue = OldValue;
                if (qtyEntry.Text.Equals(""))
                {
                    qtyEntry.Text = "0";

                }
                if (Convert.ToInt32(PrdType.Text) == 2)
                {
                    // Both limits are inclusive: with MinQty 2 and MaxQty 6, old value 3 and new
                    // value 6, the stored quantity grows by 3.
                    if (Convert.ToInt32(qtyEntry.Text) <= Convert.ToInt32(PrdMaxQty.Text) && Convert.ToInt32(qtyEntry.Text) >= Convert.ToInt32(PrdMinQty.Text))
                    {
                        using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                        {
                            int qtyChange = Convert.ToInt32(qtyEntry.Text) - Convert.ToInt32(oldvalue);
                            conn.CreateTable<NorsazoProductList>();
                            int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity+? where Id=?", qtyChange, Id.Text);
                        }
                    }
                    else
                    {
                        DisplayAlert("Alert", "Min-" + PrdMinQty.Text + " and Max-" + PrdMaxQty.Text, "Ok");
                        // An out-of-range value is replaced by the old text and nothing is
                        // written, so the entry and database stay in step.
                        qtyEntry.Text = oldvalue;
                    }
                }
                else
                {
                    using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                    {
                        // Types other than 2 have no limits, so any whole number is applied; old 4
                        // and new 1 subtract 3.
                        int qtyChange = Convert.ToInt32(qtyEntry.Text) - Convert.ToInt32(oldvalue);
                        conn.CreateTable<NorsazoProductList>();
                        int updatedRows = conn.Execute("Update NorsazoProductList set Quantity=Quantity+? where Id=?", qtyChange, Id.Text);
                    }
                }
            }
            catch (Exception ex)
            {

            }
            getFooterData();
        }

        /// <summary>
        /// Saves the text as it was before editing so TxtQty_Unfocused can work out the change.
        /// </summary>
        private void TxtQty_Focused(object sender, FocusEventArgs e)
        {
            var qtyEntry = sender as Entry;
            OldValue = qtyEntry.Text;
        }

        /// <summary>
        /// Switches a row to another unit: the rate, original rate, unit id and row Id shown in the
        /// row are replaced with the chosen unit's values, and its stored quantity is loaded.
        /// </summary>
        private void unitComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            var comboBox = sender as SfComboBox;
            var uom = (Uom)comboBox.SelectedItem;
            // The combo box's parent is the rate layout: index 1 is the rate entry, 2 the unit id
            // label, 4 the original rate label.
            StackLayout rateLayout = (StackLayout)((Element)comboBox).Parent;//Right layout
            (((StackLayout)rateLayout).Children[1] as Entry).Text = uom.Rate;
            (((StackLayout)rateLayout).Children[4] as Label).Text = uom.OriginalRate;
            // The row Id label now points at the chosen unit's row, so later add, minus and rate
            // edits update that unit's database row.
            StackLayout hiddenLayout = ((StackLayout)((StackLayout)((Element)(rateLayout as Element)).Parent).Children[3]);
            (hiddenLayout.Children[0] as Label).Text = uom.Id;
            Label unitIdLabel = (Label)((StackLayout)rateLayout).Children[2];
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
            {
                try
                {
                    // Finds the unit's row by UnitId and MasterId; if none is found the indexing
                    // throws, the catch skips it, and the quantity entry keeps its old text.
                    var unitRows = conn.Query<NorsazoProductList>("select Quantity,Id from NorsazoProductList where UnitId=? and MasterId=?", uom.UnitId, uom.MasterId);
                    (((StackLayout)hiddenLayout.Children[5]).Children[0] as Entry).Text = unitRows[0].Quantity.ToString();
                    // A search in progress means the list shows SearchedItems, so the in-memory
                    // quantity is updated in whichever collection is displayed.
                    if (autoComplete.SelectedIndex >= 0)
                    {
                        SearchedItems.Where(w => w.Id == unitRows[0].Id).ToList().ForEach(f => f.Quantity = unitRows[0].Quantity.ToString());
                    }
                    else
                    {
                        Items.Where(w => w.Id == unitRows[0].Id).ToList().ForEach(f => f.Quantity = unitRows[0].Quantity.ToString());
                    }

                }
                catch (Exception)
                {

               
                }
            }
           
            // Set after the try so the unit id label changes even when the quantity lookup fails.
            unitIdLabel.Text = uom.UnitId;
        }

        /// <summary>
        /// Saves an edited rate for the row, refusing any value below the original rate shown in
        /// the layout.
        /// </summary>
        private void Rate_Unfocused(object sender, FocusEventArgs e)
        {
            var rateEntry = sender as Entry;
            StackLayout rateLayout = (StackLayout)((Element)rateEntry).Parent;
            Label originalRate = (Label)(rateLayout).Children[4]; 
            // The row Id label is the first child of the quantity layout, index 3 of the rate
            // layout's parent.
            Label Id = (Label)((StackLayout)((StackLayout)((Layout<View>)rateLayout).Parent).Children[3]).Children[0];
            var val = originalRate.Text;
            // Parsed with the invariant culture: with original rate "10.5", "12" is kept, while
            // "9" or unreadable text brings the alert and resets the entry to "10.5".
            if (!double.TryParse(rateEntry.Text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double rate) || rate < double.Parse(originalRate.Text, CultureInfo.InvariantCulture))
            {
                DisplayAlert("Alert", "Can't apply rate less than original rate (AED:" + originalRate.Text + ")", "Ok");
                rateEntry.Text = originalRate.Text;
                val = originalRate.Text;
            }
            else
            {
                // The entered text itself is stored, so "1,200", which parses as 1200, is saved
                // with its comma.
                val = rateEntry.Text;
            }
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
            {
                conn.CreateTable<NorsazoProductList>();
                // The chosen value, original or entered, is written for the row Id in either
                // branch.
                int updatedRows = conn.Execute("Update NorsazoProductList set Rate=? where Id=?", val, Id.Text);
            }
        }
    }
}
