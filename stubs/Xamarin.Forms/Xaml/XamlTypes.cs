// Stand-in for Xamarin.Forms (Xaml): attributes, markup-extension interface, parse errors, and value conversion
// (shared by the XAML loader and the binding engine).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Xamarin.Forms also defines Skip for this enum; this stub defines only Compile, so opting a
    /// page out of XAML compilation cannot be expressed.
    /// </summary>
    public enum XamlCompilationOptions { Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public interface IMarkupExtension
    {
        object ProvideValue(IServiceProvider serviceProvider);
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message, IXmlLineInfo xmlInfo, Exception innerException = null)
            : base(Where(xmlInfo) + message, innerException) { XmlInfo = xmlInfo; }

        public IXmlLineInfo XmlInfo { get; }

        static string Where(IXmlLineInfo info) =>
            info != null && info.HasLineInfo() ? $"Position {info.LineNumber}:{info.LinePosition}. " : "";
    }

    // Turns XAML strings and bound values into the type a property wants: the property's or the type's
    // [TypeConverter] first, then enums, bool, numbers (invariant culture), implicit operators.
    static class Conversion
    {
        static readonly Dictionary<Type, TypeConverter> converters = new Dictionary<Type, TypeConverter>();

        static TypeConverter ConverterFrom(TypeConverterAttribute attr)
        {
            if (attr == null) return null;
            var type = attr.ConverterType;
            lock (converters)
            {
                if (!converters.TryGetValue(type, out var c))
                    converters[type] = c = (TypeConverter)Activator.CreateInstance(type);
                return c;
            }
        }

        public static object ConvertString(string s, Type target, MemberInfo member = null)
        {
            var conv = ConverterFrom(member?.GetCustomAttribute<TypeConverterAttribute>());
            if (conv != null) return conv.ConvertFromInvariantString(s);
            if (target == typeof(string) || target == typeof(object)) return s;
            var under = Nullable.GetUnderlyingType(target);
            if (under != null) return string.IsNullOrEmpty(s) ? null : ConvertString(s, under);
            conv = ConverterFrom(target.GetCustomAttribute<TypeConverterAttribute>());
            if (conv != null) return conv.ConvertFromInvariantString(s);
            s = s.Trim();
            if (target.IsEnum) return Enum.Parse(target, s.Replace('|', ','), true);
            if (target == typeof(bool)) return bool.Parse(s);
            if (target == typeof(TimeSpan)) return TimeSpan.Parse(s, CultureInfo.InvariantCulture);
            if (target == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            if (typeof(IConvertible).IsAssignableFrom(target)) return Convert.ChangeType(s, target, CultureInfo.InvariantCulture);
            var op = Implicit(typeof(string), target);
            if (op != null) return op.Invoke(null, new object[] { s });
            throw new InvalidOperationException($"Cannot convert \"{s}\" into {target}");
        }

        public static object ConvertValue(object value, Type target, MemberInfo member = null)
        {
            if (target == null || target == typeof(object)) return value is IPlatformValue p0 ? p0.Resolve() : value;
            if (value == null)
                return target.IsValueType && Nullable.GetUnderlyingType(target) == null ? Activator.CreateInstance(target) : null;
            if (target.IsInstanceOfType(value)) return value;
            if (value is IPlatformValue p) return ConvertValue(p.Resolve(), target, member);
            if (value is string s) return ConvertString(s, target, member);
            var op = Implicit(value.GetType(), target);
            if (op != null) return op.Invoke(null, new[] { value });
            if (target == typeof(string)) return Convert.ToString(value, CultureInfo.InvariantCulture);
            var under = Nullable.GetUnderlyingType(target) ?? target;
            if (under.IsEnum) return Enum.ToObject(under, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(under))
                return Convert.ChangeType(value, under, CultureInfo.InvariantCulture);
            throw new InvalidCastException($"Cannot convert {value.GetType()} into {target}");
        }

        static MethodInfo Implicit(Type from, Type to) =>
            to.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(from.GetMethods(BindingFlags.Public | BindingFlags.Static))
              .FirstOrDefault(m => m.Name == "op_Implicit" && to.IsAssignableFrom(m.ReturnType)
                                   && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
    }
}

namespace Xamarin.Forms.Xaml
{
    // {OnPlatform Android='#009688', UWP='#0078D7', Default='#1C73F2'}: the Android value, else Default
    // (a string here; the loader converts it to the property's type).
    public sealed class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object UWP { get; set; }

        /// <summary>
        /// Xamarin.Forms chooses the value for the platform the app is actually running on. This
        /// stub ignores the running platform and the service provider, so UWP is never returned.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => Android ?? Default;
    }

    // {OnIdiom Phone=13, Tablet=15}: the Phone value, else Default.
    public sealed class OnIdiomExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Phone { get; set; }
        public object Tablet { get; set; }

        /// <summary>
        /// Xamarin.Forms picks the value by the running device's idiom. This stub never checks the
        /// device, so Tablet is never returned, even on a tablet.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => Phone ?? Default;
    }
}
