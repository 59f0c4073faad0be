/*
 * Fetches the list of data sheets from the web service, shows it in a list view and an
 * autocomplete box, and opens each sheet's PDF in the device browser. The constructor starts
 * getListData without awaiting it, so the list fills in after the page is built. Both controls
 * share the one dataSheets list, so the autocomplete's selected index can pick a row from it. A
 * download tap builds a file URL from the row's label, checks it with a HEAD request in
 * IsValidUrl, and opens it only when the server answers 200. A navigation drawer pushes other
 * pages by menu title.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ralveTro.Modal;
using Acr.UserDialogs;
using Newtonsoft.Json;
using ralveTro.Utils;
using ralveTro.ViewModal.ReportFilterViewModals;
using Plugin.DownloadManager.Abstractions;
using Plugin.DownloadManager;
using ralveTro.ViewModal;

namespace ralveTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TdsMsds : ContentPage
	{ 
		public IDownloadFile File;
		public ObservableCollection<NorsazoProductList> Items { get; set; }
		AgeingViewModal vm;
		HttpClient client = new HttpClient();
		bool isDownloading = true;
		string selectedItem;
		/// <summary>
		/// Holds the last fetched sheets; the autocomplete's SelectedIndex indexes into this list,
		/// so its order must match the autocomplete data source.
		/// </summary>
		List<GetTdsMsds> dataSheets = new List<GetTdsMsds>();
		
		public TdsMsds ()
		{
			vm = new AgeingViewModal();
			vm.HideBackDrop = false;
			// The view model is bound before InitializeComponent so the XAML bindings resolve
			// against it.
			BindingContext = vm;
			InitializeComponent();
			try
			{
				greetingLbl.Text = GreetingsViewModal.setLabel();
			}
			catch (Exception)
			{ 
			}

			CrossDownloadManager.Current.CollectionChanged += (sender, e) =>
			{
			};

			getListData();
		}

		private async Task<bool> getListData()
		{
			try
			{
				UserDialogs.Instance.ShowLoading("Syncing Data...", null);

				// The request path is the sheet endpoint, then "/", then the LogCType value.
				var dataresult = await client.GetStringAsync(GeneralUrls.gettdsmsds + '/' + GeneralUrls.LogCType);
				// GetTdsMsdsResult is itself a JSON string, so it is deserialized a second time
				// below.
				var rootObject = JsonConvert.DeserializeObject<GetTdsMsdsOutput>(dataresult);
				var result = rootObject.GetTdsMsdsResult;

				dataSheets = JsonConvert.DeserializeObject<List<GetTdsMsds>>(result);

				itemListView.ItemsSource = dataSheets;
				autoComplete.DataSource = dataSheets;

				UserDialogs.Instance.HideLoading();
			}
			catch (Exception)
			{
				// A failed fetch or parse only hides the spinner, and the method still returns
				// true.
				UserDialogs.Instance.HideLoading();
			}
			return true;
		}

		void hamburgerButton_Clicked(System.Object sender, System.EventArgs e)
		{
			navigationDrawer.ToggleDrawer();
		}

		void listView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
		{
			try
			{
				// When the selection is not a CommonMenu, selectedItem keeps its earlier title, so
				// that title is matched again.
				if (e.SelectedItem is CommonMenu item)
				{
					selectedItem = item.Title;
				}

				if (selectedItem == "Home")
				{
					Navigation.PushAsync(new SalesHome());
				}
				else if(selectedItem == "My Customer")
				{
					Navigation.PushAsync(new Dashboard(2));
				}
				else if(selectedItem == "My Daily Customer")
				{
					Navigation.PushAsync(new Dashboard(1));
				}
				else if(selectedItem == "Ageing Details")
				{
					Navigation.PushAsync(new AgeingDetails());
				}
				else if(selectedItem == "Synchronize")
				{
					Navigation.PushAsync(new Synchronize());
				}
				else if(selectedItem == "Unsynchronized Orders")
				{
					Navigation.PushAsync(new MyOrders());
				}
				else if (selectedItem == "Sales Register")
				{
					Navigation.PushAsync(new SalesRegister());
				}
				else if (selectedItem == "Sales Order Register")
				{
					Navigation.PushAsync(new SalesOrderRegister());
				}
				else if (selectedItem == "Sales Order Status")
				{
					Navigation.PushAsync(new SalesOrderStatus());
				}
				else if(selectedItem == "TDS & MSDS")
				{
					Navigation.PushAsync(new TdsMsds());
				}
				else if (selectedItem == "Notifications")
				{
					Navigation.PushAsync(new Notifications());
				}
				else if (selectedItem == "PDC Received")
				{
					Navigation.PushAsync(new PdcCdcRecieved());
				}


				// Closes the drawer after navigation; titles with no match also reach this line.
				navigationDrawer.ToggleDrawer();
			}
			catch (Exception)
			{ 
			}
		}

		void Logout_Clicked(System.Object sender, System.EventArgs e)
		{
			// Replacing MainPage drops the whole navigation stack.
			Application.Current.MainPage = new MainPage();
		}

		void Customer_SelectionChanged(System.Object sender, Syncfusion.SfAutoComplete.XForms.SelectionChangedEventArgs e)
		{
			try
			{
				int index = autoComplete.SelectedIndex;
				// A negative index means nothing is picked, so the full list is restored; an index
				// of 2 shows only dataSheets[2].
				if (index >= 0)
				{
					var model = dataSheets[index];

					// Only four fields are copied into the one-row list, so the row's other
					// properties are left at their defaults.
					var myList = new ObservableCollection<GetTdsMsds>();
					myList.Add(new GetTdsMsds()
					{
						MasterId = model.MasterId,
						TDSFileName = model.TDSFileName,
						IsTDSExists = model.IsTDSExists,
						IsMSDSExists = model.IsMSDSExists
					});
					itemListView.ItemsSource = myList;



				}
				else
				{
					itemListView.ItemsSource = dataSheets;
				}
			}
			catch (Exception) { }
		}

		void TdsDownload_Clicked(System.Object sender, System.EventArgs e)
		{
			var img = (Image)sender;
			var grd = (Grid)img.Parent;
			// The casts require the tapped Image to sit directly in a Grid whose first child is a
			// Label; a label of "123" yields service_domain + "Files/123tds.pdf".
			Label label = (Label)grd.Children[0];

			var url = GeneralUrls.service_domain + "Files/" + label.Text + "tds.pdf";


			DownloadFile(url);
		}

		void MsdsDownload_Clicked(System.Object sender, System.EventArgs e)
		{
			var img = (Image)sender;
			var grd = (Grid)img.Parent;
			Label label = (Label)grd.Children[0];

			// Uses the same layout rule as the TDS handler, with the "msds.pdf" suffix.
			var url = GeneralUrls.service_domain + "Files/" + label.Text + "msds.pdf";

			DownloadFile(url);
		}

		public async void DownloadFile(string fileUrl)
		{
			try
			{
				// Any exception that IsValidUrl does not catch lands in the alert below.
				if (await IsValidUrl(fileUrl))
				{
					Device.OpenUri(new Uri(fileUrl));
				}
				else
				{
					await DisplayAlert("File Status", "File not exists", "Ok");
				}
			}
			catch (Exception)
			{
				await DisplayAlert("Alert", "Something went wrong.Please try again", "Ok");
			}
		}

		public async Task<bool> IsValidUrl(string url)
		{
			try
			{
				var request = System.Net.WebRequest.Create(url);

				request.Timeout = 5000; // Timeout set to 5 seconds
				request.Method = "HEAD"; // Get only the header information -- no need to download any content

				using (var response = (System.Net.HttpWebResponse)await request.GetResponseAsync())
				{
					var status = response.StatusCode;
					response.Close();
					// Only status 200 counts as present; any other status returns false.
					return (status == System.Net.HttpStatusCode.OK);
				}
			}
			catch (System.Net.WebException ex) when (ex.Response != null)
			{
				// Only WebExceptions that carry a response, such as a 404, return false here; a
				// timeout or unresolved host has no response, so it reaches DownloadFile's catch.
				return false;
			}
		}

		/// <summary>
		/// Gets whether the file is downloading.
		/// </summary>
		public bool IsDownloading(IDownloadFile File)
		{
			if (File == null)
				return false;

			// An unknown status throws instead of being treated as either state.
			switch (File.Status)
			{
				case DownloadFileStatus.INITIALIZED:
				case DownloadFileStatus.PENDING:
				case DownloadFileStatus.RUNNING:
				case DownloadFileStatus.PAUSED:
					return true;

				case DownloadFileStatus.COMPLETED:
				case DownloadFileStatus.CANCELED:
				case DownloadFileStatus.FAILED:
					return false;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Abort the download of the file.
		/// </summary>
		public void AbortDownloading()
		{
			// Aborts the download held in the File field.
			CrossDownloadManager.Current.Abort(File);
		}
	}
}
