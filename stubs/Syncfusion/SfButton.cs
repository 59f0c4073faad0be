// Stand-in for Syncfusion SfButton (Syncfusion.Buttons.XForms, namespace Syncfusion.XForms.Buttons).
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public class SfButton : ContentView
    {
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfButton), null);

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public Thickness CornerRadius { get; set; }
        public Color BorderColor { get; set; }
        public double BorderWidth { get; set; }
        public ImageSource ImageSource { get; set; }
        public bool ShowIcon { get; set; }
        public double ImageWidth { get; set; }

        public event EventHandler Clicked;

        public override string PhoneText => Text;

        bool Clickable => IsEnabled && (Command == null || Command.CanExecute(null));

        // "SfButton LoginButton: [Login]"; an icon-only button shows its icon's file.
        public override IEnumerable<string> PhoneLines()
        {
            string shown = Text;
            if (string.IsNullOrEmpty(shown) && ShowIcon && ImageSource is FileImageSource file)
                shown = file.File;
            yield return PhoneHead("SfButton") + ": [" + shown + "]" + (Clickable ? "" : " (disabled)");
        }

        public override bool PhoneTap()
        {
            if (!Clickable) return false;
            // Command always gets null here, since this stub has no CommandParameter, which
            // Syncfusion's SfButton passes.
            Command?.Execute(null);
            Clicked?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
