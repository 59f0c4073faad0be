/*
 * Shows every CashOutstanding row from the local SQLite database in a data grid, loaded once when
 * the page is built.
 */
using ralveTro.Modal;
using System.Collections.Generic;
using Xamarin.Forms;
using SQLite;
using Xamarin.Essentials;
using Xamarin.Forms.Xaml;
using Syncfusion.SfDataGrid.XForms;
using System.Linq;
using Syncfusion.ListView.XForms;
using ralveTro.Models;

namespace ralveTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CashOutstandingView : ContentPage
	{
		public CashOutstandingView()
		{
			InitializeComponent();

			using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
			{
				// Creating the table first lets a fresh database yield an empty list instead of a
				// query error.
				conn.CreateTable<CashOutstanding>();
				List<CashOutstanding> coList = conn.Table<CashOutstanding>().ToList();
				dataGrid.ItemsSource = coList;
			}

		}
	}
}
