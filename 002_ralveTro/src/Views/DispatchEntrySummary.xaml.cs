/*
 * Fills the page's grid once, at construction, with every dispatch entry summary row in the app's
 * SQLite database.
 */
namespace ralveTro.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DispatchEntrySummary : global::Xamarin.Forms.ContentPage {
        
        public DispatchEntrySummary() {
            this.InitializeComponent();
            using (SQLite.SQLiteConnection connection = new SQLite.SQLiteConnection(App.DatabasePath)) {
                // Creates the table if it is absent, so the query below also works on a new
                // database.
                connection.CreateTable<ralveTro.Modal.DispatchEntrySummaryTable>();
                // ToList reads every row before the using block closes the connection.
                var dispatchSummaryList = connection.Table<ralveTro.Modal.DispatchEntrySummaryTable>().ToList();
                dataGrid.ItemsSource = dispatchSummaryList;
            }
        }
    }
}
