/*
 * Lists stored packages from the local SQLite database and lets the user apply or remove them,
 * which changes the product rows in NorsazoProductList. Package rows are loaded once into pkgdata
 * and bound to lstPackage; the two button handlers then use each row's in-memory BoolVal to choose
 * which packages to act on. Packages of type 4 filter existing products by up to two subcategories
 * and units. Other package types insert or delete one product row per package item. Each SQLite
 * operation opens its own connection, and all exceptions are swallowed.
 */
using ralveTro.Modal;
using System;
using System.Collections.Generic;
using System.Linq;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AvailablePkg : ContentPage
    {

        /// <summary>
        /// Rows bound to lstPackage; their BoolVal values, not the table's, drive both handlers,
        /// and Pkg_Min_Clicked may replace this list while running.
        /// </summary>
        List<PackagesList> pkgdata = new List<PackagesList>();



        public AvailablePkg()
        {

            InitializeComponent();

            // Loading in the constructor fills the list before the page appears; a load failure
            // leaves an empty list.
            getPackages();
        }



        private void getPackages()
        {
            try
            {
                using (SQLite.SQLiteConnection sql = new SQLite.SQLiteConnection(App.DatabasePath, true))
                {

                    // CreateTable makes sure the table exists, so reading from a new database
                    // returns no rows instead of failing.
                    sql.CreateTable<PackagesList>();
                    pkgdata = new List<PackagesList>();
                    pkgdata = sql.Table<PackagesList>().ToList();
                    // The same objects are used as the ItemsSource and held in pkgdata.
                    lstPackage.ItemsSource = pkgdata;
                }
            }
            catch (Exception)
            {
            }
        }



        /// <summary>
        /// Removes every selected package, then closes the modal page whether or not anything
        /// failed.
        /// </summary>
        void Pkg_Min_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                int result = 0;
                foreach (PackagesList item in pkgdata)
                {
                    // For non-subcategory packages, removal deletes the product rows that were
                    // inserted for each of the package's items.
                    if (item.BoolVal && item.PackageType != 4)
                    {
                        using (SQLite.SQLiteConnection sql = new SQLite.SQLiteConnection(App.DatabasePath, true))
                        {
                            sql.CreateTable<PackageItem>();
                            List<PackageItem> listpkg_items = sql.Query<PackageItem>("Select * from PackageItem where PackageId=?", item.PackageId);

                            foreach (PackageItem pkg_item in listpkg_items)
                            {
                                sql.CreateTable<NorsazoProductList>();
                                // Only the count from the last item's delete is kept, so the
                                // package flag is cleared only if that last delete removed rows.
                                result = sql.Execute("Delete from NorsazoProductList where PackageItemId=?", pkg_item.PackageItemId);
                            }


                            if (result > 0)
                            {
                                sql.CreateTable<PackagesList>();
                                sql.Execute("update PackagesList set BoolVal=0 where PackageId=?", item.PackageId);
                            }
                        }
                    }
                    else if (item.BoolVal && item.PackageType == 4)
                    {
                        // For a subcategory package, the package is deselected and the filtering
                        // of every product is undone. Filters from packages still selected are
                        // then applied again.
                        using (SQLite.SQLiteConnection sql = new SQLite.SQLiteConnection(App.DatabasePath, true))
                        {
                            sql.CreateTable<PackagesList>();
                            sql.Execute("update PackagesList set BoolVal=0 where PackageId=?", item.PackageId);

                            sql.CreateTable<NorsazoProductList>();
                            // This update has no WHERE clause, so it resets every product row,
                            // including rows filtered by other packages.
                            result = sql.Execute("Update NorsazoProductList set IsFiltered=false,MinQty=0,SubCategoryOrder=0,IsRateEditable=true");

                            if (result > 0)
                            {
                                int updated_result = 0;
                                sql.CreateTable<NorsazoProductList>();
                                // Re-reading the table gives the stored BoolVal values, so the
                                // package just cleared is skipped. The foreach keeps using the
                                // list it started with.
                                pkgdata = sql.Table<PackagesList>().ToList();
                                foreach (PackagesList pkg in pkgdata)
                                {

                                    if (pkg.BoolVal)
                                    {
                                        sql.CreateTable<NorsazoProductList>();
                                        // The two subcategory ids are joined into the SQL text,
                                        // and the units are bound as parameters. For example, ids
                                        // 12 and 15 give "in (12,15)".
                                        foreach (var prd_pkg in sql.Query<NorsazoProductList>("Select SubCategoryId,Id from NorsazoProductList where SubCategoryId in (" + pkg.SubCategoryId + "," + pkg.SubCategoryId2 + ") and BaseUnit in (?,?)", pkg.Unit, pkg.Unit2))
                                        {

                                            // Ids are compared as strings. A row whose id matches
                                            // SubCategoryId gets MinQty and order 1; a row
                                            // matching SubCategoryId2 gets MinQty2 and order 2.
                                            if (prd_pkg.SubCategoryId == pkg.SubCategoryId.ToString())
                                                updated_result = sql.Execute("Update NorsazoProductList set IsFiltered=true,MinQty=" + pkg.MinQty + ",SubCategoryOrder=1,IsRateEditable=false where Id=" + prd_pkg.Id);
                                            else if (prd_pkg.SubCategoryId == pkg.SubCategoryId2.ToString())
                                                updated_result = sql.Execute("Update NorsazoProductList set IsFiltered=true,MinQty=" + pkg.MinQty2 + ",SubCategoryOrder=2,IsRateEditable=false where Id=" + prd_pkg.Id);

                                            // updated_result is never reset, so after one
                                            // successful update the flag is set again for every
                                            // later matching row.
                                            if (updated_result > 0)
                                            {
                                                sql.CreateTable<PackagesList>();
                                                sql.Execute("update PackagesList set BoolVal=1 where PackageId=?", pkg.PackageId);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Resetting result for each package stops one package's outcome from deciding
                    // the next package's flag update.
                    result = 0;
                }

            }
            catch (Exception)
            {

            }
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Applies the selected packages after checking how they are combined. An alert leaves the
        /// page open, while finishing or hitting an exception closes it.
        /// </summary>
        void Pkg_Add_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                List<PackagesList> subcateList = pkgdata.FindAll(element => element.BoolVal && element.PackageType == 4);
                List<PackagesList> pkgList = pkgdata.FindAll(element => element.BoolVal && element.PackageType != 4);
                // A subcategory package cannot be applied together with any other kind of package,
                // and at most one subcategory package can be applied.
                if (subcateList.Count > 0 && pkgList.Count > 0)
                {
                    DisplayAlert("Alert", "Can't mix any other type of packages when subcategory type is selected", "Ok");
                }
                else if (subcateList.Count > 1)
                {
                    DisplayAlert("Alert", "Only one subcategory type can select at a time", "Ok");
                }
                else
                {
                    int result = 0;

                    foreach (PackagesList item in pkgdata)
                    {
                        if (item.BoolVal && item.PackageType != 4)
                        {
                            using (SQLite.SQLiteConnection sql = new SQLite.SQLiteConnection(App.DatabasePath, true))
                            {
                                sql.CreateTable<PackageItem>();
                                List<PackageItem> listpkg_items = sql.Query<PackageItem>("Select * from PackageItem where PackageId=?", item.PackageId);

                                sql.CreateTable<NorsazoProductList>();
                                // Checks only the first package item to see whether the package is
                                // already applied. A package with no items throws here, and the
                                // catch then closes the page.
                                var product_availablity = sql.Query<NorsazoProductList>("Select MasterId from NorsazoProductList where PackageItemId=?", listpkg_items[0].PackageItemId);
                                if (product_availablity.Count <= 0)
                                {
                                    sql.CreateTable<NorsazoProductList>();
                                    // Before item products are inserted, rows filtered by a
                                    // subcategory package (order 1 or 2) are reset.
                                    sql.Execute("Update NorsazoProductList set IsFiltered=false,MinQty=0,SubCategoryOrder=0,IsRateEditable=false where SubCategoryOrder in (1,2)");

                                    foreach (PackageItem pkg_item in listpkg_items)
                                    {
                                        string color = "#ffe4c4";
                                        string pkg_prd_rate = pkg_item.Rate;
                                        string quantity = pkg_item.MinQty;
                                        // A special rate replaces the normal rate unless it is
                                        // null or "0". A free item (IsFOC "true") overrides both,
                                        // with rate "0.00" and a darker colour.
                                        if (pkg_item.SpecialRate != null && !pkg_item.SpecialRate.Equals("0"))
                                        {
                                            pkg_prd_rate = pkg_item.SpecialRate;
                                        }
                                        if (pkg_item.IsFOC != null && pkg_item.IsFOC.Equals("true"))
                                        {
                                            pkg_prd_rate = "0.00";
                                            color = "#D2B48C";
                                        }
                                        // Type 3 packages start each inserted product at quantity
                                        // "0" instead of the item's minimum.
                                        if (item.PackageType == 3)
                                            quantity = "0";
                                        List<Uom> listUOM = new List<Uom>();
                                        // Unit options come from the existing product rows that
                                        // have the same MasterId as the item's product.
                                        listUOM = sql.Query<Uom>("select UnitId,BaseUnit,Rate,Id,MasterId from NorsazoProductList where MasterId=?", pkg_item.ProductId).ToList();
                                        // Setting PackageItemId links the inserted row to its
                                        // package item, and Pkg_Min_Clicked uses that link to
                                        // delete it later.
                                        var packageProduct = new NorsazoProductList
                                        {
                                            MasterId = pkg_item.ProductId,
                                            Name = pkg_item.ProductName,
                                            BaseUnit = pkg_item.BaseUnit,
                                            UnitId = "0",
                                            Rate = pkg_prd_rate,
                                            OriginalRate = pkg_prd_rate,
                                            IsRateEditable = false,
                                            AvailableStock = pkg_item.AvailableStock,
                                            Image = ralveTro.Utils.GeneralUrls.service_domain + "Images/" + pkg_item.ProductId + ".jpg",
                                            Quantity = quantity,
                                            Colors = color,
                                            PackageType = item.PackageType.ToString(),
                                            MinQty = pkg_item.MinQty,
                                            MaxQty = pkg_item.MaxQty,
                                            PackageItemId = pkg_item.PackageItemId,
                                            Uom = listUOM,
                                            UomIndex = 0,
                                        };
                                        sql.CreateTable<NorsazoProductList>();
                                        // result keeps only the last insert's count and is not
                                        // reset between packages.
                                        result = sql.Insert(packageProduct);
                                    }
                                    // On success, every subcategory package is deselected in the
                                    // table, and then this package is marked as selected.
                                    if (result > 0)
                                    {
                                        sql.CreateTable<PackagesList>();
                                        sql.Execute("update PackagesList set BoolVal=0 where PackageType=4");
                                        sql.CreateTable<PackagesList>();
                                        sql.Execute("update PackagesList set BoolVal=1 where PackageId=?", item.PackageId);
                                    }
                                }
                            }
                        }
                        else if (item.BoolVal && item.PackageType == 4)
                        {
                            using (SQLite.SQLiteConnection sql = new SQLite.SQLiteConnection(App.DatabasePath, true))
                            {


                                sql.CreateTable<NorsazoProductList>();
                                // Product rows are deleted by their PackageItemId before the
                                // subcategory filter is applied.
                                sql.Execute("Delete from NorsazoProductList where PackageItemId!='00000000-0000-0000-0000-000000000000'");

                                sql.CreateTable<NorsazoProductList>();
                                // Here Quantity is also reset to 0, which does not happen in the
                                // non-subcategory branch.
                                sql.Execute("Update NorsazoProductList set IsFiltered=false,MinQty=0,SubCategoryOrder=0,Quantity=0,IsRateEditable=true where SubCategoryOrder in (1,2)");

                                sql.CreateTable<NorsazoProductList>();
                                // Uses the same two-subcategory, two-unit selection as the
                                // re-filtering step in Pkg_Min_Clicked.
                                foreach (var prd_pkg in sql.Query<NorsazoProductList>("Select SubCategoryId,Id from NorsazoProductList where SubCategoryId in (" + item.SubCategoryId + "," + item.SubCategoryId2 + ") and BaseUnit in (?,?)", item.Unit, item.Unit2))
                                {

                                    if (prd_pkg.SubCategoryId == item.SubCategoryId.ToString())
                                        result = sql.Execute("Update NorsazoProductList set IsFiltered=true,MinQty=" + item.MinQty + ",SubCategoryOrder=1,IsRateEditable=false where Id=" + prd_pkg.Id);
                                    else if (prd_pkg.SubCategoryId == item.SubCategoryId2.ToString())
                                        result = sql.Execute("Update NorsazoProductList set IsFiltered=true,MinQty=" + item.MinQty2 + ",SubCategoryOrder=2,IsRateEditable=false where Id=" + prd_pkg.Id);

                                    // result can still hold a success from an earlier update, so
                                    // the flags may be rewritten even for a row that matched
                                    // neither id.
                                    if (result > 0)
                                    {
                                        sql.CreateTable<PackagesList>();
                                        // Clearing every package flag before setting this one
                                        // leaves this subcategory package as the only selected
                                        // package in the table.
                                        sql.Execute("update PackagesList set BoolVal=0");
                                        sql.CreateTable<PackagesList>();
                                        sql.Execute("update PackagesList set BoolVal=1 where PackageId=?", item.PackageId);
                                    }
                                }
                            }
                        }
                    }
                    // Reached only after the loop completes, so the page stays open when an alert
                    // was shown.
                    Navigation.PopModalAsync();

                }
            }
            catch (Exception)
            {
                // Any failure during apply still closes the page, and changes already committed by
                // separate Execute calls stay in place.
                Navigation.PopModalAsync();
            }
        }



    }
}
