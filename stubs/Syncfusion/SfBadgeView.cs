// Stand-in for Syncfusion SfBadgeView (Syncfusion.SfBadgeView.XForms, namespace Syncfusion.XForms.BadgeView).
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public class SfBadgeView : ContentView
    {
        double? value;

        public string BadgeText { get; set; }

        // A number for the badge; shown when no BadgeText is set.
        public double Value
        {
            get => value ?? 0;
            set => this.value = value;
        }

        public BadgeSetting BadgeSettings { get; set; } = new BadgeSetting();

        // The badge; its Content (ContentView) is the child below it.
        public override IEnumerable<string> PhoneLines()
        {
            string shown = !string.IsNullOrEmpty(BadgeText) ? BadgeText
                : value.HasValue ? value.Value.ToString(CultureInfo.InvariantCulture) : "";
            yield return PhoneHead("SfBadgeView") + ": (" + shown + ")";
        }
    }

    public enum BadgeType { Primary, None }
    public enum BadgePosition { TopRight, TopLeft }

    public class BadgeSetting : BindableObject
    {
        public BadgeType BadgeType { get; set; }
        public BadgePosition BadgePosition { get; set; }
        public Color BackgroundColor { get; set; }
        public Point Offset { get; set; }
    }
}
