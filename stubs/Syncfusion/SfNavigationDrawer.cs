// Stand-in for Syncfusion SfNavigationDrawer (Syncfusion.SfNavigationDrawer.XForms).
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfNavigationDrawer.XForms
{
    /// <summary>
    /// Only two transitions exist in this stub; Syncfusion's Transition also has Reveal.
    /// </summary>
    public enum Transition { SlideOnTop, Push }

    public class SfNavigationDrawer : View
    {
        View contentView, drawerHeaderView, drawerContentView;

        public View ContentView
        {
            get => contentView;
            set { PhoneShow.Adopt(this, contentView, value); contentView = value; }
        }

        public View DrawerHeaderView
        {
            get => drawerHeaderView;
            set { PhoneShow.Adopt(this, drawerHeaderView, value); drawerHeaderView = value; }
        }

        public View DrawerContentView
        {
            get => drawerContentView;
            set { PhoneShow.Adopt(this, drawerContentView, value); drawerContentView = value; }
        }

        public double DrawerHeaderHeight { get; set; }
        public double DrawerFooterHeight { get; set; }
        public Transition Transition { get; set; }
        public bool IsOpen { get; set; }

        /// <summary>
        /// Flips IsOpen at once and raises no event; Syncfusion's drawer animates and raises its
        /// opening and closing events.
        /// </summary>
        public void ToggleDrawer() => IsOpen = !IsOpen;

        // Closed: nothing of its own; open: says so, and the drawer panes come before the main content.
        public override IEnumerable<string> PhoneLines()
        {
            if (IsOpen) yield return PhoneHead("SfNavigationDrawer") + ": open";
        }

        public override IEnumerable<Element> PhoneChildren()
        {
            if (IsOpen)
            {
                if (Showing(drawerHeaderView)) yield return drawerHeaderView;
                if (Showing(drawerContentView)) yield return drawerContentView;
            }
            if (Showing(contentView)) yield return contentView;
        }
    }
}
