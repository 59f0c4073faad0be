// Stand-in for Syncfusion SfListView (Syncfusion.SfListView.XForms, namespace Syncfusion.ListView.XForms).
// One ListViewItem per record of ItemsSource, made by its ItemGenerator and filled from ItemTemplate.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum SelectionMode { Single, Multiple }

    public enum ItemType { Record }

    // A shown record: a Grid holding the template's view, with the record as BindingContext.
    public class ListViewItem : Grid
    {
        bool visibility;

        public bool Visibility
        {
            get => visibility;
            internal set { if (visibility == value) return; visibility = value; OnPropertyChanged(); }
        }

        // Called when the item comes into view.
        protected virtual void OnItemAppearing() { }

        internal void Appear()
        {
            Visibility = true;
            OnItemAppearing();
        }
    }

    public class ItemGenerator
    {
        public ItemGenerator(SfListView listView) { }

        protected virtual ListViewItem OnCreateListViewItem(int itemIndex, ItemType type, object data = null) => new ListViewItem();

        internal ListViewItem Create(int itemIndex, object data) => OnCreateListViewItem(itemIndex, ItemType.Record, data);
    }

    public class SfListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null);

        ItemGenerator itemGenerator;
        // Items made so far, per record (by reference), kept while the record stays in ItemsSource.
        Dictionary<object, ListViewItem> items = new Dictionary<object, ListViewItem>(new SameObject());

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }
        public SelectionMode SelectionMode { get; set; } = SelectionMode.Single;
        public double ItemSize { get; set; }

        public ItemGenerator ItemGenerator
        {
            get => itemGenerator ?? (itemGenerator = new ItemGenerator(this));
            set => itemGenerator = value;
        }

        ListViewItem Make(int index, object record)
        {
            var item = ItemGenerator.Create(index, record);
            var content = ItemTemplate?.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view == null) view = new Label { Text = PhoneShow.Text(record) };
            if (content is ViewCell c) c.View = null;   // the view moves into the item
            item.Children.Add(view);
            item.BindingContext = record;
            item.Parent = this;
            item.Appear();
            return item;
        }

        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfListView");
        }

        // One item per record, in order; an item is made the first time its record is shown.
        public override IEnumerable<Element> PhoneChildren()
        {
            var kept = new Dictionary<object, ListViewItem>(new SameObject());
            var shown = new List<Element>();
            int index = 0;
            foreach (var record in ItemsSource ?? Enumerable.Empty<object>())
            {
                if (record == null || kept.ContainsKey(record)) { index++; continue; }
                if (!items.TryGetValue(record, out var item)) item = Make(index, record);
                kept[record] = item;
                shown.Add(item);
                index++;
            }
            foreach (var old in items)
                if (!kept.ContainsKey(old.Key) && old.Value.Parent == this)
                {
                    old.Value.Visibility = false;
                    old.Value.Parent = null;
                }
            items = kept;
            return shown;
        }

        sealed class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
