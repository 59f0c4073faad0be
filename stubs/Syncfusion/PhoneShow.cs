// Helpers shared by the Syncfusion stand-ins (parenting, reading mapping/binding paths, showing values).
// Not a Syncfusion type; internal to this assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Xamarin.Forms;

namespace Syncfusion
{
    internal static class PhoneShow
    {
        public static string Text(object value) =>
            value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);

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
