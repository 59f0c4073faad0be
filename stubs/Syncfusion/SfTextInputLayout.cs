// Stand-in for Syncfusion SfTextInputLayout (Syncfusion.Core.XForms, namespace Syncfusion.XForms.TextInputLayout):
// a hint (floating label) over its InputView (an Entry or Editor), which the user types into.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.TextInputLayout
{
    public enum ContainerType { Filled }

    [ContentProperty("InputView")]
    public class SfTextInputLayout : ContentView
    {
        View inputView;

        public View InputView
        {
            get => inputView;
            set { PhoneShow.Adopt(this, inputView, value); inputView = value; }
        }

        public string Hint { get; set; }
        public ContainerType ContainerType { get; set; }
        public Color ContainerBackgroundColor { get; set; }
        public double OutlineCornerRadius { get; set; }
        public bool ReserveSpaceForAssistiveLabels { get; set; } = true;

        // "SfTextInputLayout cnameStk: Customer Name*"; the input view follows as its child.
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfTextInputLayout") + ": " + Hint;
        }

        public override IEnumerable<Element> PhoneChildren()
        {
            if (Showing(inputView)) yield return inputView;
        }

        // `type <hint> <text>` / `pick <hint> <item>` go to the input view.
        public override string PhoneText => Hint;
        public override bool PhoneType(string text) => inputView != null && inputView.PhoneType(text);
        public override bool PhonePick(string itemText) => inputView != null && inputView.PhonePick(itemText);
    }
}
