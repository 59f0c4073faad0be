// Stand-in for Xamarin.Forms (Core): Application, pages (ContentPage, NavigationPage, TabbedPage), navigation (stacks,
// modal pages, life cycle) and page dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Only four members here; the Xamarin.Forms interface also has NavigationStack, ModalStack,
    /// PopToRootAsync, InsertPageBefore, RemovePage and overloads that take an animated flag.
    /// </summary>
    public interface INavigation
    {
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    // Page.Navigation: pushes go to the page's NavigationPage, modal pages to the application.
    sealed class PageNavigation : INavigation
    {
        readonly Page page;
        public PageNavigation(Page page) { this.page = page; }

        NavigationPage Nav
        {
            get
            {
                for (Element e = page; e != null; e = e.Parent)
                    if (e is NavigationPage n) return n;
                return null;
            }
        }

        static Application App => Phone.App ?? Application.Current ?? throw new InvalidOperationException("No application.");

        public Task PushAsync(Page page)
        {
            var nav = Nav ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            nav.PushPage(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => Task.FromResult(Nav?.PopPage());

        public Task PushModalAsync(Page page)
        {
            App.PushModal(page);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => Task.FromResult(App.PopModal());
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page), null);

        PageNavigation navigation;
        bool appeared;

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        internal INavigation NavigationProxy => navigation ?? (navigation = new PageNavigation(this));

        public event EventHandler Appearing;
        public event EventHandler Disappearing;

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }

        internal virtual void SendAppearing()
        {
            if (appeared) return;
            appeared = true;
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void SendDisappearing()
        {
            if (!appeared) return;
            appeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        // The page the user sees when this one is shown.
        internal virtual Page VisiblePage => this;

        // Page changes reach the screen through the main thread, never inline.
        internal static void PostSwitch(Page from, Page to)
        {
            if (from != null) Device.BeginInvokeOnMainThread(from.SendDisappearing);
            if (to != null) Device.BeginInvokeOnMainThread(to.SendAppearing);
        }

        public Task DisplayAlert(string title, string message, string cancel) =>
            Phone.Show(new PhoneDialog { Kind = "alert", Title = title, Message = message, Buttons = { cancel } });

        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel) =>
            Phone.Show(new PhoneDialog { Kind = "alert", Title = title, Message = message, Buttons = { accept, cancel } })
                 .ContinueWith(t => t.Result != null && t.Result == accept, TaskContinuationOptions.ExecuteSynchronously);

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            var d = new PhoneDialog { Kind = "actionsheet", Title = title };
            d.Buttons.AddRange((buttons ?? new string[0]).Where(b => b != null));
            if (destruction != null) d.Buttons.Add(destruction);
            if (cancel != null) d.Buttons.Add(cancel);
            return Phone.Show(d).ContinueWith(t => t.Result ?? cancel, TaskContinuationOptions.ExecuteSynchronously);
        }

        // "MainPage" or "UpdateApp: Update Bot"
        public override IEnumerable<string> PhoneLines()
        {
            yield return GetType().Name + (string.IsNullOrEmpty(Title) ? "" : ": " + Title);
        }
    }

    public class TemplatedPage : Page
    {
    }

    [ContentProperty("Content")]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage), null, propertyChanged: Adopt.Child);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);

        public static bool GetHasNavigationBar(BindableObject page) => (bool)page.GetValue(HasNavigationBarProperty);
        public static void SetHasNavigationBar(BindableObject page, bool value) => page.SetValue(HasNavigationBarProperty, value);

        readonly List<Page> pages = new List<Page>();

        public NavigationPage(Page root) { PushPage(root); }

        internal List<Page> Pages => pages;
        public Page CurrentPage => pages.Count == 0 ? null : pages[pages.Count - 1];

        internal override Page VisiblePage => CurrentPage?.VisiblePage ?? this;

        internal void PushPage(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (pages.Contains(page)) throw new InvalidOperationException("Page must not already be on the navigation stack.");
            var old = CurrentPage;
            pages.Add(page);
            page.Parent = this;
            OnPropertyChanged(nameof(CurrentPage));
            if (Phone.IsShown(this)) PostSwitch(old?.VisiblePage, page);
        }

        internal Page PopPage()
        {
            if (pages.Count <= 1) return null;
            var page = CurrentPage;
            bool shown = Phone.IsShown(this);
            pages.RemoveAt(pages.Count - 1);
            OnPropertyChanged(nameof(CurrentPage));
            if (shown) PostSwitch(page.VisiblePage, CurrentPage);
            page.Parent = null;
            return page;
        }

        internal override void SendAppearing()
        {
            base.SendAppearing();
            CurrentPage?.SendAppearing();
        }

        internal override void SendDisappearing()
        {
            CurrentPage?.SendDisappearing();
            base.SendDisappearing();
        }

        public override IEnumerable<Element> PhoneChildren() =>
            CurrentPage == null ? Enumerable.Empty<Element>() : new Element[] { CurrentPage };
    }

    // Pages shown one at a time, chosen by CurrentPage (the first child until one is chosen).
    [ContentProperty("Children")]
    public abstract class MultiPage<T> : Page where T : Page
    {
        readonly ElementCollection<T> children;
        T current;

        protected MultiPage() { children = new ElementCollection<T>(this, OnChildrenChanged); }

        public IList<T> Children => children;

        public T CurrentPage
        {
            get => current;
            set
            {
                if (value == current) return;
                if (value != null && !children.Contains(value)) throw new ArgumentException("CurrentPage must be one of Children.");
                var old = current;
                current = value;
                OnPropertyChanged();
                if (Phone.IsShown(this)) PostSwitch(old, value);
            }
        }

        void OnChildrenChanged()
        {
            if (current == null || !children.Contains(current)) CurrentPage = children.FirstOrDefault();
        }

        internal override void SendAppearing()
        {
            base.SendAppearing();
            current?.SendAppearing();
        }

        internal override void SendDisappearing()
        {
            current?.SendDisappearing();
            base.SendDisappearing();
        }
    }

    // "Tab: [Monthly Ageing] (shown)" per child, then the current child's content; `tap <tab title>` switches tab.
    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);

        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        public override IEnumerable<Element> PhoneChildren()
        {
            var list = new List<Element>(Children.Select(p => new Tab(this, p)));
            if (CurrentPage != null) list.Add(CurrentPage);
            return list;
        }

        sealed class Tab : Element
        {
            readonly TabbedPage owner;
            readonly Page page;
            public Tab(TabbedPage owner, Page page) { this.owner = owner; this.page = page; }
            public override IEnumerable<string> PhoneLines() { yield return "Tab: [" + page.Title + "]" + (owner.CurrentPage == page ? " (shown)" : ""); }
            public override IEnumerable<Element> PhoneChildren() => Enumerable.Empty<Element>();
            public override string PhoneText => page.Title;
            public override bool PhoneTap() { owner.CurrentPage = page; return true; }
        }
    }

    public class Application : Element
    {
        public static Application Current { get; set; }

        Page mainPage;
        internal readonly List<Page> ModalStack = new List<Page>();

        public Application() { Current = this; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                // A null main page is accepted here and clears the screen; Xamarin.Forms throws
                // ArgumentNullException for it.
                if (value == mainPage) return;
                var shown = Phone.App == this ? Phone.RootShown?.VisiblePage : null;
                if (mainPage != null && mainPage.Parent == this) mainPage.Parent = null;
                ModalStack.Clear();   // a new main page starts a new screen, as on Android
                mainPage = value;
                if (value != null) value.Parent = this;
                OnPropertyChanged();
                if (Phone.App == this) Page.PostSwitch(shown, value);
            }
        }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        internal void SendStart() => OnStart();

        internal void PushModal(Page page)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            var shown = Phone.App == this ? Phone.RootShown?.VisiblePage : null;
            ModalStack.Add(page);
            page.Parent = this;
            if (Phone.App == this) Page.PostSwitch(shown, page);
        }

        internal Page PopModal()
        {
            if (ModalStack.Count == 0) return null;
            var page = ModalStack[ModalStack.Count - 1];
            ModalStack.RemoveAt(ModalStack.Count - 1);
            if (Phone.App == this) Page.PostSwitch(page.VisiblePage, Phone.RootShown);
            page.Parent = null;
            return page;
        }
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    // Swipe animation between tabs: kept, nothing is animated on the phone.
    public static class TabbedPage
    {
        public static readonly BindableProperty IsSmoothScrollEnabledProperty =
            BindableProperty.CreateAttached("IsSmoothScrollEnabled", typeof(bool), typeof(TabbedPage), true);

        public static bool GetIsSmoothScrollEnabled(BindableObject element) => (bool)element.GetValue(IsSmoothScrollEnabledProperty);
        public static void SetIsSmoothScrollEnabled(BindableObject element, bool value) => element.SetValue(IsSmoothScrollEnabledProperty, value);
    }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    // iOS only: kept, no effect on Android.
    public static class Page
    {
        public static readonly BindableProperty UseSafeAreaProperty =
            BindableProperty.CreateAttached("UseSafeArea", typeof(bool), typeof(Page), false);

        public static bool GetUseSafeArea(BindableObject element) => (bool)element.GetValue(UseSafeAreaProperty);
        public static void SetUseSafeArea(BindableObject element, bool value) => element.SetValue(UseSafeAreaProperty, value);
    }
}
