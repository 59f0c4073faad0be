/*
 * Fills a chain of report filter lists from a web service: company and branch lead to categories,
 * adding a category leads to subcategories, adding a subcategory leads to products, and company
 * plus division lead to prepared-by names. Each loader runs only when every control it depends on
 * has a selection, builds its URL from a GeneralUrls base, GeneralUrls.LogCType and the selected
 * ids joined by "/", and fetches it through the shared client while a loading overlay is shown.
 * The reply is decoded twice and bound to the next control's DataSource. The supplier and expense
 * handlers copy the chosen MasterId into static GeneralUrls values on unfocus, or fall back to a
 * default or a reload when nothing is chosen.
 */
using ralveTro.Data;
using ralveTro.Modal;
using ralveTro.Services;
using ralveTro.Utils;
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Syncfusion.Data.Extensions;
using Syncfusion.ListView.XForms;

namespace ralveTro.Views
{
    public partial class ReportFilter : ContentView
    {

        /// <summary>
        /// Loads the categories for the selected branch into sfCategories, so a branch must be
        /// chosen before this is called.
        /// </summary>
        async void getCategory()
        {
            try
            {
               
                int cmpCode = sfCompany.SelectedIndex;
                int brCode = sfBranch.SelectedIndex;
                // SelectedIndex is negative while nothing is chosen, so without a company and a
                // branch the method returns and the current categories stay as they are.
                if (cmpCode >= 0 && brCode >= 0 )
                {
                    var cmpSelect = (Companies)sfCompany.SelectedItem;
                    var brSelect = (GetBranch)sfBranch.SelectedItem;
                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        // With a branch MasterID of 7 the request path is the category base URL,
                        // then LogCType, then "/7".
                        string takeResultString = await client.GetStringAsync(GeneralUrls.get_filter_category_url + GeneralUrls.LogCType + "/" + brSelect.MasterID);
                        var resultOutput = JsonConvert.DeserializeObject<GetCategoriesResultOutPut>(takeResultString);
                        // The reply is a JSON object whose GetCategoriesResult property holds the
                        // list as a JSON string, so that string is deserialized a second time.
                        string takeResultset = resultOutput.GetCategoriesResult;
                        List<GetCategories> getCategories = new List<GetCategories>();
                        getCategories = JsonConvert.DeserializeObject<List<GetCategories>>(takeResultset);
                        sfCategories.DataSource = getCategories;
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        // On a failed request or bad JSON the overlay is still hidden, and
                        // sfCategories keeps its previous DataSource.
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Loads the subcategories for the selected branch and category into sfSubCategories, one
        /// level below getCategory.
        /// </summary>
        async void getSubCategory()
        {
            try
            {
                int cmpCode = sfCompany.SelectedIndex;
                int brCode = sfBranch.SelectedIndex;
                int catCode = sfCategories.SelectedIndex;
                // A company, a branch and a category must all be selected, otherwise nothing is
                // requested.
                if (cmpCode >= 0 && brCode >= 0 &&  catCode >=0)
                {
                    var cmpSelect = (Companies)sfCompany.SelectedItem;
                    var brSelect = (GetBranch)sfBranch.SelectedItem;
                    var category_select = (GetCategories)sfCategories.SelectedItem;

                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        // Branch 7 and category MasterId 3 give the subcategory base URL plus
                        // LogCType, then "/7/3".
                        string takeResultString = await client.GetStringAsync(GeneralUrls.get_filter_subcategory_url + GeneralUrls.LogCType + "/" + brSelect.MasterID +"/" + category_select.MasterId);
                        var resultOutput = JsonConvert.DeserializeObject<GetSubCategoriesResultOutPut>(takeResultString);
                        string takeResultset = resultOutput.GetSubCategoriesResult;
                        List<GetSubCategories> subCategories = new List<GetSubCategories>();
                        subCategories = JsonConvert.DeserializeObject<List<GetSubCategories>>(takeResultset);
                        sfSubCategories.DataSource = subCategories;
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
        /// Loads the products for the selected branch, category and subcategory into sfProduct, the
        /// last level of the chain.
        /// </summary>
        async void getProducts()
        {
            try
            {
                int cmpCode = sfCompany.SelectedIndex;
                int brCode = sfBranch.SelectedIndex;
                int catCode = sfCategories.SelectedIndex;
                int subCatCode = sfSubCategories.SelectedIndex;
                if (cmpCode >= 0 && brCode >= 0 && catCode >= 0 && subCatCode >= 0)
                {
                    var cmpSelect = (Companies)sfCompany.SelectedItem;
                    var brSelect = (GetBranch)sfBranch.SelectedItem;
                    var catSelect = (GetCategories)sfCategories.SelectedItem;
                    var subCatSelect = (GetSubCategories)sfSubCategories.SelectedItem;

                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        // Branch 7, category 3 and subcategory 12 give the product base URL plus
                        // LogCType, then "/7/3/12".
                        string takeResultString = await client.GetStringAsync(GeneralUrls.get_filter_product_url + GeneralUrls.LogCType + "/" + brSelect.MasterID + "/" + catSelect.MasterId + "/" + subCatSelect.MasterId);
                        var resultOutput = JsonConvert.DeserializeObject<GetProductsResultOutPut>(takeResultString);
                        string takeResultset = resultOutput.GetProductsResult;
                        List<GetProducts> products = new List<GetProducts>();
                        products = JsonConvert.DeserializeObject<List<GetProducts>>(takeResultset);
                        sfProduct.DataSource = products;
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception ex)
                    {
                        UserDialogs.Instance.HideLoading();
                    }
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Loads the prepared-by list for the selected division into sfPreparedby, separate from
        /// the branch chain.
        /// </summary>
        async void getPreparedBy()
        {
            try
            {
                int cmpCode = sfCompany.SelectedIndex;
                int dvCode = sfDivision.SelectedIndex;
                if (cmpCode >= 0 && dvCode >= 0 )
                {
                    var cmpSelect = (Companies)sfCompany.SelectedItem;
                    var dvSelect = (Divission)sfDivision.SelectedItem;

                    try
                    {
                        UserDialogs.Instance.ShowLoading("Loading Data...");
                        // The division's Value is the only id in the path, so the selected company
                        // has no effect on the request.
                        string takeResultString = await client.GetStringAsync(GeneralUrls.get_filter_preparedby_url + GeneralUrls.LogCType + "/" + dvSelect.Value);
                        var resultOutput = JsonConvert.DeserializeObject<GetPreparedByResultOutPut>(takeResultString);
                        string takeResultset = resultOutput.GetPreparedByResult;
                        List<GetPreparedBy> getPreparedBy = new List<GetPreparedBy>();
                        getPreparedBy = JsonConvert.DeserializeObject<List<GetPreparedBy>>(takeResultset);
                        sfPreparedby.DataSource = getPreparedBy;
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
        /// Runs when the supplier box loses focus and stores the outcome for later report requests.
        /// </summary>
        void SfSupplier_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            try
            {
                // Text typed without picking an entry leaves SelectedIndex negative, so the
                // default supplier is applied.
                if (sfSupplier.SelectedIndex < 0)
                {
                    setDefaultSupplier();
                }
                else
                {
                    // The static GeneralUrls.SupplierValue carries the chosen supplier's MasterId
                    // beyond this view.
                    GeneralUrls.SupplierValue = ((GetSuppliers)sfSupplier.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Runs on each selection change in the supplier box.
        /// </summary>
        private void SfSupplier_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared selection triggers a fresh getSupplier load, while a valid pick does
                // nothing here.
                if (sfSupplier.SelectedIndex < 0)
                {
                    getSupplier();
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Works like the supplier unfocus handler, but for expenses and GeneralUrls.ExpensesValue.
        /// </summary>
        void SfExpense_Unfocused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            try
            {
                if (sfExpense.SelectedIndex < 0)
                {
                    setDefaultExpenses();
                }
                else
                {
                    // Stores the chosen expense's MasterId in static state that other code reads.
                    GeneralUrls.ExpensesValue = ((GetExpenses)sfExpense.SelectedItem).MasterId;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// When the expense selection is cleared, getExpense reloads the expense list.
        /// </summary>
        private void SfExpense_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            try
            {
                if (sfExpense.SelectedIndex < 0)
                {
                    getExpense();
                }
            }
            catch (Exception ex)
            {

            }
        }

    }

}
