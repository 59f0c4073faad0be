/*
 * A modal form creates a customer on the server. Region and area lists are read from local SQLite
 * tables, and week-day slots come from a fixed in-memory list. The user fills in contact fields
 * and picks a region, an area and one or two slots, then the data is posted as JSON. A prompt can
 * also create a new area on the server. The local area table is then refreshed through
 * GetServerDatas and re-read into the area control. Both server replies are parsed the same way:
 * an outer object whose string property holds a JSON array, whose first element's Result decides
 * the outcome.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using SQLite;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Acr.UserDialogs;
using System.Linq;
using Syncfusion.SfAutoComplete.XForms;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddRpCustomer : ContentPage
    {
        /// <summary>
        /// Week slots shared as the data source of both the plannedFrom and plannedTo controls.
        /// </summary>
        List<PaymentTerms> planned;
        /// <summary>
        /// One client instance serves both the area-creation GET and the customer POST.
        /// </summary>
        HttpClient client = new HttpClient();
        GetServerDatas _datas = new GetServerDatas();

        public AddRpCustomer()
        {
            InitializeComponent();
            planned = new List<PaymentTerms>();
            // Values 1–6 are the first week's days and 7–12 the second week's, so a slot value
            // alone identifies both the day and the week.
            planned.Add(new PaymentTerms() { Item = "Saturday 1", Value = 1 });
            planned.Add(new PaymentTerms() { Item = "Sunday 1", Value = 2 });
            planned.Add(new PaymentTerms() { Item = "Monday 1", Value = 3 });
            planned.Add(new PaymentTerms() { Item = "Tuesday 1", Value = 4 });
            planned.Add(new PaymentTerms() { Item = "Wednesday 1", Value = 5 });
            planned.Add(new PaymentTerms() { Item = "Thursday 1", Value = 6 });
            // Separator row with Value 0, meant only as a visual divider; the SelectionChanged
            // handlers clear it if it is picked.
            planned.Add(new PaymentTerms() { Item = "-------------", Value = 0 });
            planned.Add(new PaymentTerms() { Item = "Saturday 2", Value = 7 });
            planned.Add(new PaymentTerms() { Item = "Sunday 2", Value = 8 });
            planned.Add(new PaymentTerms() { Item = "Monday 2", Value = 9 });
            planned.Add(new PaymentTerms() { Item = "Tuesday 2", Value = 10 });
            planned.Add(new PaymentTerms() { Item = "Wednesday 2", Value = 11 });
            planned.Add(new PaymentTerms() { Item = "Thursday 2", Value = 12 });
            // Both pickers are bound to the same list instance rather than to copies.
            plannedFrom.DataSource = planned;
            plannedTo.DataSource = planned;
            // Construction reads only the local database; no network call happens until the user
            // taps something.
            getRpRegion();
            getRpArea();
        }

        private void getRpRegion()
        {
            using (var conn = new SQLiteConnection(App.DatabasePath))
            {
                // Creating the table first makes the query on a fresh database return an empty
                // list instead of failing on a missing table.
                conn.CreateTable<RpEmiratesTable>();
                List<RpEmiratesTable> datasList = conn.Table<RpEmiratesTable>().ToList();
                region.DataSource = datasList;
            }
        }

        private void getRpArea()
        {
            using (var conn = new SQLiteConnection(App.DatabasePath))
            {
                conn.CreateTable<RpAreaTable>();
                List<RpAreaTable> datasList = conn.Table<RpAreaTable>().ToList();
                area.DataSource = datasList;
            }
        }

        async void AddArea_Tapped(object sender, EventArgs e)
        {
            // A negative SelectedIndex means no region is chosen, so an area cannot be created
            // without one.
            if (region.SelectedIndex >= 0)
            {
                string reg = region.SelectedValue.ToString();
                var promptConfig = new PromptConfig
                {
                    InputType = InputType.Name,
                    OkText = "Create",
                    Title = "Create Area",
                };
                var res = await UserDialogs.Instance.PromptAsync(promptConfig);
                // A cancelled prompt and blank or whitespace-only text both end in the same "enter
                // an area name" alert.
                if (res.Ok && !string.IsNullOrWhiteSpace(res.Text))
                {
                    UserDialogs.Instance.ShowLoading("Syncing Data...");
                    try
                    {
                        // The area name is URL-escaped because it is free text, e.g. "Al Quoz"
                        // becomes "Al%20Quoz". The region value, user id and type are inserted
                        // unescaped as path segments.
                        string responseData = await client.GetStringAsync(GeneralUrls.create_rparea_url + "/" + Uri.EscapeDataString(res.Text) + "/" + reg + "/" + GeneralUrls.LogUserId + "/" + GeneralUrls.LogCType);
                        var areas = JsonConvert.DeserializeObject<CreateRpAreaOutput>(responseData).CreateRpAreaResult;
                        // The outer result property is itself a JSON string, so it is deserialized
                        // a second time into a list.
                        var newAreas = JsonConvert.DeserializeObject<List<CreateArea>>(areas);
                        // Any Result other than "Success" is reported as a duplicate name. An
                        // empty list throws here and lands in the catch.
                        if (newAreas[0].Result.Equals("Success"))
                        {
                            await DisplayAlert("New Area", "Successfully created new area", "Ok");
                            // The server copy of areas must be pulled into SQLite before getRpArea
                            // re-reads it, or the new area would be missing. The selection is
                            // cleared because the data source was replaced.
                            await _datas.GetRpArea();
                            getRpArea();
                            area.SelectedItem = null;
                        }
                        else
                        {
                            await DisplayAlert("New Area", "Duplicate area: An area with this same name already exists in Focus", "Ok");
                        }
                        UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception)
                    {
                        // The loading overlay is hidden on this path too, so a failed request does
                        // not leave it on screen.
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                    }
                }
                else
                {
                    await DisplayAlert("Alert", "Please enter an area name", "Ok");
                }
            }
            else
            {
                await DisplayAlert("Alert", "Please select a region", "Ok");
            }
        }

        async void RefreshArea_Tapped(object sender, EventArgs e)
        {
            // Same refresh sequence as after creating an area: pull from the server, reload from
            // SQLite, clear the selection.
            await _datas.GetRpArea();
            getRpArea();
            area.SelectedItem = null;
        }

        void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Closes this modal page without saving anything.
            Navigation.PopModalAsync();
        }

        async void BtnAddCustomer_Clicked(object sender, EventArgs e)
        {
            string weekday2Value = "";
            // Checks run in order and only the first missing field is reported. Only the "1"
            // contact fields are required, and the second sales and collection contacts are
            // optional.
            if (txtcname.Text == null || txtcname.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter customer name", "Ok");
            }
            else if (txtsname1.Text == null || txtsname1.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter sales name 1", "Ok");
            }
            else if (txtsnumber1.Text == null || txtsnumber1.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter sales number 1", "Ok");
            }
            else if (txtsemail1.Text == null || txtsemail1.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter sales email 1", "Ok");
            }
            else if (txtcname1.Text == null || txtcname1.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter collection name 1", "Ok");
            }
            else if (txtcnumber1.Text == null || txtcnumber1.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter collection number 1", "Ok");
            }
            else if (txtcemail1.Text == null || txtcemail1.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter collection email 1", "Ok");
            }
            else if (region.SelectedItem == null || region.SelectedItem.Equals(""))
            {
                DisplayAlert("Alert", "Please select emirate", "Ok");
            }
            else if (area.SelectedItem == null || area.SelectedItem.Equals(""))
            {
                DisplayAlert("Alert", "Please select area", "Ok");
            }
            else if (plannedFrom.SelectedItem == null || plannedFrom.SelectedItem.Equals(""))
            {
                // Only the first week slot is required; plannedTo is optional.
                DisplayAlert("Alert", "Select atleast one week day from the list for the route plan", "Ok");
            }
            else
            {
                string custName = txtcname.Text;
                string salesName1 = txtsname1.Text;
                string salesName2 = txtsname2.Text;
                string salesNumber1 = txtsnumber1.Text;
                string salesNumber2 = txtsnumber2.Text;
                string salesEmail1 = txtsemail1.Text;
                string salesEmail2 = txtsemail2.Text;
                string collectionName1 = txtcname1.Text;
                string collectionName2 = txtcname2.Text;
                string collectionNumber1 = txtcnumber1.Text;
                string collectionNumber2 = txtcnumber2.Text;
                string collectionEmail1 = txtcemail1.Text;
                string collectionEmail2 = txtcemail2.Text;
                string emirate = region.SelectedValue.ToString();
                string areavalue = area.SelectedValue.ToString();
                // Each slot is sent both as its display text and as its numeric value string.
                string weekday1 = plannedFrom.Text;
                string weekday1Value = plannedFrom.SelectedValue.ToString();
                string weekday2;
                // With no second slot, an empty text and the value "0" are sent, the same value
                // the separator row carries.
                if (plannedTo.SelectedIndex >= 0)
                {
                    weekday2 = plannedTo.Text.ToString();
                    weekday2Value = plannedTo.SelectedValue.ToString();
                }
                else
                {
                    weekday2 = "";
                    weekday2Value = "0";
                }

                // Optional second-contact fields that were never typed in are null and are sent as
                // empty strings. Required fields are known to be non-empty here.
                RpCreateCustomer rpdata = new RpCreateCustomer() { SalesManId = GeneralUrls.LogSalesManId, CustomerName = custName, SAL_Name1YH = salesName1, SAL_Number1YH = salesNumber1, SAL_Email1YH = salesEmail1, SAL_Name2YH = salesName2 == null ? "" : salesName2, SAL_Number2YH = salesNumber2 == null ? "" : salesNumber2, SAL_Email2YH = salesEmail2 == null ? "" : salesEmail2, COL_Name1YH = collectionName1, COL_Number1YH = collectionNumber1, COL_Email1YH = collectionEmail1, COL_Name2YH = collectionName2 == null ? "" : collectionName2, COL_Number2YH = collectionNumber2 == null ? "" : collectionNumber2, COL_Email2YH = collectionEmail2 == null ? "" : collectionEmail2, EmirateID = emirate, AreaID = areavalue, ddlWeekDay = weekday1, ddlWeekDayValue = weekday1Value, ddlWeekDay1 = weekday2, ddlWeekDay1Value = weekday2Value, Ctype = GeneralUrls.LogCType };
                string json = JsonConvert.SerializeObject(rpdata);
                try
                {
                    HttpResponseMessage response = await client.PostAsync(GeneralUrls.create_rpcustomer_url, new StringContent(json, Encoding.UTF8, "application/json"));
                    // A non-success HTTP status shows no message and leaves the page open.
                    if (response.IsSuccessStatusCode)
                    {
                        string responseData = (await response.Content.ReadAsStringAsync()).ToString();
                        // The customer reply has the same nested shape as the area reply and is
                        // read with the same CreateArea type.
                        var cust = JsonConvert.DeserializeObject<CreateRpCustomerOutput>(responseData).CreateRpCustomerResult;
                        var newCust = JsonConvert.DeserializeObject<List<CreateArea>>(cust);
                        // Only "Success" closes the page. For "Duplicate" or any other result the
                        // form stays filled so the user can edit and retry.
                        if (newCust[0].Result.Equals("Success"))
                        {
                            DisplayAlert("New Customer", "Successfully created new customer,Please synchronize the data from menu", "Ok");
                            Navigation.PopModalAsync();
                        }
                        else if (newCust[0].Result.Equals("Duplicate"))
                        {
                            DisplayAlert("New Customer", "Duplicate customer name, A customer with same name already exists in Focus", "Ok");
                        }
                        else
                        {
                            DisplayAlert("New Customer", "Error occured while creating new customer", "Ok");
                        }
                    }
                }
                catch (Exception)
                {
                    // Network errors, unparseable replies and an empty result list all end here,
                    // and the form stays open.
                    await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
                }
            }
        }

        private void PlannedFrom_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Picking the separator (Value 0) undoes the selection. The ?. covers the case where
            // nothing is selected and SelectedValue is null.
            if (plannedFrom.SelectedValue?.ToString() == "0")
            {
                plannedFrom.SelectedItem = null;
            }
        }

        private void PlannedTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same separator handling as plannedFrom, so the optional second slot also cannot stay
            // on the divider.
            if (plannedTo.SelectedValue?.ToString() == "0")
            {
                plannedTo.SelectedItem = null;
            }
        }
    }
}
