// Stand-in for Xamarin.Forms (Core): Device, DependencyService, OnPlatform/OnIdiom. The platform is always an Android phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Xamarin.Forms
{
    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        public static string RuntimePlatform => Android;

        // Posted to the phone's main thread (run inline when there is none).
        public static void BeginInvokeOnMainThread(Action action)
        {
            var ctx = Phone.MainContext;
            if (ctx == null) action();
            else ctx.Post(_ => action(), null);
        }

        /// <summary>
        /// Only adds the URI text to Phone.Opened; Xamarin.Forms hands the URI to the platform to
        /// open it.
        /// </summary>
        public static void OpenUri(Uri uri)
        {
            lock (Phone.Opened) Phone.Opened.Add(uri.ToString());
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        internal Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly object gate = new object();
        static readonly List<Type> registered = new List<Type>();           // Register<T>() and [assembly: Dependency]
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static void Register<T>() where T : class
        {
            lock (gate) if (!registered.Contains(typeof(T))) registered.Add(typeof(T));
        }

        /// <summary>
        /// Takes no DependencyFetchTarget here and always returns the one cached instance;
        /// Xamarin.Forms has an optional fetch target that can ask for a new instance each time.
        /// </summary>
        public static T Get<T>() where T : class
        {
            lock (gate)
            {
                if (instances.TryGetValue(typeof(T), out var found))
                    return (T)found;
                var impl = Find(typeof(T));
                if (impl == null) { Scan(); impl = Find(typeof(T)); }
                if (impl == null) return null;
                var obj = (T)Activator.CreateInstance(impl, true);
                instances[typeof(T)] = obj;
                return obj;
            }
        }

        static Type Find(Type t) => registered.FirstOrDefault(t.IsAssignableFrom);

        // Reads [assembly: Dependency(typeof(X))] from the loaded assemblies and those the program references
        // (the Android project's assembly may not be loaded yet when the shared code asks).
        static void Scan()
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().ToList();
            var entry = Assembly.GetEntryAssembly();
            if (entry != null)
                foreach (var name in entry.GetReferencedAssemblies())
                    if (!all.Any(a => a.GetName().Name == name.Name))
                        try { all.Add(Assembly.Load(name)); } catch (Exception) { }
            foreach (var asm in all)
            {
                if (asm.IsDynamic || !scanned.Add(asm)) continue;
                foreach (var attr in asm.GetCustomAttributes<DependencyAttribute>())
                    if (attr.Implementor != null && !registered.Contains(attr.Implementor)) registered.Add(attr.Implementor);
            }
        }

        internal static void Reset()
        {
            lock (gate)
            {
                registered.Clear();
                instances.Clear();
                scanned.Clear();
            }
        }
    }

    // XAML values that depend on the platform or idiom; the loader resolves them when built.
    interface IPlatformValue
    {
        object Resolve();
    }

    [ContentProperty("Value")]
    public sealed class On
    {
        [TypeConverter(typeof(ListStringTypeConverter))]
        public IList<string> Platform { get; set; }
        public object Value { get; set; }
    }

    [ContentProperty("Platforms")]
    public class OnPlatform<T> : IPlatformValue
    {
        public IList<On> Platforms { get; } = new List<On>();
        public T Default { get; set; }

        object IPlatformValue.Resolve() => (T)this;

        public static implicit operator T(OnPlatform<T> onPlatform)
        {
            foreach (var on in onPlatform.Platforms)
                if (on.Platform != null && on.Platform.Contains(Device.RuntimePlatform))
                    return (T)Conversion.ConvertValue(on.Value, typeof(T));
            return onPlatform.Default;
        }
    }

    public class OnIdiom<T> : IPlatformValue
    {
        T phone;
        bool phoneSet;
        public T Phone { get => phone; set { phone = value; phoneSet = true; } }
        public T Tablet { get; set; }
        public T Default { get; set; }

        object IPlatformValue.Resolve() => (T)this;

        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.phoneSet ? onIdiom.Phone : onIdiom.Default;
    }
}
