// Stand-in for Xamarin.Forms (Core): bindable properties, bindable objects and the binding engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public enum BindingMode { Default, TwoWay, OneWay, OneWayToSource, OneTime }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsAttached { get; private set; }
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate DefaultCreator;

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType,
            object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
            ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null,
            CreateDefaultValueDelegate defaultValueCreator = null)
        {
            // This stub accepts a null property name or declaring type and converts a default of
            // another type to the return type; Xamarin.Forms throws for the nulls and rejects such
            // a default with an ArgumentException.
            if (defaultValue == null && returnType.IsValueType)
                defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue))
                defaultValue = Conversion.ConvertValue(defaultValue, returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType,
                DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging,
                Coerce = coerceValue, DefaultCreator = defaultValueCreator,
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType,
            object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
            ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null,
            BindingPropertyChangingDelegate propertyChanging = null, CoerceValueDelegate coerceValue = null,
            CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode,
                validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            p.IsAttached = true;
            return p;
        }

        public override string ToString() => DeclaringType?.Name + "." + PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty =
            BindableProperty.Create("BindingContext", typeof(object), typeof(BindableObject));

        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> bindings = new Dictionary<BindableProperty, BindingExpression>();
        bool contextIsExplicit;

        public event PropertyChangedEventHandler PropertyChanged;
        public event PropertyChangingEventHandler PropertyChanging;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set { contextIsExplicit = true; SetValue(BindingContextProperty, value); }
        }

        // What a parent hands down; ignored by objects whose BindingContext was set on them.
        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null || bindable.contextIsExplicit) return;
            bindable.SetValueCore(BindingContextProperty, value, null);
        }

        public object GetValue(BindableProperty property)
        {
            if (values.TryGetValue(property, out var v)) return v;
            if (property.DefaultCreator != null)
            {
                v = property.DefaultCreator(this);
                values[property] = v;
                return v;
            }
            return property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, null);

        internal void SetValueCore(BindableProperty property, object value, BindingExpression origin)
        {
            if (value != null && !property.ReturnType.IsInstanceOfType(value))
                value = Conversion.ConvertValue(value, property.ReturnType);
            else if (value == null && property.ReturnType.IsValueType && Nullable.GetUnderlyingType(property.ReturnType) == null)
                value = Activator.CreateInstance(property.ReturnType);
            if (property.Validate != null && !property.Validate(this, value))
                throw new ArgumentException($"Value is not valid for {property}.", nameof(value));
            if (property.Coerce != null) value = property.Coerce(this, value);

            // Setting a value from code replaces a one-way binding, as in Xamarin.Forms.
            if (origin == null && bindings.TryGetValue(property, out var b) && property != BindingContextProperty
                && (b.Mode == BindingMode.OneWay || b.Mode == BindingMode.OneTime))
                RemoveBinding(property);

            var old = GetValue(property);
            if (Equals(old, value)) { values[property] = value; return; }
            property.Changing?.Invoke(this, old, value);
            OnPropertyChanging(property.PropertyName);
            values[property] = value;
            Changed(property, old, value, origin);
        }

        void Changed(BindableProperty property, object old, object value, BindingExpression origin)
        {
            if (property == BindingContextProperty)
            {
                foreach (var e in bindings.Values.ToList()) e.Apply();
                OnBindingContextChanged();
            }
            OnPropertyChanged(property.PropertyName);
            property.Changed?.Invoke(this, old, value);
            if (bindings.TryGetValue(property, out var b) && b != origin) b.TargetChanged();
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            // Only a Binding is accepted here. Any other BindingBase, such as the TemplateBinding
            // or MultiBinding that Xamarin.Forms also applies, fails this cast with an
            // InvalidCastException.
            var e = new BindingExpression(this, targetProperty, (Binding)binding);
            bindings[targetProperty] = e;
            e.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (bindings.TryGetValue(property, out var e))
            {
                e.Detach();
                bindings.Remove(property);
            }
        }

        protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null) =>
            PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        /// <summary>
        /// Unlike Xamarin.Forms, bindings here have no FallbackValue or TargetNullValue. When the
        /// source is null or a path step can't be read, Apply returns and the target keeps its old
        /// value.
        /// </summary>
        public string StringFormat { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public string Path { get; set; } = SelfPath;
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }

        public Binding() { }

        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null,
            object converterParameter = null, string stringFormat = null, object source = null)
        {
            // A null or blank path is stored as given and later parsed as the source itself; the
            // Xamarin.Forms constructor throws for either.
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null) =>
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
    }

    // One binding applied to one target property: follows the path on the source, listens to
    // INotifyPropertyChanged along it, and writes target changes back for two-way bindings.
    sealed class BindingExpression
    {
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly Binding binding;
        readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> listening =
            new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object leafObject;          // object holding the last path part
        PathPart leafPart;
        bool busy;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        public BindingMode Mode => binding.Mode == BindingMode.Default ? property.DefaultBindingMode : binding.Mode;

        object Source => binding.Source ?? (property == BindableObject.BindingContextProperty
            ? (target as Element)?.Parent?.BindingContext : target.BindingContext);

        public void Apply()
        {
            Detach();
            var mode = Mode;
            object obj = Source;
            if (obj == null) return;
            var parts = PathPart.Parse(binding.Path);
            object value = obj;
            for (int i = 0; i < parts.Count; i++)
            {
                if (obj == null) return;
                if (mode != BindingMode.OneTime) Listen(obj, parts[i]);
                if (i == parts.Count - 1) { leafObject = obj; leafPart = parts[i]; }
                if (!parts[i].TryGet(obj, out value)) return;
                obj = value;
            }
            if (mode == BindingMode.OneWayToSource) { TargetChanged(); return; }
            if (binding.Converter != null)
                value = binding.Converter.Convert(value, property.ReturnType, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            if (binding.StringFormat != null && value != null)
                value = string.Format(CultureInfo.CurrentCulture, binding.StringFormat, value);
            busy = true;
            try { target.SetValueCore(property, value, this); }
            finally { busy = false; }
        }

        public void TargetChanged()
        {
            var mode = Mode;
            if (busy || (mode != BindingMode.TwoWay && mode != BindingMode.OneWayToSource)) return;
            if (leafObject == null || leafPart == null) return;
            var value = target.GetValue(property);
            var type = leafPart.ValueType(leafObject) ?? typeof(object);
            if (binding.Converter != null)
                value = binding.Converter.ConvertBack(value, type, binding.ConverterParameter, CultureInfo.CurrentUICulture);
            busy = true;
            try { leafPart.TrySet(leafObject, Conversion.ConvertValue(value, type)); }
            finally { busy = false; }
        }

        void Listen(object obj, PathPart part)
        {
            if (!(obj is INotifyPropertyChanged npc)) return;
            PropertyChangedEventHandler h = (s, e) =>
            {
                if (!busy && part.IsAffectedBy(e.PropertyName)) Apply();
            };
            npc.PropertyChanged += h;
            listening.Add((npc, h));
        }

        public void Detach()
        {
            foreach (var (npc, h) in listening) npc.PropertyChanged -= h;
            listening.Clear();
            leafObject = null;
            leafPart = null;
        }
    }

    // One step of a binding path: "Name", "Name[key]" or "[key]"; "." is the source itself.
    sealed class PathPart
    {
        string name;    // property name, null for self or a bare indexer
        string index;   // indexer argument, null when none

        public static List<PathPart> Parse(string path)
        {
            var list = new List<PathPart>();
            path = (path ?? "").Trim();
            if (path == "" || path == ".") { list.Add(new PathPart()); return list; }
            foreach (var raw in path.Split('.'))
            {
                var s = raw.Trim();
                var part = new PathPart();
                int b = s.IndexOf('[');
                if (b >= 0)
                {
                    part.index = s.Substring(b + 1, s.LastIndexOf(']') - b - 1).Trim();
                    s = s.Substring(0, b);
                }
                part.name = s == "" ? null : s;
                list.Add(part);
            }
            return list;
        }

        public bool IsAffectedBy(string changed) =>
            string.IsNullOrEmpty(changed) || changed == name ||
            (index != null && name == null && (changed == "Item[]" || changed == "Item"));

        static PropertyInfo Prop(Type t, string name) =>
            t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
             .Where(p => p.Name == name && p.GetIndexParameters().Length == 0)
             .OrderBy(p => Depth(p.DeclaringType, t)).FirstOrDefault();

        static int Depth(Type declaring, Type t)
        {
            int d = 0;
            for (; t != null && t != declaring; t = t.BaseType) d++;
            return d;
        }

        static PropertyInfo Indexer(Type t) =>
            t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
             .FirstOrDefault(p => p.GetIndexParameters().Length == 1);

        object Container(object obj, out bool ok)
        {
            ok = true;
            if (name == null || index == null) return obj;
            var p = Prop(obj.GetType(), name);
            if (p == null) { ok = false; return null; }
            return p.GetValue(obj);
        }

        public bool TryGet(object obj, out object value)
        {
            value = null;
            if (name == null && index == null) { value = obj; return true; }
            if (index == null)
            {
                var p = Prop(obj.GetType(), name);
                if (p == null || !p.CanRead) return false;
                value = p.GetValue(obj);
                return true;
            }
            var c = Container(obj, out bool ok);
            if (!ok || c == null) return false;
            if (c is IList list && int.TryParse(index, out int i)) { if (i < 0 || i >= list.Count) return false; value = list[i]; return true; }
            var ix = Indexer(c.GetType());
            if (ix == null) return false;
            try { value = ix.GetValue(c, new[] { Conversion.ConvertValue(index, ix.GetIndexParameters()[0].ParameterType) }); }
            catch (TargetInvocationException) { return false; }
            return true;
        }

        public Type ValueType(object obj)
        {
            if (name == null && index == null) return null;
            if (index == null) return Prop(obj.GetType(), name)?.PropertyType;
            var c = Container(obj, out bool ok);
            return c == null ? null : Indexer(c.GetType())?.PropertyType;
        }

        public void TrySet(object obj, object value)
        {
            if (name == null && index == null) return;
            if (index == null)
            {
                var p = Prop(obj.GetType(), name);
                if (p != null && p.CanWrite) p.SetValue(obj, value);
                return;
            }
            var c = Container(obj, out bool ok);
            if (c == null) return;
            var ix = Indexer(c.GetType());
            if (ix != null && ix.CanWrite)
                ix.SetValue(c, value, new[] { Conversion.ConvertValue(index, ix.GetIndexParameters()[0].ParameterType) });
        }
    }
}
