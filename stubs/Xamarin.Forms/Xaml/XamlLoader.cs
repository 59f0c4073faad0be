// Stand-in for Xamarin.Forms (Xaml): the runtime XAML loader, Extensions.LoadFromXaml.
// Builds the element tree of an embedded .xaml onto its x:Class object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public static class Extensions
    {
        // The .xaml embedded in callingType's assembly whose x:Class is callingType.
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            XamlBuilder.LoadRoot(view, XamlResources.Find(callingType), callingType.Assembly);
            return view;
        }

    }

    static class XamlResources
    {
        static readonly Dictionary<Assembly, List<(string resource, string xClass, XElement root)>> cache =
            new Dictionary<Assembly, List<(string, string, XElement)>>();

        public static XElement Find(Type type)
        {
            List<(string resource, string xClass, XElement root)> list;
            lock (cache)
            {
                if (!cache.TryGetValue(type.Assembly, out list))
                {
                    list = new List<(string, string, XElement)>();
                    foreach (var name in type.Assembly.GetManifestResourceNames())
                    {
                        if (!name.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)) continue;
                        using (var stream = type.Assembly.GetManifestResourceStream(name))
                        {
                            var root = XDocument.Load(stream, LoadOptions.SetLineInfo).Root;
                            list.Add((name, root.Attribute(XamlBuilder.X + "Class")?.Value, root));
                        }
                    }
                    cache[type.Assembly] = list;
                }
            }
            var found = list.FirstOrDefault(r => r.xClass == type.FullName).root
                ?? list.FirstOrDefault(r => r.xClass == null && r.resource.EndsWith("." + type.Name + ".xaml", StringComparison.OrdinalIgnoreCase)).root;
            return found ?? throw new XamlParseException($"No embedded XAML resource with x:Class=\"{type.FullName}\" in {type.Assembly.GetName().Name}", null);
        }
    }

    sealed class XamlBuilder
    {
        public static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly XNamespace Forms = "http://xamarin.com/schemas/2014/forms";
        static readonly XNamespace Mc = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        static readonly XNamespace Design = "http://xamarin.com/schemas/2014/forms/design";

        static readonly Dictionary<string, Type> xTypes = new Dictionary<string, Type>
        {
            ["Object"] = typeof(object), ["String"] = typeof(string), ["Boolean"] = typeof(bool), ["Char"] = typeof(char),
            ["Byte"] = typeof(byte), ["Int16"] = typeof(short), ["Int32"] = typeof(int), ["Int64"] = typeof(long),
            ["Single"] = typeof(float), ["Double"] = typeof(double), ["Decimal"] = typeof(decimal),
            ["TimeSpan"] = typeof(TimeSpan), ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri),
        };

        readonly object handlerTarget;          // the x:Class object: XAML event handlers are its methods
        readonly NameScope scope;               // where x:Name goes
        readonly List<object> ancestors;        // enclosing objects, outermost first (StaticResource lookup)
        readonly HashSet<XNamespace> ignorable;
        readonly Assembly local;

        XamlBuilder(object handlerTarget, NameScope scope, List<object> ancestors, HashSet<XNamespace> ignorable, Assembly local)
        {
            this.handlerTarget = handlerTarget;
            this.scope = scope;
            this.ancestors = ancestors;
            this.ignorable = ignorable;
            this.local = local;
        }

        public static void LoadRoot(object root, XElement xml, Assembly local)
        {
            var ignorable = new HashSet<XNamespace> { Mc, Design };
            foreach (var prefix in (xml.Attribute(Mc + "Ignorable")?.Value ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var ns = xml.GetNamespaceOfPrefix(prefix);
                if (ns != null) ignorable.Add(ns);
            }
            var b = new XamlBuilder(root, new NameScope(), new List<object>(), ignorable, local);
            if (root is Element e) e.NameScope = b.scope;
            b.Fill(root, xml);
        }

        static XamlParseException Error(XObject at, string message, Exception inner = null) =>
            inner is XamlParseException x ? x : new XamlParseException(message, at, inner);

        // ---------- objects ----------

        object Create(XElement el)
        {
            var type = ResolveType(el.Name, el, TypeArguments(el));
            if (typeof(ElementTemplate).IsAssignableFrom(type)) return CreateTemplate(type, el);

            var children = el.Elements().Where(c => !ignorable.Contains(c.Name.Namespace)).ToList();
            var text = string.Concat(el.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
            if (children.Count == 0 && text != "" && ContentPropertyName(type) == null)
                return Conversion.ConvertString(text, type);

            object obj;
            // Only a parameterless constructor is used here, and x:Arguments and x:FactoryMethod
            // are dropped with the other x: attributes in Fill; Xamarin.Forms honors both when it
            // creates the object.
            try { obj = type == typeof(string) ? "" : Activator.CreateInstance(type); }
            catch (Exception ex) { throw Error(el, $"Cannot create {type}: {ex.InnerException?.Message ?? ex.Message}", ex); }
            Fill(obj, el);
            return obj is IPlatformValue p ? p.Resolve() : obj;
        }

        // A DataTemplate keeps its XML and builds a fresh copy (own name scope) per CreateContent.
        object CreateTemplate(Type type, XElement el)
        {
            var template = (ElementTemplate)Activator.CreateInstance(type);
            var content = el.Elements().Where(c => !ignorable.Contains(c.Name.Namespace)).ToList();
            if (content.Count > 1) throw Error(el, "A DataTemplate has one root element.");
            if (content.Count == 1)
            {
                var snapshot = ancestors.ToList();
                ((Internals.IDataTemplate)template).LoadTemplate = () =>
                {
                    var b = new XamlBuilder(handlerTarget, new NameScope { Outer = scope }, snapshot.ToList(), ignorable, local);
                    var obj = b.Create(content[0]);
                    if (obj is Element e && e.NameScope == null) e.NameScope = b.scope;
                    return obj;
                };
            }
            return template;
        }

        // Attributes, then child elements in document order.
        void Fill(object obj, XElement el)
        {
            ancestors.Add(obj);
            try
            {
                var name = el.Attribute(X + "Name")?.Value;
                if (name != null)
                {
                    scope.Register(name, obj);
                    if (obj is Element e) e.StyleId = name;
                }
                foreach (var attr in el.Attributes())
                {
                    if (attr.IsNamespaceDeclaration || attr.Name.Namespace == X || ignorable.Contains(attr.Name.Namespace)) continue;
                    try { SetAttribute(obj, el, attr); }
                    catch (Exception ex) { throw Error(attr, $"{attr.Name.LocalName}=\"{attr.Value}\": {ex.Message}", ex); }
                }
                bool hasElements = false;
                foreach (var child in el.Elements())
                {
                    if (ignorable.Contains(child.Name.Namespace)) continue;
                    hasElements = true;
                    if (child.Name.LocalName.Contains('.')) SetPropertyElement(obj, child);
                    else AddContent(obj, el, child, Create(child));
                }
                var text = string.Concat(el.Nodes().OfType<XText>().Select(t => t.Value)).Trim();
                if (!hasElements && text != "")
                {
                    var cp = ContentPropertyName(obj.GetType()) ?? throw Error(el, $"{obj.GetType().Name} takes no text content.");
                    SetMember(obj, cp, text, el);
                }
            }
            finally { ancestors.RemoveAt(ancestors.Count - 1); }
        }

        void SetAttribute(object obj, XElement el, XAttribute attr)
        {
            var name = attr.Name.LocalName;
            if (name.Contains('.'))
            {
                int dot = name.LastIndexOf('.');
                var ns = attr.Name.Namespace == XNamespace.None ? el.GetDefaultNamespace() : attr.Name.Namespace;
                var owner = ResolveType(ns + name.Substring(0, dot), el, null);
                var prop = name.Substring(dot + 1);
                var value = Value(attr.Value, el);
                if (!HasAttached(owner, prop) && owner.IsInstanceOfType(obj)) SetMember(obj, prop, value, el);
                else SetAttached(obj, owner, prop, value, el);
                return;
            }
            var ev = obj.GetType().GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (ev != null && !attr.Value.TrimStart().StartsWith("{"))
            {
                WireEvent(obj, ev, attr.Value.Trim(), el);
                return;
            }
            SetMember(obj, name, Value(attr.Value, el), el);
        }

        // An attribute's value: a markup extension result, or the string ("{}" escapes a leading brace).
        object Value(string raw, XElement el)
        {
            if (raw.StartsWith("{}")) return raw.Substring(2);
            if (raw.TrimStart().StartsWith("{")) return Markup(raw.Trim(), el);
            return raw;
        }

        void WireEvent(object obj, EventInfo ev, string handler, XElement el)
        {
            var candidates = new List<MethodInfo>();
            for (var t = handlerTarget.GetType(); t != null; t = t.BaseType)
                candidates.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                     .Where(m => m.Name == handler));
            if (candidates.Count == 0) throw Error(el, $"No method {handler} on {handlerTarget.GetType().Name} for event {ev.Name}.");
            foreach (var m in candidates)
            {
                var d = Delegate.CreateDelegate(ev.EventHandlerType, handlerTarget, m, false);
                if (d != null) { ev.AddEventHandler(obj, d); return; }
            }
            throw Error(el, $"Method {handler} on {handlerTarget.GetType().Name} does not fit event {ev.Name}.");
        }

        // ---------- properties ----------

        static BindableProperty FindBindable(Type type, string name, out int level)
        {
            level = 0;
            for (var t = type; t != null; t = t.BaseType, level++)
            {
                var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && f.FieldType == typeof(BindableProperty)) return (BindableProperty)f.GetValue(null);
            }
            return null;
        }

        static PropertyInfo FindProperty(Type type, string name, out int level)
        {
            level = 0;
            for (var t = type; t != null; t = t.BaseType, level++)
            {
                var p = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return null;
        }

        // Through the BindableProperty when there is one (bindings need it), else the CLR property.
        void SetMember(object obj, string name, object value, XObject at)
        {
            var type = obj.GetType();
            var bp = FindBindable(type, name, out int bpLevel);
            var pi = FindProperty(type, name, out int piLevel);
            if (value is BindingBase binding && !(pi != null && typeof(BindingBase).IsAssignableFrom(pi.PropertyType)))
            {
                if (bp == null || !(obj is BindableObject target))
                    throw Error(at, $"Cannot bind {type.Name}.{name}: it has no BindableProperty {name}Property.");
                target.SetBinding(bp, binding);
                return;
            }
            if (bp != null && obj is BindableObject bo && (pi == null || bpLevel <= piLevel))
            {
                bo.SetValue(bp, Conversion.ConvertValue(value, bp.ReturnType, pi));
                return;
            }
            if (pi != null && pi.GetSetMethod() != null)
            {
                pi.SetValue(obj, Conversion.ConvertValue(value, pi.PropertyType, pi));
                return;
            }
            throw Error(at, $"No property, bindable property, or event found for '{name}' on {type.Name}.");
        }

        static bool HasAttached(Type owner, string prop) =>
            owner.GetMethods(BindingFlags.Public | BindingFlags.Static).Any(m => m.Name == "Set" + prop && m.GetParameters().Length == 2)
            || (FindBindable(owner, prop, out _)?.IsAttached ?? false);

        // Grid.Row, RelativeLayout.WidthConstraint, ios:Page.UseSafeArea: static Set<Name>, else <Name>Property.
        void SetAttached(object obj, Type owner, string prop, object value, XObject at)
        {
            var bp = FindBindable(owner, prop, out _);
            if (value is BindingBase binding)
            {
                if (bp == null || !(obj is BindableObject target)) throw Error(at, $"Cannot bind {owner.Name}.{prop}.");
                target.SetBinding(bp, binding);
                return;
            }
            var setter = owner.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.Name == "Set" + prop && m.GetParameters().Length == 2 && m.GetParameters()[0].ParameterType.IsInstanceOfType(obj));
            if (setter != null)
            {
                var getter = owner.GetMethod("Get" + prop, BindingFlags.Public | BindingFlags.Static);
                setter.Invoke(null, new[] { obj, Conversion.ConvertValue(value, setter.GetParameters()[1].ParameterType, getter) });
                return;
            }
            if (bp != null && obj is BindableObject bo)
            {
                bo.SetValue(bp, Conversion.ConvertValue(value, bp.ReturnType));
                return;
            }
            throw Error(at, $"No attached property {owner.Name}.{prop} for {obj.GetType().Name}.");
        }

        // <Grid.RowDefinitions>, <ContentPage.Resources>, <drawer:SfNavigationDrawer.ContentView> ...
        void SetPropertyElement(object obj, XElement pe)
        {
            var name = pe.Name.LocalName;
            int dot = name.LastIndexOf('.');
            var owner = ResolveType(pe.Name.Namespace + name.Substring(0, dot), pe, null);
            var prop = name.Substring(dot + 1);
            var children = pe.Elements().Where(c => !ignorable.Contains(c.Name.Namespace)).ToList();
            if (children.Count == 0)
            {
                var text = pe.Value.Trim();
                if (owner.IsInstanceOfType(obj) && !HasAttached(owner, prop)) SetMember(obj, prop, text, pe);
                else SetAttached(obj, owner, prop, text, pe);
                return;
            }
            var items = children.Select(c => (c, Create(c))).ToList();
            if (!owner.IsInstanceOfType(obj) || HasAttached(owner, prop))
            {
                if (items.Count != 1) throw Error(pe, $"{name} takes one value.");
                SetAttached(obj, owner, prop, items[0].Item2, pe);
                return;
            }
            AssignOrAdd(obj, prop, items, pe);
        }

        void AddContent(object obj, XElement parent, XElement child, object value)
        {
            var cp = ContentPropertyName(obj.GetType());
            if (cp == null && (obj is IDictionary || obj is IList || AddMethod(obj) != null))
            {
                AddTo(obj, child, value);
                return;
            }
            if (cp == null) throw Error(child, $"{obj.GetType().Name} has no content property for <{child.Name.LocalName}>.");
            AssignOrAdd(obj, cp, new List<(XElement, object)> { (child, value) }, parent);
        }

        // One value that fits: set it. Otherwise the property is a collection: add each value to it.
        void AssignOrAdd(object obj, string prop, List<(XElement el, object value)> items, XElement at)
        {
            var type = obj.GetType();
            var pi = FindProperty(type, prop, out _);
            var bp = FindBindable(type, prop, out _);
            var ptype = pi?.PropertyType ?? bp?.ReturnType ?? throw Error(at, $"No property {prop} on {type.Name}.");
            if (items.Count == 1 && (items[0].value == null || items[0].value is BindingBase || ptype.IsInstanceOfType(items[0].value)))
            {
                SetMember(obj, prop, items[0].value, items[0].el);
                return;
            }
            object coll = pi != null && pi.GetGetMethod() != null ? pi.GetValue(obj) : (obj as BindableObject)?.GetValue(bp);
            if (coll == null && !ptype.IsAbstract && !ptype.IsInterface && ptype.GetConstructor(Type.EmptyTypes) != null
                && (typeof(IEnumerable).IsAssignableFrom(ptype)))
            {
                coll = Activator.CreateInstance(ptype);
                SetMember(obj, prop, coll, at);
            }
            if (coll != null && (coll is IDictionary || coll is IList || AddMethod(coll) != null))
            {
                foreach (var (el, value) in items) AddTo(coll, el, value);
                return;
            }
            if (items.Count == 1) { SetMember(obj, prop, items[0].value, items[0].el); return; }
            throw Error(at, $"{type.Name}.{prop} takes one value.");
        }

        static MethodInfo AddMethod(object coll) =>
            coll.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1);

        static void AddTo(object coll, XElement el, object value)
        {
            if (coll is IDictionary dict)
            {
                var key = el.Attribute(X + "Key")?.Value ?? value?.GetType().FullName;
                dict[key] = value;
            }
            else if (coll is IList list && !list.IsFixedSize) list.Add(value);
            else
            {
                var add = AddMethod(coll);
                add.Invoke(coll, new[] { Conversion.ConvertValue(value, add.GetParameters()[0].ParameterType) });
            }
        }

        static string ContentPropertyName(Type type) => type.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

        // ---------- markup extensions ----------

        // {Binding Path, Mode=TwoWay}, {StaticResource key}, and any IMarkupExtension type (Name or NameExtension,
        // e.g. ConstraintExpression, OnPlatform, OnIdiom).
        object Markup(string s, XElement el)
        {
            if (!s.StartsWith("{") || !s.EndsWith("}")) throw Error(el, $"Bad markup extension: {s}");
            var inner = s.Substring(1, s.Length - 2).Trim();
            int i = 0;
            while (i < inner.Length && !char.IsWhiteSpace(inner[i]) && inner[i] != ',') i++;
            var extName = inner.Substring(0, i);
            var args = SplitArgs(inner.Substring(i).Trim(), el);
            object Positional() => args.FirstOrDefault(a => a.key == null).value;

            int colon = extName.IndexOf(':');
            var ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(extName.Substring(0, colon));
            var localName = colon < 0 ? extName : extName.Substring(colon + 1);
            if (ns == null) throw Error(el, $"Unknown prefix in {{{extName}}}");

            if (ns == Forms && localName == "StaticResource")
                return FindResource((string)(Positional() ?? Named(args, "Key")), el);
            if (ns == Forms && localName == "Binding")
            {
                var b = new Binding();
                if (Positional() != null) b.Path = (string)Positional();
                foreach (var (key, value) in args.Where(a => a.key != null)) SetMember(b, key, value, el);
                return b;
            }

            // Markup extensions in the x: namespace, such as x:Static, x:Reference, x:Type or
            // x:Null, are looked up only in xTypes here, so they fail with a type-not-found error;
            // Xamarin.Forms provides all of them.
            var type = TryResolveType(ns + (localName + "Extension"), el, null) ?? ResolveType(ns + localName, el, null);
            var ext = Activator.CreateInstance(type);
            if (Positional() != null)
                SetMember(ext, ContentPropertyName(type) ?? throw Error(el, $"{type.Name} takes no positional argument"), Positional(), el);
            foreach (var (key, value) in args.Where(a => a.key != null)) SetMember(ext, key, value, el);
            // ProvideValue receives a null service provider in this stub, unlike Xamarin.Forms,
            // which passes one that carries the target object, the target property and the XAML
            // context.
            return ext is IMarkupExtension me ? me.ProvideValue(null) : ext;
        }

        static object Named(List<(string key, object value)> args, string key) =>
            args.FirstOrDefault(a => a.key == key).value;

        // "Path, Mode=TwoWay, Converter={StaticResource c}, StringFormat='{0:N2}'" -> (key or null, value).
        List<(string key, object value)> SplitArgs(string s, XElement el)
        {
            var parts = new List<string>();
            int depth = 0; char quote = '\0';
            var cur = new StringBuilder();
            foreach (var c in s)
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; cur.Append(c); continue; }
                if (c == '\'' || c == '"') quote = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == ',' && depth == 0) { parts.Add(cur.ToString()); cur.Clear(); continue; }
                cur.Append(c);
            }
            if (cur.ToString().Trim() != "") parts.Add(cur.ToString());

            var args = new List<(string, object)>();
            foreach (var part in parts)
            {
                string key = null, raw = part.Trim();
                int eq = TopLevelEquals(raw);
                if (eq > 0) { key = raw.Substring(0, eq).Trim(); raw = raw.Substring(eq + 1).Trim(); }
                object value;
                if (raw.Length >= 2 && (raw[0] == '\'' || raw[0] == '"') && raw[raw.Length - 1] == raw[0])
                    value = raw.Substring(1, raw.Length - 2);
                else if (raw.StartsWith("{}")) value = raw.Substring(2);
                else if (raw.StartsWith("{") && raw.Length > 1 && !char.IsDigit(raw[1])) value = Markup(raw, el);
                else value = raw;
                args.Add((key, value));
            }
            return args;
        }

        static int TopLevelEquals(string s)
        {
            int depth = 0; char quote = '\0';
            for (int i = 0; i < s.Length; i++)
            {
                var c = s[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; continue; }
                if (c == '\'' || c == '"') quote = c;
                else if (c == '{') depth++;
                else if (c == '}') depth--;
                else if (c == '=' && depth == 0) return i;
            }
            return -1;
        }


        object FindResource(string key, XElement el) =>
            TryFindResource(key, out var value) ? value : throw Error(el, $"StaticResource not found for key {key}");

        // Up the enclosing objects (page and element Resources).
        bool TryFindResource(string key, out object value)
        {
            // Only the enclosing objects are searched; Xamarin.Forms also falls back to
            // Application.Current's resources when no ancestor holds the key, and this stub does
            // not.
            for (int i = ancestors.Count - 1; i >= 0; i--)
            {
                var a = ancestors[i];
                if (a is VisualElement ve && ve.TryGetResource(key, out value)) return true;
                if (a is ResourceDictionary rd && rd.TryGetValue(key, out value)) return true;
            }
            value = null;
            return false;
        }

        // ---------- types ----------

        Type[] TypeArguments(XElement el)
        {
            var args = el.Attribute(X + "TypeArguments")?.Value;
            return args?.Split(',').Select(a => ResolveQualified(a.Trim(), el)).ToArray();
        }

        // "x:Double", "local:DefaultStyle", "Label"
        Type ResolveQualified(string name, XElement el)
        {
            int colon = name.IndexOf(':');
            var ns = colon < 0 ? el.GetDefaultNamespace() : el.GetNamespaceOfPrefix(name.Substring(0, colon));
            if (ns == null) throw Error(el, $"Unknown prefix in {name}");
            return ResolveType(ns + name.Substring(colon + 1), el, null);
        }

        Type ResolveType(XName name, XObject at, Type[] typeArgs) =>
            TryResolveType(name, at, typeArgs) ?? throw Error(at, $"Type {name.LocalName} not found in xmlns {name.NamespaceName}");

        Type TryResolveType(XName name, XObject at, Type[] typeArgs)
        {
            if (name.Namespace == X) return xTypes.TryGetValue(name.LocalName, out var xt) ? xt : null;
            var ns = name.NamespaceName;
            string[] clr;
            if (name.Namespace == Forms) clr = new[] { "Xamarin.Forms", "Xamarin.Forms.Xaml" };
            else if (ns.StartsWith("clr-namespace:")) clr = new[] { ns.Substring("clr-namespace:".Length).Split(';')[0].Trim() };
            else if (ns.StartsWith("using:")) clr = new[] { ns.Substring("using:".Length).Trim() };
            else throw Error(at, $"Unknown xmlns {ns}");
            var typeName = name.LocalName + (typeArgs != null && typeArgs.Length > 0 ? "`" + typeArgs.Length : "");
            foreach (var n in clr)
            {
                var t = TypeFinder.Find(n + "." + typeName, local);
                if (t != null) return typeArgs != null && typeArgs.Length > 0 ? t.MakeGenericType(typeArgs) : t;
            }
            return null;
        }
    }

    // Finds a type by full name in any assembly, ignoring the assembly named in the XAML
    // (the stand-ins live in other assemblies than the real libraries).
    static class TypeFinder
    {
        static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();
        static bool baseDirLoaded;

        public static Type Find(string fullName, Assembly local)
        {
            lock (cache)
            {
                if (cache.TryGetValue(fullName, out var t)) return t;
                t = Search(fullName, AppDomain.CurrentDomain.GetAssemblies());
                if (t == null && local != null)
                    t = Search(fullName, local.GetReferencedAssemblies().Select(Load).Where(a => a != null));
                if (t == null && !baseDirLoaded)
                {
                    baseDirLoaded = true;
                    foreach (var dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                        Load(AssemblyNameFor(dll));
                    t = Search(fullName, AppDomain.CurrentDomain.GetAssemblies());
                }
                if (t != null) cache[fullName] = t;
                return t;
            }
        }

        static Type Search(string fullName, IEnumerable<Assembly> assemblies)
        {
            foreach (var a in assemblies)
            {
                if (a.IsDynamic) continue;
                var t = a.GetType(fullName, false);
                if (t != null) return t;
            }
            return null;
        }

        static AssemblyName AssemblyNameFor(string path)
        {
            try { return AssemblyName.GetAssemblyName(path); } catch (Exception) { return null; }
        }

        static Assembly Load(AssemblyName name)
        {
            if (name == null) return null;
            try { return Assembly.Load(name); } catch (Exception) { return null; }
        }
    }
}
