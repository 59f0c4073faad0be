// Stand-in for Syncfusion SfBorder (Syncfusion.Core.XForms, namespace Syncfusion.XForms.Border): a frame around its Content.
using Xamarin.Forms;

namespace Syncfusion.XForms.Border
{
    public class SfBorder : ContentView
    {
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public Thickness CornerRadius { get; set; }
    }
}
