// Stand-in for Syncfusion SfCheckBox, SfRadioButton and SfRadioGroup (Syncfusion.Buttons.XForms, namespace Syncfusion.XForms.Buttons).
// Every change of IsChecked, in code or by a tap, raises StateChanged; checking a radio button unchecks the others of its group.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class StateChangedEventArgs : EventArgs
    {
        internal StateChangedEventArgs(bool? isChecked) { IsChecked = isChecked; }
        public bool? IsChecked { get; }
    }

    public class ToggleButton : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((ToggleButton)b).OnCheckedChanged((bool?)n));
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(ToggleButton), null);

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        protected virtual void OnCheckedChanged(bool? isChecked) => StateChanged?.Invoke(this, new StateChangedEventArgs(isChecked));

        public override string PhoneText => Text;

        internal string Mark(string on, string off) => IsChecked == true ? on : off;
    }

    public class SfCheckBox : ToggleButton
    {
        public Color CheckedColor { get; set; }

        // "SfCheckBox badCase: [x] Include Bad/Case"
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfCheckBox") + ": " + Mark("[x] ", "[ ] ") + Text + (PhoneShow.Usable(this) ? "" : " (disabled)");
        }

        // A tap toggles it.
        public override bool PhoneTap()
        {
            if (!PhoneShow.Usable(this)) return false;
            IsChecked = IsChecked != true;
            return true;
        }
    }

    public class SfRadioButton : SfCheckBox
    {
        protected override void OnCheckedChanged(bool? isChecked)
        {
            if (isChecked == true && Parent is SfRadioGroup group)
                foreach (var other in group.Children.OfType<SfRadioButton>().Where(r => r != this && r.IsChecked == true).ToList())
                    other.IsChecked = false;
            base.OnCheckedChanged(isChecked);
        }

        // "SfRadioButton active: (o) Active Orders"
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfRadioButton") + ": " + Mark("(o) ", "( ) ") + Text + (PhoneShow.Usable(this) ? "" : " (disabled)");
        }

        // A tap checks it (a checked radio button stays checked).
        public override bool PhoneTap()
        {
            if (!PhoneShow.Usable(this)) return false;
            IsChecked = true;
            return true;
        }
    }

    // The radio buttons laid out in it form one group.
    public class SfRadioGroup : StackLayout
    {
    }
}
