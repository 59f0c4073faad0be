/*
 * Code-behind for a content view whose constructor only loads its compiled XAML.
 */
using ralveTro.Common;
using ralveTro.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportFilter : ContentView
    {
        public ReportFilter()
        {
            // Builds the controls declared in the XAML; skipping it leaves the view empty.
            InitializeComponent();
        }
    }
}
