// Stand-in for Syncfusion SfBadgeView (Syncfusion.SfBadgeView.XForms, namespace Syncfusion.XForms.BadgeView).
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.BadgeView
{
    public class SfBadgeView : ContentView
    {
        public string BadgeText { get; set; }

        public BadgeSetting BadgeSettings { get; set; } = new BadgeSetting();

        // The badge; its Content (ContentView) is the child below it.
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfBadgeView") + ": (" + BadgeText + ")";
        }
    }

    /// <summary>
    /// Syncfusion has many more badge types and all four corner positions; this stub defines only
    /// None and TopLeft.
    /// </summary>
    public enum BadgeType { None }
    public enum BadgePosition { TopLeft }

    public class BadgeSetting : BindableObject
    {
        public BadgeType BadgeType { get; set; }
        public BadgePosition BadgePosition { get; set; }
        public Color BackgroundColor { get; set; }
        public Point Offset { get; set; }
    }
}
