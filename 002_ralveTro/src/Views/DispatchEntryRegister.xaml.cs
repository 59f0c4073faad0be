/*
 * Shows dispatch entries in a data grid on a backdrop page. When the view model raises
 * DisplayInvalidLoginPrompt, the page has GetServerDatas fetch dispatch details, reads every
 * DispatchEntry row from the local SQLite database into the grid, enables Summary and reveals the
 * back layer. The other handlers toggle the drawer, hide the back layer for filtering, log out or
 * open the summary page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Backdrop;
using System.Collections.Generic;
using ralveTro.ViewModal;
using ralveTro.Modal;
using SQLite;
using System.Net.Http;
using Newtonsoft.Json;
using ralveTro;
using Acr.UserDialogs;
using ralveTro.ViewModal.ReportFilterViewModals;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DispatchEntryRegister : SfBackdropPage
    {
        GetServerDatas _datas = new GetServerDatas();
        List<DispatchEntry> dataList;
        HttpClient client = new HttpClient();
        AgeingViewModal vm;

        public DispatchEntryRegister()
        {
            vm = new AgeingViewModal();
            vm.HideBackDrop = false;
            BindingContext = vm;
            // Each time the view model raises this event, the grid is reloaded from the server and
            // the database.
            vm.DisplayInvalidLoginPrompt += () =>
            {
                getDispatchEntry();
            };
            InitializeComponent();

            try
            {
                // Any failure while building the greeting is swallowed, so the label keeps its
                // XAML text.
                greetingLbl.Text = GreetingsViewModal.setLabel();
            }
            catch (Exception ee) { }
        }

        private void hamburgerButton_Clicked(object sender, EventArgs e)
        {
            navigationDrawer.ToggleDrawer();
        }

        void Filter_Clicked(object sender, EventArgs e)
        {
            this.IsBackLayerRevealed = false;
        }

        private void Logout_Clicked(object sender, EventArgs e)
        {
            // Logging out replaces the whole navigation root instead of popping pages.
            Application.Current.MainPage = new MainPage();

        }

        private void Summary_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new DispatchEntrySummary());
        }

        private async void getDispatchEntry()
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
                {
                    // Clearing ItemsSource first leaves the grid empty while the server fetch is
                    // awaited.
                    this.dataGrid.ItemsSource = null;
                    dataGrid.IsVisible = true;
                    await _datas.DispatchEntryDetails();

                    // CreateTable makes sure the table exists, so the query below returns an empty
                    // list instead of failing when nothing was stored.
                    conn.CreateTable<DispatchEntry>();
                    var dataLists = conn.Table<DispatchEntry>().ToList();
                    dataList = new List<DispatchEntry>();
                    dataList = dataLists;
                    dataGrid.ItemsSource = dataList;
                    Summary.IsEnabled = true;
                    this.IsBackLayerRevealed = true;
                }



            }
            catch (Exception ex)
            {
                // On any error the back layer is still revealed and the loading dialog hidden, but
                // Summary is not enabled.
                this.IsBackLayerRevealed = true;

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }


        }
    }
}
