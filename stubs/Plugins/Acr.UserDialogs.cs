// Stand-in for Acr.UserDialogs: UserDialogs.Init / Instance and the loading indicator, which the phone shows
// (Xamarin.Forms.Internals.Phone.Loading).
using System;
using Android.App;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        static IUserDialogs instance;

        public static void Init(Activity activity)
        {
            if (activity == null) throw new ArgumentNullException(nameof(activity));
            instance = new PhoneUserDialogs();
        }

        public static IUserDialogs Instance
        {
            get => instance ?? throw new InvalidOperationException("Call UserDialogs.Init(activity) from the main activity first.");
            set => instance = value;
        }
    }

    class PhoneUserDialogs : IUserDialogs
    {
        public void ShowLoading(string title = null, MaskType? maskType = null) => Phone.Loading = title ?? "";
        public void HideLoading() => Phone.Loading = null;
    }
}
