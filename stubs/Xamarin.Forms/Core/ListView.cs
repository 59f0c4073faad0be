// Stand-in for Xamarin.Forms (Core): DataTemplate, cells and ListView (one cell per item, made from the template).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Internals
{
    public interface IDataTemplate
    {
        Func<object> LoadTemplate { get; set; }
    }
}

namespace Xamarin.Forms
{
    public class ElementTemplate : IDataTemplate
    {
        Func<object> loadTemplate;
        internal ElementTemplate() { }
        internal ElementTemplate(Func<object> loadTemplate) { this.loadTemplate = loadTemplate ?? throw new ArgumentNullException(nameof(loadTemplate)); }

        Func<object> IDataTemplate.LoadTemplate { get => loadTemplate; set => loadTemplate = value; }

        // A fresh copy of the template's content on every call.
        public object CreateContent()
        {
            if (loadTemplate == null) throw new InvalidOperationException("The template has no content.");
            return loadTemplate();
        }
    }

    /// <summary>
    /// Built only from a Func&lt;object&gt;; Xamarin.Forms also takes a Type and can carry values
    /// and bindings set on every copy through SetValue and SetBinding.
    /// </summary>
    public class DataTemplate : ElementTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Func<object> loadTemplate) : base(loadTemplate) { }
    }

    /// <summary>
    /// No Tapped event, OnTapped or ContextActions here, unlike the Xamarin.Forms Cell.
    /// </summary>
    public abstract class Cell : Element
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(Cell), true);
        public double Height { get; set; } = -1;
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

        // Tapping a row of a list selects its item.
        public override bool PhoneTap() => Parent is ListView list && list.TapCell(this);
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        public static readonly BindableProperty ViewProperty = BindableProperty.Create(nameof(View), typeof(View), typeof(ViewCell), null, propertyChanged: Adopt.Child);

        public View View { get => (View)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }

        // The first text shown inside the cell.
        public override string PhoneText => FirstText(View);

        static string FirstText(Element e)
        {
            if (!Showing(e)) return null;
            var view = (IPhoneView)e;
            if (!string.IsNullOrEmpty(view.PhoneText)) return view.PhoneText;
            foreach (var c in view.PhoneChildren() ?? Enumerable.Empty<Element>())
            {
                var t = FirstText(c);
                if (!string.IsNullOrEmpty(t)) return t;
            }
            return null;
        }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }
        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item, int itemIndex)
        {
            Group = group;
            Item = item;
            ItemIndex = itemIndex;
        }
        public object Group { get; }
        public object Item { get; }
        public int ItemIndex { get; }
    }

    public enum SeparatorVisibility { Default, None }
    public enum ListViewSelectionMode { None, Single }
    public enum ListViewCachingStrategy { RetainElement, RecycleElement }

    /// <summary>
    /// Without Header, Footer, pull-to-refresh or ScrollTo, which the Xamarin.Forms ListView
    /// offers.
    /// </summary>
    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView), null);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(ListView), null);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ListView), null,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((ListView)b).OnSelectedItemChanged(n));
        public static readonly BindableProperty IsGroupingEnabledProperty = BindableProperty.Create(nameof(IsGroupingEnabled), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(ListView), null);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.Create(nameof(HasUnevenRows), typeof(bool), typeof(ListView), false);
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(ListViewSelectionMode), typeof(ListView), ListViewSelectionMode.Single);

        // Cells made so far, per item (and per group for headers), by reference.
        readonly Dictionary<object, Cell> cells = new Dictionary<object, Cell>(new SameObject());
        readonly Dictionary<object, Cell> headers = new Dictionary<object, Cell>(new SameObject());

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsGroupingEnabled { get => (bool)GetValue(IsGroupingEnabledProperty); set => SetValue(IsGroupingEnabledProperty, value); }
        public DataTemplate GroupHeaderTemplate { get => (DataTemplate)GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }
        public BindingBase GroupDisplayBinding { get; set; }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        // None: a tap raises ItemTapped but selects nothing.
        public ListViewSelectionMode SelectionMode { get => (ListViewSelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        // How cells are reused while scrolling; here every item keeps its cell, whatever the strategy.
        public ListViewCachingStrategy CachingStrategy { get; set; }

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        // (group, item) pairs in screen order; group is null without grouping.
        List<(object group, object item)> Rows()
        {
            var rows = new List<(object, object)>();
            if (ItemsSource == null) return rows;
            foreach (var x in ItemsSource)
            {
                if (IsGroupingEnabled && x is IEnumerable g && !(x is string))
                    foreach (var item in g) rows.Add((x, item));
                else
                    rows.Add((null, x));
            }
            return rows;
        }

        void OnSelectedItemChanged(object item)
        {
            int index = Rows().FindIndex(r => ReferenceEquals(r.item, item) || Equals(r.item, item));
            ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, index));
        }

        void Tap(object group, object item, int index)
        {
            if (SelectionMode != ListViewSelectionMode.None) SelectedItem = item;
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(group, item, index));
        }

        internal bool TapCell(Cell cell)
        {
            if (!IsEnabled || !cell.IsEnabled) return false;
            var rows = Rows();
            int i = rows.FindIndex(r => cells.TryGetValue(r.item ?? NullItem, out var c) && c == cell);
            if (i < 0) return false;   // a group header
            Tap(rows[i].group, rows[i].item, i);
            return true;
        }

        /// <summary>
        /// Without a template, an item here gets a ViewCell around a Label of its ToString() (or of
        /// the display binding, for headers), where Xamarin.Forms makes a TextCell; template
        /// content that is a View rather than a Cell is wrapped here, which Xamarin.Forms does not
        /// do.
        /// </summary>
        Cell MakeCell(DataTemplate template, object context, BindingBase display)
        {
            object content = template?.CreateContent();
            var cell = content as Cell;
            if (cell == null)
            {
                var view = content as View;
                if (view == null)
                {
                    var label = new Label();
                    if (display != null) label.SetBinding(Label.TextProperty, display);
                    else label.Text = context?.ToString();
                    view = label;
                }
                cell = new ViewCell { View = view };
            }
            cell.BindingContext = context;
            cell.Parent = this;
            return cell;
        }

        static readonly object NullItem = new object();

        static Cell Reuse(Dictionary<object, Cell> cache, Dictionary<object, Cell> kept, object key, Func<Cell> make)
        {
            key = key ?? NullItem;
            if (!kept.TryGetValue(key, out var cell))
            {
                if (!cache.TryGetValue(key, out cell)) cell = make();
                kept[key] = cell;
            }
            return cell;
        }

        static void Replace(Dictionary<object, Cell> cache, Dictionary<object, Cell> kept, Element owner)
        {
            foreach (var old in cache) if (!kept.ContainsKey(old.Key) && old.Value.Parent == owner) old.Value.Parent = null;
            cache.Clear();
            foreach (var k in kept) cache[k.Key] = k.Value;
        }

        // "ListView listView" (and what is selected).
        public override IEnumerable<string> PhoneLines()
        {
            var selected = SelectedItem;
            string text = null;
            if (selected != null && cells.TryGetValue(selected, out var c)) text = c.PhoneText;
            yield return PhoneHead("ListView") + (selected == null ? "" : " (selected: " + (text ?? selected.ToString()) + ")");
        }

        // Header and item cells in order; cells are made on first sight and kept per item.
        public override IEnumerable<Element> PhoneChildren()
        {
            var keptCells = new Dictionary<object, Cell>(new SameObject());
            var keptHeaders = new Dictionary<object, Cell>(new SameObject());
            var list = new List<Element>();
            object lastGroup = null;
            foreach (var (group, item) in Rows())
            {
                if (group != null && !ReferenceEquals(group, lastGroup))
                {
                    lastGroup = group;
                    list.Add(Reuse(headers, keptHeaders, group, () => new GroupHeader(MakeCell(GroupHeaderTemplate, group, GroupDisplayBinding))));
                }
                list.Add(Reuse(cells, keptCells, item, () => MakeCell(ItemTemplate, item, null)));
            }
            Replace(headers, keptHeaders, this);
            Replace(cells, keptCells, this);
            return list;
        }

        public override bool PhoneRow(int index)
        {
            var rows = Rows();
            if (!IsEnabled || index < 0 || index >= rows.Count) return false;
            Tap(rows[index].group, rows[index].item, index);
            return true;
        }

        // A group's header row: shows "Group <text>", is not selectable.
        sealed class GroupHeader : Cell
        {
            readonly Cell inner;
            public GroupHeader(Cell inner)
            {
                this.inner = inner;
                var list = inner.Parent;
                BindingContext = inner.BindingContext;
                Parent = list;
                inner.Parent = this;
            }
            public override IEnumerable<string> PhoneLines() { yield return "Group: " + inner.PhoneText; }
            public override IEnumerable<Element> PhoneChildren() => Enumerable.Empty<Element>();
            public override string PhoneText => inner.PhoneText;
            public override bool PhoneTap() => false;
        }

        sealed class SameObject : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
