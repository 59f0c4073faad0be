// Stand-in for Syncfusion SfComboBox (Syncfusion.SfComboBox.XForms, namespace Syncfusion.XForms.ComboBox).
// Holds DataSource and SelectedItem (both bindable; SelectedItem two-way); every change of SelectedItem, the user's choice
// or one from code or a binding, raises SelectionChanged.
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    /// <summary>
    /// Carries nothing in this stub, so handlers learn the choice only from SelectedItem;
    /// Syncfusion's args also give the selected value in Value.
    /// </summary>
    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class SfComboBox : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfComboBox), null);
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfComboBox), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfComboBox)b).SelectionChanged?.Invoke(b, new SelectionChangedEventArgs()));

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string DisplayMemberPath { get; set; }
        public double DropDownWidth { get; set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        // "SfComboBox unitComboBox: PCS  (options: PCS | BOX)"
        public override IEnumerable<string> PhoneLines()
        {
            var selected = SelectedItem;
            yield return PhoneHead("SfComboBox") + ": " + (selected == null ? "" : PhoneShow.ItemText(selected, DisplayMemberPath)) +
                (PhoneShow.Usable(this) ? "" : " (disabled)") +
                (DataSource == null ? "" : "  (options: " + PhoneShow.Options(DataSource, DisplayMemberPath) + ")");
        }

        public override bool PhonePick(string itemText)
        {
            if (!PhoneShow.Usable(this)) return false;
            var item = PhoneShow.FindItem(DataSource, DisplayMemberPath, itemText);
            if (item == null) return false;
            SelectedItem = item;
            return true;
        }
    }
}
