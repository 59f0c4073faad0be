/*
 * Collects a new customer's details on a modal Xamarin.Forms page and posts them as JSON to the
 * server. The emirate and area pickers are filled from local SQLite tables. A new area can be
 * created on the server, after which GetServerDatas pulls the areas back into the local table and
 * the picker is reloaded. The two route-plan pickers share one fixed two-week day list.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModal;
using Newtonsoft.Json;
using SQLite;
using Syncfusion.SfAutoComplete.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCustomer : ContentPage
    {
        /// <summary>
        /// One HttpClient serves both the area-creation GET and the customer POST for as long as
        /// the page lives.
        /// </summary>
        HttpClient client = new HttpClient();
        GetServerDatas _datas = new GetServerDatas();
        /// <summary>
        /// Both route-plan pickers use this list as their data source. Value is the day id sent to
        /// the server, and 0 marks the separator row.
        /// </summary>
        List<PaymentTerms> planned;

        public AddCustomer()
        {
            InitializeComponent();

            planned = new List<PaymentTerms>();
            planned.Add(new PaymentTerms() { Item = "Saturday 1", Value = 1 });
            planned.Add(new PaymentTerms() { Item = "Sunday 1", Value = 2 });
            planned.Add(new PaymentTerms() { Item = "Monday 1", Value = 3 });
            planned.Add(new PaymentTerms() { Item = "Tuesday 1", Value = 4 });
            planned.Add(new PaymentTerms() { Item = "Wednesday 1", Value = 5 });
            planned.Add(new PaymentTerms() { Item = "Thursday 1", Value = 6 });
            // The separator splits week 1 from week 2 and has Value 0. The SelectionChanged
            // handlers clear it if it is picked, so it can never be submitted.
            planned.Add(new PaymentTerms() { Item = "-------------", Value = 0 });
            planned.Add(new PaymentTerms() { Item = "Saturday 2", Value = 7 });
            planned.Add(new PaymentTerms() { Item = "Sunday 2", Value = 8 });
            planned.Add(new PaymentTerms() { Item = "Monday 2", Value = 9 });
            planned.Add(new PaymentTerms() { Item = "Tuesday 2", Value = 10 });
            planned.Add(new PaymentTerms() { Item = "Wednesday 2", Value = 11 });
            planned.Add(new PaymentTerms() { Item = "Thursday 2", Value = 12 });

            // Both pickers are bound to the same list instance, so they always offer identical
            // choices.
            plannedFrom.DataSource = planned;
            plannedTo.DataSource = planned;

            // Both loads read only the local database, so the pickers show whatever was last
            // synchronized.
            getRegion();
            getArea();
        }

        private void getRegion()
        {
            using (SQLiteConnection con = new SQLiteConnection(App.DatabasePath, true))
            {
                // CreateTable makes sure the table exists before the query. On a fresh database
                // the picker then just gets an empty list.
                con.CreateTable<EmiratesTable>();
                List<EmiratesTable> data = con.Table<EmiratesTable>().ToList();
                region.DataSource = data;
            }
        }

        private void getArea()
        {
            using (SQLiteConnection con = new SQLiteConnection(App.DatabasePath, true))
            {
                con.CreateTable<AreaTable>();
                List<AreaTable> data = con.Table<AreaTable>().ToList();
                area.DataSource = data;
            }
        }

        private async void AddArea_Tapped(object sender, EventArgs e)
        {
            // Creating an area needs a region, because the region's SelectedValue becomes the last
            // path segment of the request.
            if (region.SelectedIndex >= 0)
            {
                string reg = region.SelectedValue.ToString();

                var result = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync(new Acr.UserDialogs.PromptConfig()
                {
                    InputType = Acr.UserDialogs.InputType.Name,
                    OkText = "Create",
                    Title = "Create Area",
                });

                if (result.Ok && !string.IsNullOrWhiteSpace(result.Text))
                {
                    Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Syncing Data...");

                    try
                    {
                        // The URL has the form base/name/region. The name is escaped so spaces or
                        // slashes stay inside one segment, for example "New Town" becomes
                        // "New%20Town".
                        var content = await client.GetStringAsync(GeneralUrls.create_area_url + "/" + Uri.EscapeDataString(result.Text) + "/" + reg);
                        // The response is JSON twice over. The outer object's CreateAreaResult is
                        // itself a JSON string holding a list, and only its first element is read.
                        var areaOutput = JsonConvert.DeserializeObject<CreateAreaOutput>(content);
                        var areas = areaOutput.CreateAreaResult;
                        var newAreas = JsonConvert.DeserializeObject<List<CreateArea>>(areas);

                        // Any result other than "Success" is reported to the user as a duplicate
                        // name.
                        if (newAreas[0].Result.Equals("Success"))
                        {
                            await DisplayAlert("New Area", "Successfully created new area", "Ok");

                            // The server areas must be pulled into the local table first, because
                            // getArea only reads that table. The selection is then cleared so it
                            // does not point at an item from the old list.
                            await _datas.GetArea();
                            getArea();
                            area.SelectedItem = null;
                        }
                        else
                        {
                            await DisplayAlert("New Area", "Duplicate area: An area with this same name already exists in Focus", "Ok");
                        }

                        // The loading indicator is hidden on the success path here and on the
                        // failure path in the catch.
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                    }
                    catch (Exception)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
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

        /// <summary>
        /// Does the same refresh as after a successful area creation, without creating anything.
        /// </summary>
        private async void RefreshArea_Tapped(object sender, EventArgs e)
        {
            await _datas.GetArea();
            getArea();
            area.SelectedItem = null;
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            // Closes the page without sending anything.
            Navigation.PopModalAsync();
        }

        private async void BtnAddCustomer_Clicked(object sender, EventArgs e)
        {
            string days1 = "", days2, days1Id, days2Id = "";

            // The checks run in form order, and the first empty field shows an alert and ends the
            // handler. Each alert is not awaited, so the return happens at once.
            if (txtname.Text == null || txtname.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter customer name", "Ok");
                return;
            }

            if (contactPerson.Text == null || contactPerson.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter contact person name", "Ok");
                return;
            }

            if (email.Text == null || email.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter email", "Ok");
                return;
            }

            if (mobileNo.Text == null || mobileNo.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter mobile number", "Ok");
                return;
            }

            if (telephone.Text == null || telephone.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter telephone number", "Ok");
                return;
            }

            if (fax.Text == null || fax.Text.Equals(""))
            {
                DisplayAlert("Alert", "Please enter fax number", "Ok");
                return;
            }

            if (region.SelectedItem == null || region.SelectedItem.Equals(""))
            {
                DisplayAlert("Alert", "Please select emirate", "Ok");
                return;
            }

            if (area.SelectedItem == null || area.SelectedItem.Equals(""))
            {
                DisplayAlert("Alert", "Please select area", "Ok");
                return;
            }

            // Only the first route day is required. The second one is optional.
            if (plannedFrom.SelectedItem == null || plannedFrom.SelectedItem.Equals(""))
            {
                DisplayAlert("Alert", "Select atleast one week day from the list for the route plan", "Ok");
                return;
            }

            string name = txtname.Text;
            string contact = contactPerson.Text;
            string emailAddress = email.Text;
            string phone = mobileNo.Text;
            string tel = telephone.Text;
            string fx = fax.Text;
            // SelectedValue gives the ids sent to the server, not the display names.
            string emiratesId = region.SelectedValue.ToString();
            string areaId = area.SelectedValue.ToString();

            // For the route days, the display text and the id are both sent: Text gives the name
            // and SelectedValue the id.
            days1 = plannedFrom.Text;
            days1Id = plannedFrom.SelectedValue.ToString();

            // With no second day chosen, an empty name and id "0" are sent. For example, picking
            // only "Monday 1" sends ddlWeekDay "Monday 1", value "3", ddlWeekDay1 "", value "0".
            if (plannedTo.SelectedIndex >= 0)
            {
                days2 = plannedTo.Text.ToString();
                days2Id = plannedTo.SelectedValue.ToString();
            }
            else
            {
                days2 = "";
                days2Id = "0";
            }

            // The salesman id comes from the logged-in value kept in GeneralUrls.
            string json = JsonConvert.SerializeObject(new CreateCustomer
            {
                SalesManId = GeneralUrls.LogSalesManId,
                CustomerName = name,
                ContactPerson = contact,
                Email = emailAddress,
                MobileNo = phone,
                TelePhone = tel,
                Fax = fx,
                EmirateID = emiratesId,
                AreaID = areaId,
                ddlWeekDay = days1,
                ddlWeekDayValue = days1Id,
                ddlWeekDay1 = days2,
                ddlWeekDay1Value = days2Id,
            });

            var content = new StringContent(json, Encoding.UTF8, "application/json");
            try
            {
                var response = await client.PostAsync(GeneralUrls.create_customer_url, content);
                if (response.IsSuccessStatusCode)
                {
                    // This response has the same double-encoded shape as area creation, and its
                    // inner list is read with the CreateArea type.
                    var cusrecord = JsonConvert.DeserializeObject<CreateCustomerOutput>((await response.Content.ReadAsStringAsync()).ToString());
                    var record = JsonConvert.DeserializeObject<List<CreateArea>>(cusrecord.CreateCustomerResult);

                    // There are three outcomes. Success closes the page, Duplicate keeps it open
                    // so the name can be changed, and anything else shows a generic error.
                    if (record[0].Result.Equals("Success"))
                    {
                        // Nothing is written to the local database here, so the new customer
                        // appears only after the user synchronizes from the menu.
                        DisplayAlert("New Customer", "Successfully created new customer,Please synchronize the data from menu", "Ok");
                        Navigation.PopModalAsync();
                    }
                    else if (record[0].Result.Equals("Duplicate"))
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
                // Covers network errors and also responses that fail to parse or hold an empty
                // list.
                await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        /// <summary>
        /// Picking the separator row (Value 0) clears the selection at once, so the required
        /// first-day check still fails until a real day is chosen.
        /// </summary>
        private void PlannedFrom_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            if (plannedFrom.SelectedValue != null && plannedFrom.SelectedValue.ToString().Equals("0"))
            {
                plannedFrom.SelectedItem = null;
            }
        }

        /// <summary>
        /// The same guard for the optional second day, so the separator is never sent as a route
        /// day.
        /// </summary>
        private void PlannedTo_SelectionChanged(object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
        {
            if (plannedTo.SelectedValue != null && plannedTo.SelectedValue.ToString().Equals("0"))
            {
                plannedTo.SelectedItem = null;
            }
        }
    }
}
