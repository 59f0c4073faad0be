// Stand-in for Xamarin.Forms (Core): Label, Entry, Editor, Button, ImageButton, Switch, Image, BoxView, ImageSource and Keyboard,
// and how the phone shows and drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), -1d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label), FontAttributes.None);
        public static readonly BindableProperty TextDecorationsProperty = BindableProperty.Create(nameof(TextDecorations), typeof(TextDecorations), typeof(Label), TextDecorations.None);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(Label), TextAlignment.Start);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextDecorations TextDecorations { get => (TextDecorations)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }

        // "Label lblHeader: Dashboard" (an unnamed empty label shows nothing).
        public override IEnumerable<string> PhoneLines()
        {
            if (string.IsNullOrEmpty(Text) && string.IsNullOrEmpty(StyleId)) yield break;
            yield return PhoneHead("Label") + ": " + Text;
        }

        public override string PhoneText => Text;
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(InputView), null);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(InputView), Color.Default);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(InputView), Color.Default);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(InputView), Keyboard.Default);

        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public override string PhoneText => Placeholder;

        // The user taps into the field, types, and moves on.
        public override bool PhoneType(string text)
        {
            if (!IsEnabled) return false;
            Focus();
            Text = text;
            Unfocus();
            return true;
        }
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(Entry), false);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Entry), TextAlignment.Start);

        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }

        // "Entry UnameEntry [Username]: admin"; a password shows as ****.
        public override IEnumerable<string> PhoneLines()
        {
            var text = IsPassword && !string.IsNullOrEmpty(Text) ? "****" : Text;
            yield return PhoneHead("Entry") + (string.IsNullOrEmpty(Placeholder) ? "" : " [" + Placeholder + "]") + ": " + text
                + (IsEnabled ? "" : " (disabled)");
        }
    }

    // Multi-line text: "Editor txtRemarks: text".
    public class Editor : InputView
    {
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("Editor") + (string.IsNullOrEmpty(Placeholder) ? "" : " [" + Placeholder + "]") + ": " + Text
                + (IsEnabled ? "" : " (disabled)");
        }
    }

    // The on-screen keyboard an entry asks for; XAML names one of the static members ("Numeric").
    [TypeConverter(typeof(KeyboardTypeConverter))]
    public class Keyboard
    {
        Keyboard() { }

        public static Keyboard Default { get; } = new Keyboard();
        public static Keyboard Numeric { get; } = new Keyboard();
        public static Keyboard Telephone { get; } = new Keyboard();
        public static Keyboard Email { get; } = new Keyboard();
    }

    public sealed class KeyboardTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var s = (value ?? "").Trim();
            // Only Default, Numeric, Telephone and Email exist in this stub, so XAML naming Chat,
            // Text, Url or Plain throws here, unlike Xamarin.Forms, which defines those keyboards
            // as well.
            if (s.StartsWith("Keyboard.")) s = s.Substring("Keyboard.".Length);
            var p = typeof(Keyboard).GetProperty(s, BindingFlags.Public | BindingFlags.Static);
            if (p != null) return p.GetValue(null);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Xamarin.Forms.Keyboard");
        }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button), null);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), -1d);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(Button), -1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Button), default(Thickness));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button), null);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button), null);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        // The old name of CornerRadius.
        public int BorderRadius { get => CornerRadius; set => CornerRadius = value; }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event EventHandler Clicked;

        bool Clickable => IsEnabled && (Command == null || Command.CanExecute(CommandParameter));

        // "Button: [Login]"
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("Button") + ": [" + Text + "]" + (Clickable ? "" : " (disabled)");
        }

        public override string PhoneText => Text;

        public override bool PhoneTap()
        {
            if (!Clickable) return false;
            Command?.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    [TypeConverter(typeof(ImageSourceConverter))]
    public abstract class ImageSource : Element
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };

        /// <summary>
        /// Every non-null string becomes a file source in this stub, unlike Xamarin.Forms, which
        /// turns an absolute URI whose scheme is not "file" into a UriImageSource instead.
        /// </summary>
        public static implicit operator ImageSource(string source) => source == null ? null : FromFile(source);
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }
        public override string ToString() => File;
    }

    // Read when the image is shown; the phone only names it.
    public sealed class StreamImageSource : ImageSource
    {
        /// <summary>
        /// Here the delegate returns the stream directly, unlike Xamarin.Forms, where this property
        /// is a Func&lt;CancellationToken, Task&lt;Stream&gt;&gt; and FromStream wraps the given
        /// function into it.
        /// </summary>
        public Func<Stream> Stream { get; set; }
        public override string ToString() => "(picture from a stream)";
    }

    public sealed class ImageSourceConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) =>
            string.IsNullOrWhiteSpace(value) ? null : ImageSource.FromFile(value.Trim());
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image), null);
        public static readonly BindableProperty AspectProperty = BindableProperty.Create(nameof(Aspect), typeof(Aspect), typeof(Image), Aspect.AspectFit);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }

        // "Image profitImg: green.png"
        public override IEnumerable<string> PhoneLines()
        {
            if (Source == null && string.IsNullOrEmpty(StyleId)) yield break;
            yield return PhoneHead("Image") + ": " + Source;
        }

        // `tap cart.png` taps the image (its gesture recognizers, else what holds it).
        public override string PhoneText => Source?.ToString();
    }
}

namespace Xamarin.Forms
{
    // "ImageButton Filter: [filter.png]"; a tap raises Clicked.
    public class ImageButton : View
    {
        /// <summary>
        /// This stub gives ImageButton only Source and Clicked, unlike Xamarin.Forms, which also
        /// has Command and CommandParameter, so a tap here never runs a command and XAML binding
        /// Command finds no property.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton), null);

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        public event EventHandler Clicked;

        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("ImageButton") + ": [" + Source + "]" + (IsEnabled ? "" : " (disabled)");
        }

        public override string PhoneText => Source?.ToString();

        public override bool PhoneTap()
        {
            if (!IsEnabled || InputTransparent) return false;
            Clicked?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(bool value) { Value = value; }
        public bool Value { get; }
    }

    // "Switch: on" / "Switch: off"; a tap flips it and raises Toggled. With no text of its own, `tap Switch` finds it.
    public class Switch : View
    {
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(Switch), false,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Switch)b).Toggled?.Invoke(b, new ToggledEventArgs((bool)n)));
        public static readonly BindableProperty OnColorProperty = BindableProperty.Create(nameof(OnColor), typeof(Color), typeof(Switch), Color.Default);

        public bool IsToggled { get => (bool)GetValue(IsToggledProperty); set => SetValue(IsToggledProperty, value); }
        public Color OnColor { get => (Color)GetValue(OnColorProperty); set => SetValue(OnColorProperty, value); }

        public event EventHandler<ToggledEventArgs> Toggled;

        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("Switch") + ": " + (IsToggled ? "on" : "off") + (IsEnabled ? "" : " (disabled)");
        }

        public override string PhoneText => "Switch";

        public override bool PhoneTap()
        {
            if (!IsEnabled || InputTransparent) return false;
            IsToggled = !IsToggled;
            return true;
        }
    }

    // A coloured rectangle; shows nothing on the phone.
    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(BoxView), Color.Default);

        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }
}
