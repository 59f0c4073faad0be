/*
 * Drives the pickers of a report filter and stores each choice in static GeneralUrls fields, where
 * -1 means nothing chosen and 0 means the "All" entry. Year and month lists are built once with
 * defaults. Company, division and branch form a cascade: the company list depends on
 * GeneralUrls.MenuCType, GeneralUrls.MenuMode can lock the company and division pickers, a company
 * focus change resets division and branch to "All", and a division focus change resets branch.
 * Branches come from the server for the selected company when the branch picker gains focus.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Media;
using ralveTro.ApiServices;
using ralveTro.Data;
using ralveTro.Modal;
using ralveTro.Utils;
using Plugin.Geolocator;
using Syncfusion.SfAutoComplete.XForms;
using Syncfusion.XForms.TextInputLayout;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    public partial class NewReportFilter : ContentView
    {
        /// <summary>
        /// Offers only the previous and the current calendar year and preselects the current one;
        /// if DateTime.Now.Year is N, the list holds N-1 and N, and YearValue becomes "N".
        /// </summary>
        void BindYear()
        {
            int year = DateTime.Now.Year;

            List<PaymentTerms> yearlist = new List<PaymentTerms>();

            yearlist.Add(new PaymentTerms() { Item = (year - 1).ToString(), Value = year - 1 });
            yearlist.Add(new PaymentTerms() { Item = (year).ToString(), Value = year });

            this.year.SelectedItem = yearlist[1];
            this.year.DataSource = yearlist;
            // The default is written to GeneralUrls here, because Year_SelectionChanged stores
            // nothing.
            GeneralUrls.YearValue = yearlist[1].Value.ToString();
        }

        /// <summary>
        /// Builds the month list from the current culture's month names and preselects the first
        /// entry, so MonthValue starts as "1".
        /// </summary>
        void BindMonth()
        {
            String[] months = DateTimeFormatInfo.CurrentInfo.MonthNames;

            List<PaymentTerms> monthlist = new List<PaymentTerms>();
            // Only the first twelve names are taken; DateTimeFormatInfo.MonthNames has thirteen
            // entries.
            for (int i = 0; i < 12; i++)
            {
                // Values are 1-based: the name at index 0 gets Value 1, and the name at index 11
                // gets Value 12.
                monthlist.Add(new PaymentTerms() { Item = months[i], Value = i + 1 });
            }
            this.month.SelectedItem = monthlist[0];
            this.month.DataSource = monthlist;
            GeneralUrls.MonthValue = monthlist[0].Value.ToString();
        }

        /// <summary>
        /// Rebuilds the company list from the characters present in MenuCType; if it has none of
        /// "1" to "4", the list is empty.
        /// </summary>
        private void setDefaultCompany()
        {
            try
            {
                companies = new List<Companies>();
                // Either "1" or "2" yields the same Trading entry, so Trading is added once even
                // when both are present.
                if (GeneralUrls.MenuCType.Contains("1") || GeneralUrls.MenuCType.Contains("2"))
                {
                    companies.Add(new Companies() { Item = "Trading", Value = 1 });
                }
                if (GeneralUrls.MenuCType.Contains("3"))
                {
                    companies.Add(new Companies() { Item = "Tyres", Value = 3 });
                }
                if (GeneralUrls.MenuCType.Contains("4"))
                {
                    companies.Add(new Companies() { Item = "Transport", Value = 4 });
                }
                sfCompany.DataSource = companies;
                // When MenuMode lacks "0", the whole company layout is disabled, and nothing in
                // these handlers enables it again.
                if (!GeneralUrls.MenuMode.Contains("0"))
                {
                    layCompany.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs on both gaining and losing focus; each time it first puts division and branch back
        /// to their "All" entries with value 0, before it looks at the company.
        /// </summary>
        private void SfCompany_FocusChanged(object sender, FocusChangedEventArgs e)
        {
            try
            {
                setDefaultDivisons();
                // Indexes 0 depend on setDefaultDivisons and setDefaultBranch placing "All" first.
                sfDivision.SelectedItem = divisions[0];
                GeneralUrls.DivisionValue = 0;
                setDefaultBranch();
                sfBranch.SelectedItem = branches[0];
                GeneralUrls.BranchValue = 0;

                if (e.HasFocus)
                {
                    setDefaultCompany();
                }

                if (!e.HasFocus)
                {

                    // On leaving the field, a cleared selection sets CompanyValue to -1 and
                    // returns early, so the division layout keeps its current enabled state.
                    Companies selectedItem = (Companies)sfCompany.SelectedItem;
                    if (selectedItem == null)
                    {
                        GeneralUrls.CompanyValue = -1;
                        return;
                    }
                    // Tyres (3) and Transport (4) lock the division picker on the "All" entry set
                    // just above; Trading (1) unlocks it.
                    if (selectedItem.Value == 3 || selectedItem.Value == 4)
                    {
                        layDivision.IsEnabled = false;
                    }
                    else
                    {
                        layDivision.IsEnabled = true;
                        // With MenuMode lacking "0" and MenuCType containing "2", division is
                        // forced to index 2, the entry with Value 2, and locked; this relies on
                        // the fixed order in setDefaultDivisons.
                        if (!GeneralUrls.MenuMode.Contains("0"))
                        {
                            if (GeneralUrls.MenuCType.Contains("2"))
                            {
                                sfDivision.SelectedItem = divisions[2];
                                layDivision.IsEnabled = false;
                                GeneralUrls.DivisionValue = 2;
                            }
                        }
                    }
                    GeneralUrls.CompanyValue = selectedItem.Value;
                }

            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Recreates the fixed three-entry division list; the handlers select entries by position,
        /// so the order matters.
        /// </summary>
        private void setDefaultDivisons()
        {
            try
            {
                divisions = new List<Divission>();
                divisions.Add(new Divission { Item = "All", Value = 0 });//do not change.
                divisions.Add(new Divission { Item = "Trading", Value = 1 });
                divisions.Add(new Divission { Item = "Norsazo", Value = 2 });
                sfDivision.DataSource = divisions;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gaining focus reloads the list; losing focus stores the chosen Value, or -1 when the
        /// selection is cleared.
        /// </summary>
        private void SfDivision_FocusChanged(object sender, FocusChangedEventArgs e)
        {
            try
            {
                if (e.HasFocus)
                {
                    setDefaultDivisons();
                }

                if (!e.HasFocus)
                {

                    Divission selectedItem = (Divission)sfDivision.SelectedItem;
                    if (selectedItem == null)
                    {
                        // The return here also skips the branch reset after the try block, so a
                        // cleared division leaves the branch picker as it was.
                        GeneralUrls.DivisionValue = -1;
                        return;
                    }
                    GeneralUrls.DivisionValue = selectedItem.Value;
                }

            }
            catch (Exception ex)
            {
            }
            // Every other focus change of the division picker, gaining or losing, resets branch to
            // "All" with BranchValue 0.
            setDefaultBranch();
            sfBranch.SelectedItem = branches[0];
            GeneralUrls.BranchValue = 0;
        }

        /// <summary>
        /// Seeds the branch picker with only the "All" entry, MasterID 0; the real branches are
        /// loaded later by getBranch.
        /// </summary>
        private void setDefaultBranch()
        {
            try
            {
                branches = new List<GetBranch>();
                branches.Add(new GetBranch { MasterID = 0, Name = "All" });//do not change.
                sfBranch.DataSource = branches;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Gaining focus starts a branch fetch; losing focus stores the chosen MasterID, or -1 when
        /// the selection is cleared.
        /// </summary>
        private void SfBranch_FocusChanged(object sender, FocusChangedEventArgs e)
        {
            try
            {
                if (e.HasFocus)
                {
                    // getBranch is not awaited, so this handler returns before the server list
                    // arrives, and the picker's data source is replaced whenever the request
                    // completes.
                    getBranch();
                }

                if (!e.HasFocus)
                {

                    GetBranch selectedItem = (GetBranch)sfBranch.SelectedItem;
                    if (selectedItem == null)
                    {
                        GeneralUrls.BranchValue = -1;
                        return;
                    }
                    GeneralUrls.BranchValue = selectedItem.MasterID;
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Fetches the branches of the selected company and makes them the branch picker's data
        /// source; errors leave the current list in place.
        /// </summary>
        private async void getBranch()
        {
            try
            {
                // SelectedIndex below 0 means no company is chosen, and then no request is sent.
                if (sfCompany.SelectedIndex >= 0)
                {
                    Companies companies = (Companies)sfCompany.SelectedItem;

                    try
                    {
                        // The company Value is appended to the base URL as text; for Tyres the URL
                        // ends in "3".
                        var result = await client.GetStringAsync(GeneralUrls.get_filter_branch_url + companies.Value);
                        // The response is a JSON object whose GetBranchResult property is itself a
                        // JSON string, so it is deserialized twice: first the wrapper, then the
                        // list inside it.
                        string data = JsonConvert.DeserializeObject<GetBranchResultOutPut>(result).GetBranchResult;

                        List<GetBranch> branch = new List<GetBranch>();
                        branch = JsonConvert.DeserializeObject<List<GetBranch>>(data);

                        // The server list replaces the data source outright, so the "All" entry
                        // from setDefaultBranch stays only if the response contains one.
                        sfBranch.DataSource = branch;
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Clears the typed text and sets CompanyValue to -1 on entry, so the stored company stays
        /// -1 until a new selection or focus loss sets it.
        /// </summary>
        private void SfCompany_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
            try
            {
                sfCompany.Text = "";
                GeneralUrls.CompanyValue = -1;
                setDefaultCompany();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Applies the same company rules as the focus-loss path of SfCompany_FocusChanged as soon
        /// as a selection is made, without resetting division or branch first.
        /// </summary>
        private void SfCompany_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            Companies selectedItem = (Companies)sfCompany.SelectedItem;
            if (selectedItem == null)
            {
                GeneralUrls.CompanyValue = -1;
                return;
            }
            if (selectedItem.Value == 3 || selectedItem.Value == 4)
            {
                layDivision.IsEnabled = false;
            }
            else
            {
                layDivision.IsEnabled = true;
                if (!GeneralUrls.MenuMode.Contains("0"))
                {
                    if (GeneralUrls.MenuCType.Contains("2"))
                    {
                        sfDivision.SelectedItem = divisions[2];
                        layDivision.IsEnabled = false;
                        GeneralUrls.DivisionValue = 2;
                    }
                }
            }
            GeneralUrls.CompanyValue = selectedItem.Value;
        }

        private void SfDivision_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfDivision_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfBranch_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfBranch_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfWarehouse_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfWarehouse_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfExpense_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfExpense_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfSalesType_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfSalesType_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfSalesman_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfSalesman_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfAsignee_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfAsignee_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfCustomer_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfCustomer_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfSupplier_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfSupplier_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfPaymentMode_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfPaymentMode_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfCategories_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfCategories_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfSubCategories_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfSubCategories_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfProduct_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void SfProduct_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfPreparedby_FocusChanged(object sender, FocusChangedEventArgs e)
        {
        }

        private void SfPreparedby_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void Month_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void Month_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void Year_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }

        private void Year_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }

        private void SfCustStatus_Focused(object sender, Xamarin.Forms.FocusEventArgs e)
        {
        }
        private void SfCustStatus_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
        }
    }


}
