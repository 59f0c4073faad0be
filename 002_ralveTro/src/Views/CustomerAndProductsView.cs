/*
 * A plain settable holder pairing a category id with a reason id, both kept as strings; it carries
 * no logic and no change notification.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Syncfusion.SfDataGrid.XForms;
using ralveTro.Modal;
using ralveTro.Modal.TransTable;
using ralveTro.Utils;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Syncfusion.SfAutoComplete.XForms;
using Plugin.DownloadManager;
using Plugin.DownloadManager.Abstractions;
using ralveTro.ViewModal;
using Syncfusion.ListView.XForms;
using System.Runtime.CompilerServices;

namespace ralveTro.Views
{
    public class SelectedReasonAndCategory
    {
        public string CatId { get; set; }
        public string ReasonId { get; set; }

    }
}
