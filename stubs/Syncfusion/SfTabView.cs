// Stand-in for Syncfusion SfTabView and SfTabItem (Syncfusion.SfTabView.XForms, namespace Syncfusion.XForms.TabView).
// The tab headers are always shown; only the selected tab's content is; tapping a header selects its tab.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }

    [ContentProperty("Items")]
    public class SfTabView : View
    {
        int selectedIndex;

        public SfTabView()
        {
            Items.CollectionChanged += (s, e) =>
            {
                if (e.OldItems != null) foreach (SfTabItem t in e.OldItems) PhoneShow.Adopt(this, t, null);
                if (e.NewItems != null) foreach (SfTabItem t in e.NewItems) PhoneShow.Adopt(this, null, t);
            };
        }

        public TabItemCollection Items { get; } = new TabItemCollection();
        public bool EnableSwiping { get; set; } = true;
        public int VisibleHeaderCount { get; set; }

        internal SfTabItem Selected => selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null;

        /// <summary>
        /// Only stores the index, which stays private, and raises nothing; Syncfusion's SfTabView
        /// exposes it as SelectedIndex and raises SelectionChanged when the tab changes.
        /// </summary>
        internal void Select(SfTabItem item) => selectedIndex = Items.IndexOf(item);

        // The headers: "SfTabView: [Collection Forecast] | ChequeOnHand/Expected"
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfTabView") + ": " + string.Join(" | ", Items.Select(t => t == Selected ? "[" + t.Title + "]" : t.Title));
        }

        // Every tab (its header); the selected one also shows its content.
        public override IEnumerable<Element> PhoneChildren() => Items.Where(t => t.IsVisible).ToList();
    }

    public class SfTabItem : View
    {
        View content;

        public string Title { get; set; }
        public Color SelectionColor { get; set; }

        public View Content
        {
            get => content;
            set { PhoneShow.Adopt(this, content, value); content = value; }
        }

        bool IsSelected => Parent is SfTabView tabs && tabs.Selected == this;

        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfTabItem") + ": " + (IsSelected ? "[" + Title + "]" : Title);
        }

        public override IEnumerable<Element> PhoneChildren()
        {
            if (IsSelected && Showing(content)) yield return content;
        }

        public override string PhoneText => Title;

        public override bool PhoneTap()
        {
            if (!(Parent is SfTabView tabs) || !PhoneShow.Usable(this)) return false;
            tabs.Select(this);
            return true;
        }
    }
}
