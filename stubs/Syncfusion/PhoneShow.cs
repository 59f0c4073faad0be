// Helpers shared by the Syncfusion stand-ins (parenting, reading mapping/binding paths, showing values).
// Not a Syncfusion type; internal to this assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion
{
    internal static class PhoneShow
    {
        public static string Text(object value) =>
            value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);

        // "#RRGGBB" ("#AARRGGBB" when not opaque); "default" for an unset colour.
        public static string Hex(Color c)
        {
            if (c.IsDefault) return "default";
            int Byte(double v) => (int)Math.Round(v * 255);
            return "#" + (c.A < 1 ? Byte(c.A).ToString("X2") : "") + Byte(c.R).ToString("X2") + Byte(c.G).ToString("X2") + Byte(c.B).ToString("X2");
        }

        // ---- item lists of pickers (SfAutoComplete, SfComboBox) ----

        // The text an item shows: its DisplayMemberPath value, or the item itself.
        public static string ItemText(object item, string displayPath) =>
            Text(string.IsNullOrEmpty(displayPath) ? item : Read(item, displayPath));

        public static int IndexOf(IEnumerable items, object item)
        {
            if (items == null || item == null) return -1;
            int i = 0;
            foreach (var x in items)
            {
                if (ReferenceEquals(x, item) || Equals(x, item)) return i;
                i++;
            }
            return -1;
        }

        // The item whose text is wanted (exact match first, then ignoring case); null when none.
        public static object FindItem(IEnumerable items, string displayPath, string wanted)
        {
            if (items == null) return null;
            var all = items.Cast<object>().ToList();
            return all.FirstOrDefault(x => ItemText(x, displayPath) == wanted)
                ?? all.FirstOrDefault(x => string.Equals(ItemText(x, displayPath), wanted, StringComparison.OrdinalIgnoreCase));
        }

        // "a | b | c" (the first few, then how many more).
        public static string Options(IEnumerable items, string displayPath)
        {
            if (items == null) return "";
            var texts = items.Cast<object>().Select(x => ItemText(x, displayPath)).ToList();
            const int shown = 12;
            return string.Join(" | ", texts.Take(shown)) + (texts.Count > shown ? " | … +" + (texts.Count - shown) + " more" : "");
        }

        // A control takes input only when it and every element around it are enabled and visible.
        public static bool Usable(VisualElement view)
        {
            for (Element e = view; e != null; e = e.Parent)
                if (e is VisualElement v && (!v.IsEnabled || !v.IsVisible)) return false;
            return true;
        }

        // Makes newChild a child of parent (Parent link, which also hands down the BindingContext); releases oldChild.
        public static void Adopt(Element parent, Element oldChild, Element newChild)
        {
            if (oldChild != null && oldChild != newChild && oldChild.Parent == parent)
                oldChild.Parent = null;
            if (newChild != null)
                newChild.Parent = parent;
        }

        // Reads a mapping/binding path from a row object: "Name", "A.B", "Values[key]" (dictionary or indexer).
        public static object Read(object obj, string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            foreach (var part in path.Split('.'))
            {
                if (obj == null) return null;
                string name = part, key = null;
                int open = part.IndexOf('[');
                if (open >= 0 && part.EndsWith("]"))
                {
                    name = part.Substring(0, open);
                    key = part.Substring(open + 1, part.Length - open - 2);
                }
                if (name.Length > 0) obj = Member(obj, name);
                if (key != null && obj != null) obj = Index(obj, key);
            }
            return obj;
        }

        static object Member(object obj, string name)
        {
            var type = obj.GetType();
            var prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (prop != null && prop.GetIndexParameters().Length == 0) return prop.GetValue(obj);
            var field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null) return field.GetValue(obj);
            return Index(obj, name);
        }

        static object Index(object obj, string key)
        {
            if (obj is IDictionary<string, object> named)
                return named.TryGetValue(key, out var v) ? v : null;
            if (obj is IDictionary dict)
                return dict.Contains(key) ? dict[key] : null;
            foreach (var prop in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var args = prop.GetIndexParameters();
                if (args.Length != 1) continue;
                if (args[0].ParameterType == typeof(string)) return prop.GetValue(obj, new object[] { key });
                if (args[0].ParameterType == typeof(int) && int.TryParse(key, out int i)) return prop.GetValue(obj, new object[] { i });
            }
            return null;
        }
    }
}
