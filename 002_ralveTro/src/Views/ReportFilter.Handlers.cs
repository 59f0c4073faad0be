/*
 * Event handlers for a report filter panel built from Syncfusion autocomplete boxes, with each
 * chosen filter id kept in static GeneralUrls fields. The filters form a cascade running from
 * company through division, branch, warehouse and salesman to customer, and from category through
 * sub-category to product. A SelectionChanged handler first resets every filter below it to a
 * single "All" or default entry, and loads its own box's list from the server when that box has no
 * selection. Unfocused handlers either restore the default when nothing is selected or copy the
 * chosen id into GeneralUrls. Loaders read the parent selections, build a URL from GeneralUrls
 * parts, fetch it through the shared client, and parse a JSON string that is nested inside a JSON
 * object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Acr.UserDialogs;
using ralveTro.Modal;
using ralveTro.Utils;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ralveTro.Views
{
    public partial class ReportFilter : ContentView
    {
        /// <summary>
        /// Replaces the category list with one "All" item and stores its MasterId 0 in
        /// GeneralUrls.CategoriesValue, so the box and the stored filter both mean "no
        /// restriction". The sub-category, product and prepared-by defaults below follow the same
        /// shape.
        /// </summary>
        private void setDefaultCategory()
        {
            try
            {
                List<GetCategories> Cat = new List<GetCategories>();
                Cat.Add(new GetCategories()
                {
                    MasterId = 0,
                    Name = "All",

                });
                sfCategories.DataSource = Cat;
                // With the only entry selected, SelectedIndex is 0 rather than negative, so the
                // Unfocused handler keeps this default instead of resetting it again.
                sfCategories.SelectedItem = Cat[0];
                GeneralUrls.CategoriesValue = 0;
            }
            catch (Exception ex)
            {
            }
        }
        private void setDefaultSubCategory()
        {
            try
            {
                List<GetSubCategories> source = new List<GetSubCategories>();
                source.Add(new GetSubCategories()
                {
                    MasterId = 0,
                    Name = "All",

                });
                sfSubCategories.DataSource = source;
                sfSubCategories.SelectedItem = source[0];
                GeneralUrls.SubCategoriesValue = 0;
            }
            catch (Exception ex)
            {
            }
        }
        private void setDefaultProduct()
        {
            try
            {
                List<GetProducts> source = new List<GetProducts>();
                source.Add(new GetProducts()
                {
                    MasterId = 0,
                    Name = "All",

                });
                sfProduct.DataSource = source;
                sfProduct.SelectedItem = source[0];
                GeneralUrls.ProductValue = 0;
            }
            catch (Exception ex)
            {
            }
        }
        private void setDefaultPreparedBy()
        {
            try
            {
                List<GetPreparedBy> source = new List<GetPreparedBy>();
                source.Add(new GetPreparedBy()
                {
                    MasterId = 0,
                    Name = "All",

                });
                sfPreparedby.DataSource = source;
                sfPreparedby.SelectedItem = source[0];
                GeneralUrls.PreparedbyValue = 0;
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Opens a date prompt preset to today. On confirm, the same yyyy-MM-dd text goes to the
        /// visible startDate label and to GeneralUrls.StartDateValue; cancelling leaves both
        /// unchanged, and any exception is caught and ignored.
        /// </summary>
        private async void Start_Clicked(object sender, EventArgs e)
        {
            try
            {
                DateTime dt = DateTime.Now;

                DatePromptResult result = await UserDialogs.Instance.DatePromptAsync
                 (
                     "",
                     selectedDate: DateTime.Now
                    );


                if (result.Ok)
                {
                    // The ToShortDateString round trip drops the time-of-day part and leaves
                    // midnight of the chosen day.
                    dt = Convert.ToDateTime(result.SelectedDate.ToShortDateString());
                    // The format is zero-padded, so month 3 and day 5 come out as "-03-05" and
                    // every value has the same width.
                    startDate.Text = string.Format(@"{0:yyyy-MM-dd}", dt);
                    GeneralUrls.StartDateValue = string.Format(@"{0:yyyy-MM-dd}", dt);

                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same flow as Start_Clicked, but for the end of the range, written to endDate and
        /// GeneralUrls.EndDateValue.
        /// </summary>
        private async void End_Clicked(object sender, EventArgs e)
        {
            try
            {
                DateTime dt = DateTime.Now;

                DatePromptResult result = await UserDialogs.Instance.DatePromptAsync
                 (
                     "",
                     selectedDate: DateTime.Now
                    );


                if (result.Ok)
                {
                    dt = Convert.ToDateTime(result.SelectedDate.ToShortDateString());
                    endDate.Text = string.Format(@"{0:yyyy-MM-dd}", dt);
                    GeneralUrls.EndDateValue = string.Format(@"{0:yyyy-MM-dd}", dt);

                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// A new company invalidates every other filter, so all of them, division included, are
        /// reset before the new company is examined. Company values 3 and 4 leave the division on
        /// its default and disable the box. Any other company re-enables the division, unless
        /// MenuMode lacks "0"; in that case the division is locked to value 2 when LogCType is "1"
        /// and MenuCType contains "2", and to value 6 when LogCType is anything other than "1".
        /// With LogCType "1" and no "2" in MenuCType, the division stays open.
        /// </summary>
        private void SfCompany_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            setDefaultDivisons();
            setDefaultBranch();
            setDefaultWarehouse();
            setDefaultStype();
            setDefaultCustStatus();
            setDefaultSalesman();
            setDefaultCustomer();
            setDefaultPayMode();
            setDefaultCategory();
            setDefaultSubCategory();
            setDefaultProduct();
            setDefaultPreparedBy();
            setDefaultSupplier();
            setDefaultExpenses();
            try
            {
                // A negative index means the box holds no chosen item, and then only the resets
                // above take effect.
                if (sfCompany.SelectedIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;

                    if (company.Value == 3 || company.Value == 4)
                    {
                        setDefaultDivisons();
                        layDivision.IsEnabled = false;
                    }
                    else
                    {
                        setDefaultDivisons();
                        layDivision.IsEnabled = true;
                        if (!GeneralUrls.MenuMode.Contains("0"))
                        {
                            if (GeneralUrls.LogCType == "1")
                            {
                                if (GeneralUrls.MenuCType.Contains("2"))
                                {
                                    // Both locking paths build a one-item division list, select
                                    // it, disable the box and write the same value to
                                    // GeneralUrls.DivisionValue, so the visible choice and the
                                    // stored filter match.
                                    List<Divission> Divi = new List<Divission>();
                                    Divi.Add(new Divission()
                                    {
                                        Value = 2,
                                        Item = "Norsazo",

                                    });
                                    sfDivision.DataSource = Divi;
                                    sfDivision.SelectedItem = Divi[0];
                                    layDivision.IsEnabled = false;
                                    GeneralUrls.DivisionValue = 2;
                                }
                            }
                            else
                            {
                                List<Divission> Divi = new List<Divission>();
                                Divi.Add(new Divission()
                                {
                                    Value = 6,
                                    Item = "Royal Prince",
                                });
                                sfDivision.DataSource = Divi;
                                sfDivision.SelectedItem = Divi[0];
                                layDivision.IsEnabled = false;
                                GeneralUrls.DivisionValue = 6;

                            }
                        }
                    }



                    // Stored last, so the company id is recorded even when the division was locked
                    // above.
                    GeneralUrls.CompanyValue = company.Value;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Leaving the company box with no chosen item brings back the default company instead of
        /// leaving the filter empty.
        /// </summary>
        private void SfCompany_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfCompany.SelectedIndex < 0)
                {
                    setDefaultCompany();
                }


            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Resets every filter below division. For division value 2, the branch is then locked to
        /// one entry with MasterID 12, and 12 is also written to GeneralUrls.BranchValue; any other
        /// division re-enables the branch box. The division value itself is stored last.
        /// </summary>
        private void SfDivision_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            setDefaultBranch();
            setDefaultWarehouse();
            setDefaultStype();
            setDefaultCustStatus();
            setDefaultSalesman();
            setDefaultCustomer();
            setDefaultPayMode();
            setDefaultCategory();
            setDefaultSubCategory();
            setDefaultProduct();
            setDefaultPreparedBy();
            setDefaultSupplier();
            setDefaultExpenses();
            try
            {
                if (sfDivision.SelectedIndex >= 0)
                {

                    Divission division = (Divission)sfDivision.SelectedItem;
                    if (division.Value == 2)
                    {
                        List<GetBranch> BR = new List<GetBranch>();
                        BR.Add(new GetBranch()
                        {
                            MasterID = 12,
                            Name = "NORSAZO",

                        });
                        sfBranch.DataSource = BR;
                        sfBranch.SelectedItem = BR[0];
                        layBranch.IsEnabled = false;
                        GeneralUrls.BranchValue = 12;
                    }
                    else
                    {
                        layBranch.IsEnabled = true;
                    }

                    GeneralUrls.DivisionValue = division.Value;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Only restores the default; the chosen division's value is stored by the selection
        /// handler, not here.
        /// </summary>
        private void SfDivision_Unfocused(object sender, FocusEventArgs e)
        {
            if (sfDivision.SelectedIndex < 0)
            {
                setDefaultDivisons();
            }
        }

        /// <summary>
        /// Resets the filters that depend on the branch. The branch id is stored in
        /// SfBranch_Unfocused, not here. A box with no selection triggers getBranch to fill its
        /// list.
        /// </summary>
        private void SfBranch_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

            setDefaultWarehouse();
            setDefaultStype();
            setDefaultCustStatus();
            setDefaultSalesman();
            setDefaultCustomer();
            setDefaultPayMode();
            setDefaultCategory();
            setDefaultSubCategory();
            setDefaultProduct();
            setDefaultPreparedBy();
            setDefaultSupplier();
            setDefaultExpenses();

            if (sfBranch.SelectedIndex < 0)
            {
                getBranch();
            }
        }
        /// <summary>
        /// On leaving the box, an empty selection falls back to the default, while a chosen branch
        /// has its MasterID copied into GeneralUrls.BranchValue.
        /// </summary>
        private void SfBranch_Unfocused(object sender, FocusEventArgs e)
        {
            if (sfBranch.SelectedIndex < 0)
            {
                setDefaultBranch();
            }
            else
            {
                GetBranch sbranch = (GetBranch)sfBranch.SelectedItem;
                GeneralUrls.BranchValue = sbranch.MasterID;
            }
        }

        /// <summary>
        /// Resets the filters below warehouse and loads the warehouse list when none is selected;
        /// getWarehouse needs both a company and a branch chosen first.
        /// </summary>
        private void SfWarehouse_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

            setDefaultStype();
            setDefaultCustStatus();
            setDefaultSalesman();
            setDefaultCustomer();
            setDefaultPayMode();
            setDefaultCategory();
            setDefaultSubCategory();
            setDefaultProduct();
            setDefaultPreparedBy();
            setDefaultSupplier();
            if (sfWarehouse.SelectedIndex < 0)
            {
                getWarehouse();
            }
        }
        /// <summary>
        /// Same fallback-or-store rule as the branch box, writing MasterID into
        /// GeneralUrls.WarehouseValue.
        /// </summary>
        private void SfWarehouse_Unfocused(object sender, FocusEventArgs e)
        {
            if (sfWarehouse.SelectedIndex < 0)
            {
                setDefaultWarehouse();
            }
            else
            {
                GetWarehouse warehouse = (GetWarehouse)sfWarehouse.SelectedItem;
                GeneralUrls.WarehouseValue = warehouse.MasterID;
            }
        }

        /// <summary>
        /// Sales type has no loader here. An empty selection restores the default, and a chosen
        /// item stores its Value, which getSalesman later uses as its first path segment.
        /// </summary>
        private void SfSalesType_Unfocused(object sender, FocusEventArgs e)
        {
            if (sfSalesType.SelectedIndex < 0)
            {
                setDefaultStype();
            }
            else
            {
                SalesType stype = (SalesType)sfSalesType.SelectedItem;

                GeneralUrls.SalesTypeValue = stype.Value;
            }
        }
        /// <summary>
        /// Stores the chosen customer status Value in the GeneralUrls.CustStatus field.
        /// </summary>
        private void SfCustStatus_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfCustStatus.SelectedIndex < 0)
                {
                    setDefaultCustStatus();
                }
                else
                {
                    CustStatus custStatus = (CustStatus)sfCustStatus.SelectedItem;

                    GeneralUrls.CustStatus = custStatus.Value;
                }


            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// A new salesman resets customer and the category, product and prepared-by filters. An
        /// empty box triggers getSalesman, which needs company, division and sales type already
        /// chosen.
        /// </summary>
        private void SfSalesman_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {

            setDefaultCustomer();
            setDefaultPayMode();
            setDefaultCategory();
            setDefaultSubCategory();
            setDefaultProduct();
            setDefaultPreparedBy();
            try
            {
                if (sfSalesman.SelectedIndex < 0)
                {
                    getSalesman();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Stores SalesManId, the same id that getCustomer and getAssignee put into their request
        /// paths.
        /// </summary>
        private void SfSalesman_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfSalesman.SelectedIndex < 0)
                {
                    setDefaultSalesman();
                }
                else
                {
                    GeneralUrls.SalesmanValue = ((GetSalesMan)sfSalesman.SelectedItem).SalesManId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Nothing is reset here; an empty box loads the customer list, which needs company,
        /// division, branch and salesman chosen.
        /// </summary>
        private void SfCustomer_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                if (sfCustomer.SelectedIndex < 0)
                {
                    getCustomer();
                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// An empty selection restores the default customer; otherwise its MasterId becomes
        /// GeneralUrls.CustomerValue.
        /// </summary>
        private void SfCustomer_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfCustomer.SelectedIndex < 0)
                {
                    setDefaultCustomer();
                }
                else
                {
                    GeneralUrls.CustomerValue = ((GetCustomer)sfCustomer.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Loads payment modes when none is selected; getPayMode needs a company and a branch.
        /// </summary>
        private void SfPaymentMode_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                if (sfPaymentMode.SelectedIndex < 0)
                {
                    getPayMode();
                }


            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the default or stores the chosen payment mode's MasterId.
        /// </summary>
        private void SfPaymentMode_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfPaymentMode.SelectedIndex < 0)
                {
                    setDefaultPayMode();
                }
                else
                {
                    GeneralUrls.PaymentModeValue = ((GetPaymentMode)sfPaymentMode.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A new category clears sub-category and product, which sit below it, before the category
        /// list is possibly reloaded.
        /// </summary>
        private void SfCategories_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            setDefaultSubCategory();
            setDefaultProduct();
            try
            {
                if (sfCategories.SelectedIndex < 0)
                {
                    // getCategory is called only when the box has no chosen item.
                    getCategory();
                }

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the "All" category when nothing is chosen; otherwise stores the category's
        /// MasterId.
        /// </summary>
        private void SfCategories_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfCategories.SelectedIndex < 0)
                {
                    setDefaultCategory();
                }
                else
                {
                    GeneralUrls.CategoriesValue = ((GetCategories)sfCategories.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// A new sub-category clears only the product filter.
        /// </summary>
        private void SfSubCategories_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            setDefaultProduct();
            try
            {
                if (sfSubCategories.SelectedIndex < 0)
                {
                    getSubCategory();
                }


            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the "All" product when nothing is chosen; otherwise stores the product's
        /// MasterId.
        /// </summary>
        private void SfProduct_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfProduct.SelectedIndex < 0)
                {
                    setDefaultProduct();
                }
                else
                {
                    GeneralUrls.ProductValue = ((GetProducts)sfProduct.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Loads the product list only when the box has no chosen item.
        /// </summary>
        private void SfProduct_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                if (sfProduct.SelectedIndex < 0)
                {
                    getProducts();
                }


            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the "All" sub-category or stores the chosen one's MasterId.
        /// </summary>
        private void SfSubCategories_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfSubCategories.SelectedIndex < 0)
                {
                    setDefaultSubCategory();
                }
                else
                {
                    GeneralUrls.SubCategoriesValue = ((GetSubCategories)sfSubCategories.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Loads the prepared-by list only when the box has no chosen item.
        /// </summary>
        private void SfPreparedby_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                if (sfPreparedby.SelectedIndex < 0)
                {
                    getPreparedBy();
                }


            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the "All" entry with id 0 or stores the chosen MasterId.
        /// </summary>
        private void SfPreparedby_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfPreparedby.SelectedIndex < 0)
                {
                    setDefaultPreparedBy();
                }
                else
                {
                    GeneralUrls.PreparedbyValue = ((GetPreparedBy)sfPreparedby.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Maps the check box to an int flag: checked stores 1, and any other state stores 0.
        /// </summary>
        private void InterBranch_StateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                if (e.IsChecked == true)
                {
                    GeneralUrls.IsInterBranch = 1;
                }
                else
                {
                    GeneralUrls.IsInterBranch = 0;
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Restores the default assignee when nothing is chosen; otherwise stores its MasterID.
        /// </summary>
        private void SfAsignee_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (sfAsignee.SelectedIndex < 0)
                {
                    setDefaultAssignee();
                }
                else
                {
                    GeneralUrls.AssigneeValue = ((GetAssigneeData)sfAsignee.SelectedItem).MasterID;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Choosing an assignee resets the customer filter. An empty box loads assignees, which
        /// requires a company and a salesman to be chosen.
        /// </summary>
        private void SfAsignee_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            setDefaultCustomer();
            if (sfAsignee.SelectedIndex < 0)
            {
                getAssignee();
            }
        }

        /// <summary>
        /// Falls back to BindYear when nothing is picked; otherwise the chosen item's Value is
        /// stored as text in GeneralUrls.YearValue.
        /// </summary>
        private void Year_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (year.SelectedIndex < 0)
                {
                    BindYear();
                }
                else
                {
                    GeneralUrls.YearValue = ((PaymentTerms)year.SelectedItem).Value.ToString();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Same rule as the year box: BindMonth when empty, otherwise Value as text in
        /// GeneralUrls.MonthValue.
        /// </summary>
        private void Month_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                if (month.SelectedIndex < 0)
                {
                    BindMonth();
                }
                else
                {
                    GeneralUrls.MonthValue = ((PaymentTerms)month.SelectedItem).Value.ToString();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Loads the branch list once a company is chosen, although only GeneralUrls.LogCType goes
        /// into the URL. The reply is an object whose GetBranchResult property holds JSON text, so
        /// it is parsed twice. The loading dialog is hidden on both success and failure, and a
        /// failure also shows an alert.
        /// </summary>
        private async void getBranch()
        {
            try
            {
                if (sfCompany.SelectedIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    try
                    {
                        // The dialog stays up across the await, so each exit path in this block
                        // must hide it.
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        var url = GeneralUrls.get_filter_branch_url + GeneralUrls.LogCType;


                        // A failed request or an unparseable reply moves control to the inner
                        // catch, which closes the dialog.
                        var jsonData = await client.GetStringAsync(url);
                        GetBranchResultOutPut listData = JsonConvert.DeserializeObject<GetBranchResultOutPut>(jsonData);
                        string _jdata = listData.GetBranchResult;
                        List<GetBranch> _Data = new List<GetBranch>();

                        // Second pass: the wrapped string is parsed into the item list that
                        // becomes the box's DataSource.
                        _Data = JsonConvert.DeserializeObject<List<GetBranch>>(_jdata);

                        // Only the list is replaced and no item is selected here; the stored
                        // branch id changes only when the user picks one and leaves the box.
                        sfBranch.DataSource = _Data;



                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Needs both a company and a salesman chosen. If either index is negative, nothing is
        /// requested. Failures hide the loading dialog without an alert.
        /// </summary>
        private async void getAssignee()
        {
            try
            {
                int comIndex = sfCompany.SelectedIndex;
                int SalIndex = sfSalesman.SelectedIndex;

                if (comIndex >= 0 && SalIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    GetSalesMan salesman = (GetSalesMan)sfSalesman.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        // The path is the base, then LogCType, then SalesManId; LogCType "1" and
                        // salesman 7 give base + "1/7".
                        var url = GeneralUrls.get_filter_assignee_url + GeneralUrls.LogCType + "/" + salesman.SalesManId.ToString();

                        var jsonData = await client.GetStringAsync(url);
                        GetAssigneeDataResultOutPut listData = JsonConvert.DeserializeObject<GetAssigneeDataResultOutPut>(jsonData);
                        string _jdata = listData.GetAssigneeDataResult;
                        List<GetAssigneeData> _Data = new List<GetAssigneeData>();

                        _Data = JsonConvert.DeserializeObject<List<GetAssigneeData>>(_jdata);
                        sfAsignee.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Same pattern as getBranch, but for the expense list: it is keyed only by LogCType, and
        /// errors close the dialog without an alert.
        /// </summary>
        private async void getExpense()
        {
            try
            {
                if (sfCompany.SelectedIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        var url = GeneralUrls.get_filter_expenses_url + GeneralUrls.LogCType;


                        var jsonData = await client.GetStringAsync(url);
                        GetExpensesResultOutPut listData = JsonConvert.DeserializeObject<GetExpensesResultOutPut>(jsonData);
                        string _jdata = listData.GetExpensesResult;
                        List<GetExpenses> _Data = new List<GetExpenses>();

                        _Data = JsonConvert.DeserializeObject<List<GetExpenses>>(_jdata);

                        sfExpense.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Requires a company and a branch, and fills the warehouse box from the server. Errors
        /// only hide the loading dialog.
        /// </summary>
        private async void getWarehouse()
        {
            try
            {
                int comIndex = sfCompany.SelectedIndex;
                int brIndex = sfBranch.SelectedIndex;

                if (comIndex >= 0 && brIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    GetBranch br = (GetBranch)sfBranch.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");

                        // The branch's MasterID is the last segment; with branch 12, the URL is
                        // base + LogCType + "/12".
                        var url = GeneralUrls.get_filter_warehouse_url + GeneralUrls.LogCType + "/" + br.MasterID.ToString();
                        var jsonData = await client.GetStringAsync(url);
                        GetWarehouseResultOutPut listData = JsonConvert.DeserializeObject<GetWarehouseResultOutPut>(jsonData);
                        string _jdata = listData.GetWarehouseResult;
                        List<GetWarehouse> _Data = new List<GetWarehouse>();

                        _Data = JsonConvert.DeserializeObject<List<GetWarehouse>>(_jdata);

                        sfWarehouse.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Requires company, division and sales type to be chosen. Unlike most loaders, a failure
        /// also shows an alert.
        /// </summary>
        private async void getSalesman()
        {
            try
            {
                int comIndex = sfCompany.SelectedIndex;
                int divIndex = sfDivision.SelectedIndex;

                int stIndex = sfSalesType.SelectedIndex;

                if (comIndex >= 0 && divIndex >= 0 && stIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    Divission div = (Divission)sfDivision.SelectedItem;

                    SalesType st = (SalesType)sfSalesType.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");

                        // The segment order is sales type, LogCType, division: sales type 1,
                        // LogCType "1" and division 2 give base + "1/1/2".
                        var url = GeneralUrls.get_filter_salesman_url + st.Value.ToString() + "/" + GeneralUrls.LogCType + "/" + div.Value.ToString();

                        var jsonData = await client.GetStringAsync(url);
                        GetSalesManResultOutPut listData = JsonConvert.DeserializeObject<GetSalesManResultOutPut>(jsonData);
                        string _jdata = listData.GetSalesManResult;
                        List<GetSalesMan> _Data = new List<GetSalesMan>();

                        _Data = JsonConvert.DeserializeObject<List<GetSalesMan>>(_jdata);

                        sfSalesman.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                        await Application.Current.MainPage.DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Requires company, division, branch and salesman to be chosen; if any index is negative,
        /// no request is made and the list is left as it was.
        /// </summary>
        private async void getCustomer()
        {
            try
            {
                int comIndex = sfCompany.SelectedIndex;
                int divIndex = sfDivision.SelectedIndex;

                int brIndex = sfBranch.SelectedIndex;
                int salesIndex = sfSalesman.SelectedIndex;


                if (comIndex >= 0 && divIndex >= 0 && brIndex >= 0 && salesIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    Divission div = (Divission)sfDivision.SelectedItem;
                    GetBranch br = (GetBranch)sfBranch.SelectedItem;
                    GetSalesMan salesman = (GetSalesMan)sfSalesman.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        // The segments are division, LogCType, branch MasterID, SalesManId and a
                        // constant 0; values 2, "1", 12 and 7 give base + "2/1/12/7/0".
                        var url = GeneralUrls.get_filter_cust_url + div.Value.ToString() + "/" + GeneralUrls.LogCType + "/" + br.MasterID.ToString() + "/" + salesman.SalesManId.ToString() + "/" + 0.ToString();


                        var jsonData = await client.GetStringAsync(url);
                        GetCustomerResultOutPut listData = JsonConvert.DeserializeObject<GetCustomerResultOutPut>(jsonData);
                        string _jdata = listData.GetCustomerResult;
                        List<GetCustomer> _Data = new List<GetCustomer>();

                        _Data = JsonConvert.DeserializeObject<List<GetCustomer>>(_jdata);
                        sfCustomer.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Loads suppliers keyed only by LogCType once any company is chosen; errors close the
        /// dialog silently.
        /// </summary>
        private async void getSupplier()
        {
            try
            {
                if (sfCompany.SelectedIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        var url = GeneralUrls.get_filter_supplier_url + GeneralUrls.LogCType;


                        var jsonData = await client.GetStringAsync(url);
                        GetSuppliersResultOutPut listData = JsonConvert.DeserializeObject<GetSuppliersResultOutPut>(jsonData);
                        string _jdata = listData.GetSuppliersResult;
                        List<GetSuppliers> _Data = new List<GetSuppliers>();

                        _Data = JsonConvert.DeserializeObject<List<GetSuppliers>>(_jdata);
                        sfSupplier.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Requires a company and a branch; the URL ends in LogCType + "/" + branch MasterID, the
        /// same shape as getWarehouse.
        /// </summary>
        private async void getPayMode()
        {
            try
            {
                int comIndex = sfCompany.SelectedIndex;
                int brIndex = sfBranch.SelectedIndex;

                if (comIndex >= 0 && brIndex >= 0)
                {
                    Companies company = (Companies)sfCompany.SelectedItem;
                    GetBranch br = (GetBranch)sfBranch.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        var url = GeneralUrls.get_filter_paymode_url + GeneralUrls.LogCType + "/" + br.MasterID.ToString();

                        var jsonData = await client.GetStringAsync(url);
                        GetPaymentModeResultOutPut listData = JsonConvert.DeserializeObject<GetPaymentModeResultOutPut>(jsonData);
                        string _jdata = listData.GetPaymentModeResult;
                        List<GetPaymentMode> _Data = new List<GetPaymentMode>();

                        _Data = JsonConvert.DeserializeObject<List<GetPaymentMode>>(_jdata);
                        // Replaces the payment mode list without selecting an item, so
                        // GeneralUrls.PaymentModeValue changes only when the user picks one.
                        sfPaymentMode.DataSource = _Data;


                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }




            }
            catch (Exception ex)
            {

            }
        }
    }
}
