// Stand-in for Xamarin.Forms (Core): layouts and content containers (StackLayout, Grid, RelativeLayout, AbsoluteLayout,
// ScrollView, ContentView, Frame). Nothing is measured or drawn; they hold their children in screen order.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    // A child list that makes its items children of the owner (Parent link, inherited BindingContext).
    sealed class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;
        readonly Action changed;
        public ElementCollection(Element owner, Action changed = null) { this.owner = owner; this.changed = changed; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
            changed?.Invoke();
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            if (old != null && old.Parent == owner && !Contains(old)) old.Parent = null;
            item.Parent = owner;
            changed?.Invoke();
        }

        protected override void RemoveItem(int index)
        {
            var old = this[index];
            base.RemoveItem(index);
            if (old.Parent == owner && !Contains(old)) old.Parent = null;
            changed?.Invoke();
        }

        protected override void ClearItems()
        {
            var old = this.ToList();
            base.ClearItems();
            foreach (var e in old) if (e.Parent == owner) e.Parent = null;
            changed?.Invoke();
        }
    }

    static class Adopt
    {
        // propertyChanged callback for single-child properties (Content, View).
        public static void Child(BindableObject owner, object oldValue, object newValue)
        {
            if (oldValue is Element o && o.Parent == owner) o.Parent = null;
            if (newValue is Element n) n.Parent = (Element)owner;
        }
    }

    /// <summary>
    /// Padding and IsClippedToBounds are only stored; unlike Xamarin.Forms layouts, nothing here
    /// measures, arranges or clips children.
    /// </summary>
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.Create(nameof(IsClippedToBounds), typeof(bool), typeof(Layout), false);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        readonly ElementCollection<T> children;
        protected Layout() { children = new ElementCollection<T>(this); }

        public IList<T> Children => children;

        public override IEnumerable<Element> PhoneChildren() => children.Where(Showing).Cast<Element>().ToList();
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout), StackOrientation.Vertical);
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public sealed class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public sealed class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public sealed class RowDefinitionCollection : List<RowDefinition> { }
    public sealed class ColumnDefinitionCollection : List<ColumnDefinition> { }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty RowSpacingProperty = BindableProperty.Create(nameof(RowSpacing), typeof(double), typeof(Grid), 6d);
        public static readonly BindableProperty ColumnSpacingProperty = BindableProperty.Create(nameof(ColumnSpacing), typeof(double), typeof(Grid), 6d);

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
        public static int GetRowSpan(BindableObject bindable) => (int)bindable.GetValue(RowSpanProperty);
        public static void SetRowSpan(BindableObject bindable, int value) => bindable.SetValue(RowSpanProperty, value);
        public static int GetColumnSpan(BindableObject bindable) => (int)bindable.GetValue(ColumnSpanProperty);
        public static void SetColumnSpan(BindableObject bindable, int value) => bindable.SetValue(ColumnSpanProperty, value);

        public double RowSpacing { get => (double)GetValue(RowSpacingProperty); set => SetValue(RowSpacingProperty, value); }
        public double ColumnSpacing { get => (double)GetValue(ColumnSpacingProperty); set => SetValue(ColumnSpacingProperty, value); }
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

        // Screen order: row by row, left to right.
        public override IEnumerable<Element> PhoneChildren() =>
            base.PhoneChildren().OrderBy(GetRow).ThenBy(GetColumn).ToList();
    }

    public enum ConstraintType { RelativeToParent }

    // A child's size as a share of its RelativeLayout's; kept on the child (nothing is laid out on the phone).
    public sealed class Constraint
    {
        /// <summary>
        /// Holds no function, unlike a Xamarin.Forms Constraint, which computes a value from the
        /// parent's size.
        /// </summary>
        internal Constraint() { }
    }

    // {ConstraintExpression Type=RelativeToParent, Property=Width}
    public sealed class ConstraintExpression : IMarkupExtension
    {
        public ConstraintType Type { get; set; }
        public string Property { get; set; }

        /// <summary>
        /// Type and Property are ignored and an empty Constraint comes back; Xamarin.Forms builds
        /// one from them, plus Factor and Constant, which are not offered here.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => new Constraint();
    }

    public class RelativeLayout : Layout<View>
    {
        public static readonly BindableProperty WidthConstraintProperty = BindableProperty.CreateAttached("WidthConstraint", typeof(Constraint), typeof(RelativeLayout), null);
        public static readonly BindableProperty HeightConstraintProperty = BindableProperty.CreateAttached("HeightConstraint", typeof(Constraint), typeof(RelativeLayout), null);

        public static Constraint GetWidthConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(WidthConstraintProperty);
        public static void SetWidthConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(WidthConstraintProperty, value);
        public static Constraint GetHeightConstraint(BindableObject bindable) => (Constraint)bindable.GetValue(HeightConstraintProperty);
        public static void SetHeightConstraint(BindableObject bindable, Constraint value) => bindable.SetValue(HeightConstraintProperty, value);
    }

    [Flags]
    public enum AbsoluteLayoutFlags
    {
        /// <summary>
        /// Only these three members; Xamarin.Forms also names XProportional, YProportional,
        /// WidthProportional, HeightProportional and SizeProportional.
        /// </summary>
        None = 0, PositionProportional = 3, All = ~0,
    }

    // Children placed by LayoutBounds (x, y, width, height; -1 = own size) read as LayoutFlags say; kept in the
    // order added, later ones drawn on top.
    public class AbsoluteLayout : Layout<View>
    {
        public const double AutoSize = -1;

        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize));
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);

        [TypeConverter(typeof(BoundsTypeConverter))]
        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
    }

    /// <summary>
    /// Only the four values; the Xamarin.Forms Rectangle also offers members such as Size,
    /// Location, Contains and Inflate.
    /// </summary>
    public struct Rectangle
    {
        public Rectangle(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    // "x, y" or "x, y, width, height"; "AutoSize" for a size.
    public sealed class BoundsTypeConverter : TypeConverter
    {
        public override object ConvertFromInvariantString(string value)
        {
            var n = (value ?? "").Split(',').Select(p => p.Trim())
                .Select(p => p.Equals("AutoSize", StringComparison.OrdinalIgnoreCase) ? AbsoluteLayout.AutoSize : Num.Parse(p)).ToArray();
            if (n.Length == 2) return new Rectangle(n[0], n[1], AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize);
            if (n.Length == 4) return new Rectangle(n[0], n[1], n[2], n[3]);
            throw new InvalidOperationException($"Cannot convert \"{value}\" into Xamarin.Forms.Rectangle");
        }
    }

    /// <summary>
    /// No ScrollToAsync, ScrollX or ScrollY here, unlike the Xamarin.Forms ScrollView.
    /// </summary>
    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ScrollView), null, propertyChanged: Adopt.Child);
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(ScrollOrientation), typeof(ScrollView), ScrollOrientation.Vertical);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
    }

    /// <summary>
    /// No ControlTemplate here, unlike the Xamarin.Forms TemplatedView, so a ContentView always
    /// shows its Content directly.
    /// </summary>
    public class TemplatedView : Layout
    {
    }

    [ContentProperty("Content")]
    public class ContentView : TemplatedView
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView), null, propertyChanged: Adopt.Child);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty HasShadowProperty = BindableProperty.Create(nameof(HasShadow), typeof(bool), typeof(Frame), true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(Frame), Color.Default);

        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        // The old name of BorderColor.
        public Color OutlineColor { get => BorderColor; set => BorderColor = value; }
    }
}
