// Stand-in for Syncfusion SfBackdropPage (Syncfusion.SfBackdrop.XForms, namespace Syncfusion.XForms.Backdrop).
// A page of two layers: the back layer shows while IsBackLayerRevealed, else the front layer covers it.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.Backdrop
{
    public class BackdropBackLayer : ContentView
    {
    }

    public class BackdropFrontLayer : ContentView
    {
        public double LeftCornerRadius { get; set; }
        public double RightCornerRadius { get; set; }
    }

    public class SfBackdropPage : ContentPage
    {
        public static readonly BindableProperty IsBackLayerRevealedProperty =
            BindableProperty.Create(nameof(IsBackLayerRevealed), typeof(bool), typeof(SfBackdropPage), false);

        BackdropBackLayer backLayer;
        BackdropFrontLayer frontLayer;

        public BackdropBackLayer BackLayer
        {
            get => backLayer;
            set { PhoneShow.Adopt(this, backLayer, value); backLayer = value; }
        }

        public BackdropFrontLayer FrontLayer
        {
            get => frontLayer;
            set { PhoneShow.Adopt(this, frontLayer, value); frontLayer = value; }
        }

        public bool IsBackLayerRevealed
        {
            get => (bool)GetValue(IsBackLayerRevealedProperty);
            set => SetValue(IsBackLayerRevealedProperty, value);
        }

        // The page's own line, with the layer it shows: "SalesRegister: Sales Register (back layer)".
        public override IEnumerable<string> PhoneLines()
        {
            foreach (var line in base.PhoneLines())
                yield return line + (IsBackLayerRevealed ? " (back layer)" : " (front layer)");
        }

        public override IEnumerable<Element> PhoneChildren()
        {
            Element shown = IsBackLayerRevealed ? (Element)backLayer : frontLayer;
            if (Showing(shown)) yield return shown;
        }
    }
}

