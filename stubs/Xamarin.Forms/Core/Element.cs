// Stand-in for Xamarin.Forms (Core): the element tree (Element, VisualElement, View), name scopes and resources.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>
    /// A plain dictionary here, without the Xamarin.Forms ResourceDictionary extras such as
    /// MergedDictionaries, Source or implicit styles.
    /// </summary>
    public class ResourceDictionary : Dictionary<string, object>
    {
    }

    // The x:Name table of one XAML root (a page, or one copy of a data template).
    sealed class NameScope
    {
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public NameScope Outer;   // a data template's copy sits in the scope of the XAML that holds the template

        public void Register(string name, object value)
        {
            if (names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            names[name] = value;
        }

        public object Find(string name) => names.TryGetValue(name, out var v) ? v : null;
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name) => (T)element.FindByName(name);
    }

    // Element: parent link, inherited BindingContext, x:Name lookup; and how the phone sees it.
    // To make an element a child of another, set child.Parent = parent (null to release it).
    public class Element : BindableObject, IPhoneView
    {
        Element parent;
        readonly List<Element> logicalChildren = new List<Element>();
        internal NameScope NameScope;

        public string StyleId { get; set; }

        public Element Parent
        {
            get => parent;
            set
            {
                // Setting Parent here also moves the element between the old and new parent's
                // child lists; in Xamarin.Forms the parent's own collections keep that list, and
                // setting Parent alone does not add to it.
                if (parent == value) return;
                parent?.logicalChildren.Remove(this);
                parent = value;
                value?.logicalChildren.Add(this);
                SetInheritedBindingContext(this, value?.BindingContext);
                OnParentSet();
            }
        }

        protected virtual void OnParentSet() { }

        public object FindByName(string name)
        {
            // With no name scope up the chain this gives null, where Xamarin.Forms throws
            // InvalidOperationException.
            for (var e = this; e != null; e = e.Parent)
                if (e.NameScope != null) return e.NameScope.Find(name);
            return null;
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in logicalChildren.ToList()) SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        // ---- IPhoneView defaults: no lines, visible logical children, takes no input. ----
        public virtual IEnumerable<string> PhoneLines() => Enumerable.Empty<string>();
        public virtual IEnumerable<Element> PhoneChildren() => logicalChildren.Where(Showing).ToList();
        public virtual string PhoneText => null;
        public virtual bool PhoneTap() => false;
        public virtual bool PhoneType(string text) => false;
        public virtual bool PhonePick(string itemText) => false;
        public virtual bool PhoneDate(DateTime date) => false;
        public virtual bool PhoneRow(int index) => false;

        // False for views with IsVisible = false.
        protected static bool Showing(Element e) => e != null && (!(e is VisualElement v) || v.IsVisible);

        // "Kind" or "Kind x:Name" for phone lines.
        protected string PhoneHead(string kind) => string.IsNullOrEmpty(StyleId) ? kind : kind + " " + StyleId;
    }

    public class NavigableElement : Element
    {
        // The navigation of the page this element is on.
        public INavigation Navigation
        {
            get
            {
                // Off any page this gives null; in Xamarin.Forms each NavigableElement carries a
                // navigation proxy of its own, so Navigation is not null.
                for (Element e = this; e != null; e = e.Parent)
                    if (e is Page p) return p.NavigationProxy;
                return null;
            }
        }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d,
            coerceValue: (b, v) => Math.Min(1, Math.Max(0, (double)v)));
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.Create(nameof(InputTransparent), typeof(bool), typeof(VisualElement), false);

        ResourceDictionary resources;

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        // Taps go through to what lies below (the parent, on the phone).
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }

        BehaviorCollection behaviors;
        // Each behavior is attached when added and detached when removed.
        public IList<Behavior> Behaviors => behaviors ?? (behaviors = new BehaviorCollection(this));

        public ResourceDictionary Resources
        {
            get => resources ?? (resources = new ResourceDictionary());
            set => resources = value;
        }

        internal bool TryGetResource(string key, out object value)
        {
            value = null;
            return resources != null && resources.TryGetValue(key, out value);
        }

        public bool IsFocused { get; private set; }
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;

        public bool Focus()
        {
            // Focus is granted here at once when enabled and visible; in Xamarin.Forms the request
            // goes to the platform renderer, and false comes back when none is attached.
            if (IsFocused) return true;
            if (!IsEnabled || !IsVisible) return false;
            IsFocused = true;
            OnPropertyChanged(nameof(IsFocused));
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            IsFocused = false;
            OnPropertyChanged(nameof(IsFocused));
            Unfocused?.Invoke(this, new FocusEventArgs(this, false));
        }
    }

    public class View : VisualElement
    {
        readonly List<IGestureRecognizer> gestureRecognizers = new List<IGestureRecognizer>();
        public IList<IGestureRecognizer> GestureRecognizers => gestureRecognizers;

        // A tap on a view with a TapGestureRecognizer raises its Tapped (sender: the view).
        public override bool PhoneTap()
        {
            // Each TapGestureRecognizer fires on one phone tap whatever its NumberOfTapsRequired,
            // unlike Xamarin.Forms, where a recognizer that needs two taps waits for a double tap.
            if (!IsEnabled || InputTransparent) return false;
            var taps = gestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            foreach (var t in taps) t.SendTapped(this);
            return taps.Count > 0;
        }

        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
    }
}
