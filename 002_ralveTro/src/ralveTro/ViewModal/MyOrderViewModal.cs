using ralveTro.Modal;
using System;
using System.Collections.ObjectModel;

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
                    conn.CreateTable<SalesVisitHeaderData>();
                    Items = new ObservableCollection<SalesVisitHeaderData>(conn.Query<SalesVisitHeaderData>("Select * from SalesVisitHeaderData where SyncStatus=1"));
                }
            }
            catch (Exception)
            {
            }
        }

        public ObservableCollection<SalesVisitHeaderData> Items { get; set; }
    }
}
