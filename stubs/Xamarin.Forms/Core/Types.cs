// Stand-in for Xamarin.Forms (Core): value types, enums, Command, and the type converters XAML strings go through.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace Xamarin.Forms
{
    // XAML attribute strings are turned into values by the converter named on the property or on its type.
    public abstract class TypeConverter
    {
        public abstract object ConvertFromInvariantString(string value);
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Enum | AttributeTargets.Interface)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public TypeConverterAttribute(Type type) { ConverterType = type; }
        internal Type ConverterType { get; }
    }

    static class Num
    {
        public static double Parse(string s) => double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    [TypeConverter(typeof(ColorTypeConverter))]
    public struct Color : IEquatable<Color>
    {
        readonly bool set;   // false only for Color.Default

        public Color(double r, double g, double b, double a)
        {
            R = Clamp(r); G = Clamp(g); B = Clamp(b); A = Clamp(a); set = true;
        }

        static double Clamp(double v) => v < 0 ? 0 : v > 1 ? 1 : v;

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => !set;

        /// <summary>
        /// All channels of Default are 0 here, so R, G, B and A cannot tell it from transparent
        /// black and only IsDefault can; in Xamarin.Forms, Color.Default has -1 in each channel.
        /// </summary>
        public static Color Default => default(Color);
        public static readonly Color Transparent = FromRgba(255, 255, 255, 0);
        public static readonly Color Black = FromRgb(0, 0, 0);
        public static readonly Color White = FromRgb(255, 255, 255);
        public static readonly Color Gray = FromRgb(128, 128, 128);
        public static readonly Color Silver = FromRgb(192, 192, 192);
        public static readonly Color ForestGreen = FromRgb(34, 139, 34);
        public static readonly Color GreenYellow = FromRgb(173, 255, 47);
        public static readonly Color Teal = FromRgb(0, 128, 128);
        public static readonly Color SkyBlue = FromRgb(135, 206, 235);
        public static readonly Color Orange = FromRgb(255, 165, 0);
        public static readonly Color IndianRed = FromRgb(205, 92, 92);

        public static Color FromRgb(int r, int g, int b) => FromRgba(r, g, b, 255);
        public static Color FromRgba(int r, int g, int b, int a) => new Color(r / 255.0, g / 255.0, b / 255.0, a / 255.0);

        // "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" (the '#' is optional).
        public static Color FromHex(string hex)
        {
            var h = (hex ?? "").Trim().TrimStart('#');
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
            if (h.Length == 6) h = "FF" + h;
            if (h.Length != 8 || !uint.TryParse(h, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
                return Default;
            return FromRgba((int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255, (int)(v >> 24));
        }

        public static implicit operator Color(System.Drawing.Color c) =>
            c.IsEmpty ? Default : FromRgba(c.R, c.G, c.B, c.A);

        public bool Equals(Color o) => set == o.set && R == o.R && G == o.G && B == o.B && A == o.A;
        public override bool Equals(object obj) => obj is Color c && Equals(c);
        public override int GetHashCode() => (R, G, B, A, set).GetHashCode();
    }

    public sealed class ColorTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            // Only hex strings, Default and the named colors below are read; Xamarin.Forms also
            // reads forms such as rgb(), rgba(), hsl() and hsla().
            var s = (value ?? "").Trim();
            if (s.StartsWith("#")) return Color.FromHex(s);
            if (s.Equals("Default", StringComparison.OrdinalIgnoreCase)) return Color.Default;
            var field = typeof(Color).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (field != null) return field.GetValue(null);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Xamarin.Forms.Color");
        }
    }

    [TypeConverter(typeof(ThicknessTypeConverter))]
    public struct Thickness : IEquatable<Thickness>
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize) { }
        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize) { }
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public bool Equals(Thickness o) => Left == o.Left && Top == o.Top && Right == o.Right && Bottom == o.Bottom;
        public override bool Equals(object obj) => obj is Thickness t && Equals(t);
        public override int GetHashCode() => (Left, Top, Right, Bottom).GetHashCode();
    }

    public sealed class ThicknessTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var n = (value ?? "").Split(',').Select(Num.Parse).ToArray();
            switch (n.Length)
            {
                case 1: return new Thickness(n[0]);
                case 2: return new Thickness(n[0], n[1]);
                case 4: return new Thickness(n[0], n[1], n[2], n[3]);
            }
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Xamarin.Forms.Thickness");
        }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    [TypeConverter(typeof(LayoutOptionsConverter))]
    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public LayoutAlignment Alignment { get; set; }
        public bool Expands { get; set; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public sealed class LayoutOptionsConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var s = (value ?? "").Trim();
            if (s.StartsWith("LayoutOptions.")) s = s.Substring("LayoutOptions.".Length);
            var field = typeof(LayoutOptions).GetField(s, BindingFlags.Public | BindingFlags.Static);
            if (field != null) return field.GetValue(null);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Xamarin.Forms.LayoutOptions");
        }
    }

    public enum GridUnitType { Absolute, Star, Auto }

    [TypeConverter(typeof(GridLengthTypeConverter))]
    public struct GridLength
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute) { }
        public GridLength(double value, GridUnitType type) { Value = value; GridUnitType = type; }
        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public static implicit operator GridLength(double absoluteValue) => new GridLength(absoluteValue);
    }

    public sealed class GridLengthTypeConverter : TypeConverter
    {
        // "Auto"/"auto", "*", "2*", "50".
        public override object ConvertFromInvariantString(string value)
        {
            var s = (value ?? "").Trim();
            if (s.Equals("auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : Num.Parse(s.TrimEnd('*')), GridUnitType.Star);
            return new GridLength(Num.Parse(s));
        }
    }

    [TypeConverter(typeof(PointTypeConverter))]
    public struct Point
    {
        public Point(double x, double y) { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public sealed class PointTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var n = (value ?? "").Split(',').Select(Num.Parse).ToArray();
            if (n.Length == 2) return new Point(n[0], n[1]);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Xamarin.Forms.Point");
        }
    }

    // Font sizes: a number, or a named size the XAML uses (Android sizes).
    public sealed class FontSizeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            // Only Small and Large are named, with fixed sizes; Xamarin.Forms accepts every
            // NamedSize (Micro, Medium, Body, Title and the rest) and asks the platform for its
            // size.
            var s = (value ?? "").Trim();
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return d;
            if (s.Equals("Small", StringComparison.OrdinalIgnoreCase)) return 14d;
            if (s.Equals("Large", StringComparison.OrdinalIgnoreCase)) return 22d;
            throw new InvalidOperationException($"Cannot convert \"{value}\" into a font size");
        }
    }

    // "iOS, UWP" -> list of names.
    public sealed class ListStringTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value) =>
            (value ?? "").Split(',').Select(s => s.Trim()).Where(s => s != "").ToList();
    }

    /// <summary>
    /// These enums hold fewer members than in Xamarin.Forms, which also has FontAttributes.Italic,
    /// TextDecorations.Strikethrough, Aspect.Fill, and ScrollOrientation.Both and Neither.
    /// </summary>
    [Flags] public enum FontAttributes { None = 0, Bold = 1 }
    [Flags] public enum TextDecorations { None = 0, Underline = 1 }
    public enum TextAlignment { Start, Center, End }
    public enum Aspect { AspectFit, AspectFill }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal }

    /// <summary>
    /// Xamarin.Forms also gives Command constructors that take a canExecute delegate, plus
    /// ChangeCanExecute to raise CanExecuteChanged; neither is here.
    /// </summary>
    public class Command : ICommand
    {
        readonly Action<object> execute;

        public Command(Action execute) : this(_ => execute()) { if (execute == null) throw new ArgumentNullException(nameof(execute)); }
        public Command(Action<object> execute) { this.execute = execute ?? throw new ArgumentNullException(nameof(execute)); }

        // Always executable (no canExecute is given), so it never changes.
        event EventHandler ICommand.CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
    }
}
