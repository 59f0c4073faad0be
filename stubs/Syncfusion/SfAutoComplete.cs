// Stand-in for Syncfusion SfAutoComplete (Syncfusion.SfAutoComplete.XForms).
// Holds its items (DataSource, or AutoCompleteSource for plain strings), the selected item and the text.
// A change of the selection raises SelectionChanged, whether the user's choice (see PhonePick/PhoneType) or code set it;
// setting the item already selected raises nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    public enum SuggestionMode { Contains }
    public enum SuggestionBoxPlacement { Bottom }
    public enum TextHighlightMode { MultipleOccurrence }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class SfAutoComplete : View
    {
        IEnumerable dataSource, autoCompleteSource;
        object selectedItem;

        public IEnumerable DataSource
        {
            get => dataSource;
            set { dataSource = value; KeepSelection(); }
        }

        public IEnumerable AutoCompleteSource
        {
            get => autoCompleteSource;
            set { autoCompleteSource = value; KeepSelection(); }
        }

        public string DisplayMemberPath { get; set; }
        public string SelectedValuePath { get; set; }
        public string Text { get; set; } = "";

        // Selecting an item shows its text and raises SelectionChanged.
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value)) return;
                Select(value);
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public int SelectedIndex => PhoneShow.IndexOf(Items, selectedItem);

        // The SelectedValuePath value of the selected item (the item itself without a path);
        // setting it selects the item with that value, compared as text (5 selects "5").
        public object SelectedValue
        {
            get => selectedItem == null ? null : ValueOf(selectedItem);
            set => SelectedItem = ItemWithValue(value);
        }

        public string Watermark { get; set; }
        public bool ShowBorder { get; set; } = true;
        public bool ShowClearButton { get; set; } = true;
        public bool ShowSuggestionsOnFocus { get; set; }
        public double DropDownItemHeight { get; set; }
        public double DropDownTextSize { get; set; }
        public double MaximumDropDownHeight { get; set; }
        public double TextSize { get; set; }
        public string FontFamily { get; set; }
        public Color HighlightedTextColor { get; set; }
        public string NoResultsFoundText { get; set; }
        public SuggestionMode SuggestionMode { get; set; }
        public SuggestionBoxPlacement SuggestionBoxPlacement { get; set; }
        public TextHighlightMode TextHighlightMode { get; set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        // Empties the box: no text, nothing selected.
        public void Clear() => SelectedItem = null;

        IEnumerable Items => dataSource ?? autoCompleteSource;

        object ValueOf(object item) => string.IsNullOrEmpty(SelectedValuePath) ? item : PhoneShow.Read(item, SelectedValuePath);

        object ItemWithValue(object value)
        {
            if (value == null || Items == null) return null;
            string wanted = PhoneShow.Text(value);
            foreach (var item in Items)
                if (PhoneShow.Text(ValueOf(item)) == wanted) return item;
            return null;
        }

        void Select(object item)
        {
            selectedItem = item;
            Text = item == null ? "" : PhoneShow.ItemText(item, DisplayMemberPath);
        }

        // New items drop a selection they no longer hold (silently: the items changed, not the choice).
        void KeepSelection()
        {
            if (selectedItem != null && PhoneShow.IndexOf(Items, selectedItem) < 0) Select(null);
        }

        // ---- the phone ----

        // "SfAutoComplete sfBranch [Branch]: All  (options: All | Dubai | …)"
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfAutoComplete") + (string.IsNullOrEmpty(Watermark) ? "" : " [" + Watermark + "]") + ": " + Text +
                (PhoneShow.Usable(this) ? "" : " (disabled)") +
                (Items == null ? "" : "  (options: " + PhoneShow.Options(Items, DisplayMemberPath) + ")");
        }

        public override string PhoneText => Watermark;

        // The user chooses an item from the suggestions and leaves the box: SelectionChanged, then Unfocused.
        public override bool PhonePick(string itemText)
        {
            if (!PhoneShow.Usable(this)) return false;
            var item = PhoneShow.FindItem(Items, DisplayMemberPath, itemText);
            if (item == null) return false;
            Focus();
            SelectedItem = item;
            Unfocus();
            return true;
        }

        // The user types into the box: the text no longer names a selection, so SelectionChanged reports none.
        public override bool PhoneType(string text)
        {
            if (!PhoneShow.Usable(this)) return false;
            Focus();
            selectedItem = null;
            Text = text ?? "";
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            return true;
        }
    }
}
