/*
 * Sets up the report filter panel: the constructor puts January 1 of the current year and today
 * into the date fields, prefills each picker through the setDefault calls, applies
 * enableDisableFields, then may unlock the company section and copies the dates into GeneralUrls.
 */
using ACR.XForms.SFComboBox;
using ralveTro.Data;
using ralveTro.Utils;
using ralveTro.ViewModel;
using ralveTro.ViewModels;
using System;
using System.Dynamic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportFilter : ContentView
    {
        HttpClient client = new HttpClient();

        public ReportFilter() {
            InitializeComponent();
            var today = DateTime.Now;
            // The yyyy-MM-dd format gives a zero-padded, sortable date string.
            startDate.Text = string.Format("{0:yyyy-MM-dd}", new DateTime(DateTime.Now.Year, 1, 1));
            endDate.Text = string.Format("{0:yyyy-MM-dd}", today);

            setDefaultCompany(); setDefaultDivisons(); setDefaultBranch();
            setDefaultWarehouse(); setDefaultExpenses(); setDefaultStype();
            setDefaultCustStatus(); setDefaultSalesman(); setDefaultAssignee();
            setDefaultCustomer(); setDefaultPayMode();
            setDefaultCategory(); setDefaultSubCategory(); setDefaultProduct();
            setDefaultPreparedBy(); setDefaultSupplier();

            enableDisableFields();
            
            #region Enable/Disable based on MD 
            // This runs after enableDisableFields, so it overrides that result, and the Equals
            // check is case-sensitive.
            if (GeneralUrls.IsMDCheck.Equals("True"))
            {
                layCompany.IsEnabled = true;
            }
            #endregion

            // These values match the date fields; the inter-branch flag is reset to 0.
            GeneralUrls.StartDateValue = string.Format("{0:yyyy-MM-dd}", new DateTime(DateTime.Now.Year, 1, 1));
            GeneralUrls.EndDateValue = string.Format("{0:yyyy-MM-dd}", today);
            GeneralUrls.IsInterBranch = 0;
        }
    }
}
