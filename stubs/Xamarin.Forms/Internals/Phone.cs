// Stand-in for Xamarin.Forms: the plumbing between the stand-ins and the phone (stubs/Device).
// Not a Xamarin.Forms API; it plays the part of the Android platform renderer.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Forms.Internals
{
    // A dialog the app opened and the phone shows until it is answered.
    public class PhoneDialog
    {
        public string Kind;        // "alert", "actionsheet", "prompt", "date", "toast"
        public string Title, Message;
        public List<string> Buttons = new List<string>();   // display order (accept/ok first, cancel last)
        public string Text;        // prompt: placeholder / initial text; date: initial yyyy-MM-dd
        public TaskCompletionSource<string> Result = new TaskCompletionSource<string>();  // null = cancelled
    }

    public static class Phone
    {
        public static SynchronizationContext MainContext;
        public static Application App;
        public static readonly List<PhoneDialog> Dialogs = new List<PhoneDialog>();
        public static string Loading;
        public static readonly List<string> Opened = new List<string>();

        public static Task<string> Show(PhoneDialog d)
        {
            lock (Dialogs) Dialogs.Add(d);
            d.Result.Task.ContinueWith(_ => { lock (Dialogs) Dialogs.Remove(d); },
                TaskContinuationOptions.ExecuteSynchronously);
            return d.Result.Task;
        }

        public static void Answer(string answer)
        {
            PhoneDialog d;
            lock (Dialogs)
            {
                if (Dialogs.Count == 0) throw new InvalidOperationException("No dialog is open.");
                d = Dialogs[Dialogs.Count - 1];
                Dialogs.Remove(d);
            }
            d.Result.TrySetResult(answer);
        }

        // FormsAppCompatActivity.LoadApplication: the app starts and its MainPage appears.
        public static void Load(Application app)
        {
            App = app;
            Application.Current = app;
            Device.BeginInvokeOnMainThread(app.SendStart);
            var page = app.MainPage;
            if (page != null) Device.BeginInvokeOnMainThread(page.SendAppearing);
        }

        // The page stack the user sees the top of: top modal page, else MainPage.
        internal static Page RootShown
        {
            get
            {
                var app = App ?? Application.Current;
                if (app == null) return null;
                return app.ModalStack.Count > 0 ? app.ModalStack[app.ModalStack.Count - 1] : app.MainPage;
            }
        }

        public static Page TopPage => RootShown?.VisiblePage;

        // True when page is on screen now (the shown root page, or a navigation page's current page in it).
        internal static bool IsShown(Page page)
        {
            if (App == null) return false;
            for (var p = RootShown; p != null; p = (p as NavigationPage)?.CurrentPage)
                if (p == page) return true;
            return false;
        }

        // Hardware back: dismiss an open dialog (as its cancel), else pop the shown navigation page, else a modal page.
        public static bool Back()
        {
            lock (Dialogs)
                if (Dialogs.Count > 0)
                {
                    Answer(null);
                    return true;
                }
            var app = App;
            var root = RootShown;
            if (app == null || root == null) return false;
            NavigationPage inner = null;
            for (var p = root; p is NavigationPage nav; p = nav.CurrentPage) inner = nav;
            if (inner != null && inner.Pages.Count > 1)
            {
                inner.PopPage();
                return true;
            }
            if (app.ModalStack.Count > 0)
            {
                app.PopModal();
                return true;
            }
            return false;
        }

        public static void Reset()
        {
            App = null;
            Application.Current = null;
            lock (Dialogs) Dialogs.Clear();
            Loading = null;
            Opened.Clear();
            MainContext = null;
            DependencyService.Reset();
        }
    }

    // Keeps members from the linker (which does not run here).
    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }

    // How the phone sees and drives an element. Element implements it with virtual defaults.
    public interface IPhoneView
    {
        IEnumerable<string> PhoneLines();
        IEnumerable<Element> PhoneChildren();
        string PhoneText { get; }
        bool PhoneTap();
        bool PhoneType(string text);
        bool PhonePick(string itemText);
        bool PhoneDate(DateTime date);
        bool PhoneRow(int index);
    }
}
