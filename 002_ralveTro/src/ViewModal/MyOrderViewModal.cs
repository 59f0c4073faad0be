/*
 * Loads the local sales visit headers with SyncStatus 1 into Items once, when constructed; later
 * database changes do not reach Items.
 */
using ralveTro.Modal;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace ralveTro.ViewModal
{
    class MyOrderViewModal
    {
        public MyOrderViewModal()
        {
            try
            {
                using (var conn = new SQLite.SQLiteConnection(App.DatabasePath))
                {
                    // CreateTable creates the table when it is missing, so the query also works on
                    // a new database.
                    conn.CreateTable<SalesVisitHeaderData>();
                    Items = new ObservableCollection<SalesVisitHeaderData>(conn.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where SyncStatus=1"));
                }
            }
            catch (Exception)
            {
                // On failure the alert is shown without waiting, and Items stays null.
                Application.Current.MainPage.DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
            }
        }

        public ObservableCollection<SalesVisitHeaderData> Items { get; set; }
    }
}
