// The phone that plays Android's part for the app: it starts MainActivity on its own main thread, shows the
// screen as text and carries out the user's commands (type, tap, pick, date, row, back, answer).
// Program.cs drives it from standard input; the tests drive it directly.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ralveTro.Device
{
    public sealed class Handset : IDisposable
    {
        readonly MainLoop loop = new MainLoop();
        readonly Android.App.Instrumentation system = new Android.App.Instrumentation();   // runs the activity's life cycle
        readonly List<string> notes = new List<string>();   // error lines for the next screen
        int openedShown, errorsShown;
        bool off;

        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30), Settle = TimeSpan.FromMilliseconds(30);
        ralveTro.Droid.MainActivity Activity;

        public Handset()
        {
            Phone.Reset();
            Plugin.Media.Abstractions.PhoneCamera.File = null;
            Plugin.Geolocator.Abstractions.PhoneGps.Reset();
            Phone.MainContext = loop;
        }

        // Launches the app as Android does: MainActivity.OnCreate(null) on the main thread; returns the first screen.
        public string Start()
        {
            Act(() =>
            {
                Activity = new ralveTro.Droid.MainActivity();
                system.CallActivityOnCreate(Activity, null);
                return null;
            });
            return Screen();
        }

        // One command line (see Program.cs / DESIGN.md); returns the screen after the app has gone idle.
        public string Run(string commandLine)
        {
            if (off) return "(phone switched off)";
            var line = (commandLine ?? "").Trim();
            var (command, rest) = Split(line);
            if (Phone.Dialogs.Count > 0 && "type pick date row tap".Split(' ').Contains(command.ToLowerInvariant()))
                command = "dialog";   // a dialog is modal: the page under it takes no input
            switch (command.ToLowerInvariant())
            {
                case "dialog": notes.Add("error: a dialog is open: answer it, or go back"); break;
                case "": case "screen": break;
                case "type": Act(() => OnElement(rest, (v, text) => v.PhoneType(text) ? null : "does not take text")); break;
                case "pick": Act(() => OnElement(rest, (v, item) => v.PhonePick(item) ? null : $"has no item '{item}'")); break;
                case "date":
                    Act(() => OnElement(rest, (v, text) =>
                        !DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? $"'{text}' is not a yyyy-MM-dd date"
                        : v.PhoneDate(date) ? null : "takes no date"));
                    break;
                case "row":
                    Act(() => OnElement(rest, (v, text) =>
                        !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? $"'{text}' is not a row number"
                        : v.PhoneRow(n) ? null : $"has no row {n}"));
                    break;
                case "tap": Act(() => Tap(rest)); break;
                case "back": Act(() => Phone.Back() ? null : "nothing to go back to"); break;
                case "answer": Act(() => { if (Phone.Dialogs.Count == 0) return "no dialog is open"; Phone.Answer(rest); return null; }); break;
                case "camera": Act(() => Camera(rest)); break;
                case "gps": Act(() => Gps(rest)); break;
                case "quit": Dispose(); return "(phone switched off)";
                default: notes.Add($"error: unknown command '{command}' (type, tap, pick, date, row, back, answer, camera, gps, screen, quit)"); break;
            }
            return Screen();
        }

        // `camera <file>`: the picture the camera takes next (Plugin.Media stand-in); without one the camera is backed out of.
        static string Camera(string file)
        {
            if (file.Length == 0) return "camera needs a picture file";
            if (!System.IO.File.Exists(file)) return $"no picture file '{file}'";
            Plugin.Media.Abstractions.PhoneCamera.File = System.IO.Path.GetFullPath(file);
            return null;
        }

        // `gps <lat> <lon>`: where the handset is (GPS on); `gps off`: GPS off (Plugin.Geolocator stand-in).
        static string Gps(string args)
        {
            var parts = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1 && parts[0].Equals("off", StringComparison.OrdinalIgnoreCase))
                Plugin.Geolocator.Abstractions.PhoneGps.Position = null;
            else if (parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) && lat >= -90 && lat <= 90
                     && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon) && lon >= -180 && lon <= 180)
                Plugin.Geolocator.Abstractions.PhoneGps.Position = new Plugin.Geolocator.Abstractions.Position { Latitude = lat, Longitude = lon };
            else return "gps needs <latitude> <longitude> (decimal degrees) or 'off'";
            return null;
        }

        // Waits until the app is idle and returns what the phone shows.
        public string Screen()
        {
            if (off) return "(phone switched off)";
            bool idle = loop.WaitIdle(() => Phone.Dialogs.Count > 0, Timeout, Settle);
            var text = new StringBuilder();
            foreach (var note in notes) text.AppendLine(note);
            notes.Clear();
            var errors = loop.Errors;
            for (; errorsShown < errors.Count; errorsShown++) text.AppendLine($"(crash: {errors[errorsShown].GetType().Name}: {errors[errorsShown].Message})");
            if (!idle) text.AppendLine($"(still busy after {Timeout.TotalSeconds:0} s)");
            try { text.Append(loop.Invoke(Render, Timeout)); }
            catch (TimeoutException) { text.AppendLine("(the main thread is busy: no screen)"); }
            return text.ToString().TrimEnd('\r', '\n');
        }


        public void Dispose()
        {
            if (off) return;
            if (Activity != null)
                try { loop.Invoke(() => { system.CallActivityOnDestroy(Activity); return 0; }, TimeSpan.FromSeconds(2)); }
                catch (Exception e) { Console.Error.WriteLine("[phone] OnDestroy: " + e.Message); }
            off = true;
            if (Phone.MainContext == loop) Phone.MainContext = null;
            loop.Dispose();
        }

        // Runs a command's action on the main thread; its message (or exception) becomes a line on the next screen.
        void Act(Func<string> action)
        {
            try
            {
                var message = loop.Invoke(action, Timeout);
                if (message != null) notes.Add("error: " + message);
            }
            catch (TimeoutException e) { notes.Add("error: " + e.Message); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                loop.Report(e);   // shown as a crash line on the next screen
            }
        }

        string Tap(string target)
        {
            var found = FindAll(target).ToList();   // the first that reacts: a group header "Home" passes to the item "Home"
            if (found.Count == 0) return $"nothing called '{target}' on the screen";
            LeaveFocus(found);
            foreach (var element in found)
                for (var e = element; e != null; e = e.Parent)
                    if (((IPhoneView)e).PhoneTap()) return null;
            return $"'{target}' does not react to a tap";
        }

        // "<name> <value>": the name is the first word; when that names nothing, longer runs of words are tried.
        string OnElement(string args, Func<IPhoneView, string, string> act)
        {
            var words = args.Split(' ');
            for (int n = 1; n <= words.Length; n++)
            {
                var name = string.Join(" ", words.Take(n));
                var element = Find(name);
                if (element == null) continue;
                LeaveFocus(new[] { element });
                var problem = act((IPhoneView)element, string.Join(" ", words.Skip(n)));
                return problem == null ? null : $"{Describe(element, name)} {problem}";
            }
            return $"nothing called '{Split(args).Head}' on the screen";
        }

        // As on Android, acting on another control first takes the focus from the one that has it: its Unfocused runs.
        static void LeaveFocus(ICollection<Element> targets)
        {
            foreach (var focused in Visible(Phone.TopPage).OfType<VisualElement>().Where(v => v.IsFocused && !targets.Contains(v)).ToList())
                focused.Unfocus();
        }

        static string Describe(Element e, string name) => $"{e.GetType().Name} '{name}'";

        // The top page's visible elements in screen order.
        static IEnumerable<Element> Visible(Element root)
        {
            yield return root;
            foreach (var child in ((IPhoneView)root).PhoneChildren() ?? Enumerable.Empty<Element>())
                if (child != null)
                    foreach (var e in Visible(child)) yield return e;
        }

        // By x:Name, else by shown text: exact, then ignoring case, then contained; a control with neither name nor
        // text by its kind ("Entry"). "<name>#<n>" is the n-th control that the first of these ways finds (the one
        // in the n-th row of a list).
        static Element Find(string name) => FindAll(name).FirstOrDefault();

        static IEnumerable<Element> FindAll(string name)
        {
            if (string.IsNullOrEmpty(name) || Phone.TopPage == null) return Enumerable.Empty<Element>();
            var all = Visible(Phone.TopPage).ToList();
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int n) && n > 0)
                return Ways(all, name.Substring(0, hash)).Select(w => w.ToList()).FirstOrDefault(w => w.Count > 0)?.Skip(n - 1).Take(1)
                    ?? Enumerable.Empty<Element>();
            return Ways(all, name).SelectMany(w => w).Distinct();
        }

        static IEnumerable<IEnumerable<Element>> Ways(List<Element> all, string name)
        {
            yield return all.Where(e => e.StyleId == name);
            yield return all.Where(e => ((IPhoneView)e).PhoneText == name);
            yield return all.Where(e => string.Equals(((IPhoneView)e).PhoneText, name, StringComparison.OrdinalIgnoreCase));
            yield return all.Where(e => ((IPhoneView)e).PhoneText?.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
            yield return all.Where(e => string.IsNullOrEmpty(e.StyleId) && string.IsNullOrEmpty(((IPhoneView)e).PhoneText) && e.GetType().Name == name);
        }

        // The screen as text (on the main thread): page, visible tree, loading, opened URIs, dialogs.
        string Render()
        {
            var text = new StringBuilder();
            var page = Phone.TopPage;
            if (page == null) text.AppendLine("== (no page) ==");
            else
            {
                text.AppendLine($"== {page.GetType().Name} \"{page.Title}\" ==");
                Write(text, page, 0, page.GetType().Name, page.GetType().Name + ": " + page.Title);   // the header already names the page
            }
            if (Phone.Loading != null) text.AppendLine($"(loading: {Phone.Loading})");
            for (; openedShown < Phone.Opened.Count; openedShown++) text.AppendLine($"(opened: {Phone.Opened[openedShown]})");
            List<PhoneDialog> dialogs;
            lock (Phone.Dialogs) dialogs = Phone.Dialogs.ToList();
            foreach (var d in dialogs)
            {
                var line = new StringBuilder($"[{d.Kind}]");
                var head = string.Join(": ", new[] { d.Title, d.Message }.Where(s => !string.IsNullOrEmpty(s)));
                if (head.Length > 0) line.Append(' ').Append(head);
                if (!string.IsNullOrEmpty(d.Text)) line.Append(" [").Append(d.Text).Append(']');
                foreach (var b in d.Buttons) line.Append(" <").Append(b).Append('>');
                text.AppendLine(line.ToString());
            }
            return text.ToString();
        }

        // Each element's own lines indented by depth; an element without lines adds no depth for its children.
        static void Write(StringBuilder text, Element element, int depth, params string[] skip)
        {
            var view = (IPhoneView)element;
            var lines = (view.PhoneLines() ?? Enumerable.Empty<string>()).Where(l => l != null && !skip.Contains(l))
                .SelectMany(l => l.Split('\n')).ToList();
            foreach (var l in lines) text.Append(' ', depth * 2).AppendLine(l.TrimEnd('\r'));
            var childDepth = lines.Count > 0 ? depth + 1 : depth;
            foreach (var child in view.PhoneChildren() ?? Enumerable.Empty<Element>())
                if (child != null) Write(text, child, childDepth);
        }

        static (string Head, string Tail) Split(string s)
        {
            s = s.Trim();
            int space = s.IndexOf(' ');
            return space < 0 ? (s, "") : (s.Substring(0, space), s.Substring(space + 1).TrimStart());
        }
    }
}
