// Stand-in for Acr.UserDialogs: UserDialogs.Init / Instance, the loading indicator (Xamarin.Forms.Internals.Phone.Loading),
// confirms, prompts and date prompts, which the phone shows (Phone.Show) until the user answers them there.
// Answering a confirm: its button text. A prompt: the typed text (its cancel button text cancels it).
// A date prompt: a yyyy-MM-dd date, or its OK button for the date it shows, or its cancel button.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Xamarin.Forms.Internals;

namespace Acr.UserDialogs
{
    // The shade behind the loading box; the app passes none (null), so no kind is named here.
    public enum MaskType { }

    // What the keyboard of a prompt is for (the phone's text commands take any text).
    public enum InputType { Default, Name }

    public class ConfirmConfig
    {
        public string Message { get; set; }
        public string OkText { get; set; } = "Ok";
        public string CancelText { get; set; } = "Cancel";
    }

    // A prompt made from a config can be cancelled (with "Cancel").
    public class PromptConfig
    {
        public string Title { get; set; }
        public string OkText { get; set; } = "Ok";
        public InputType InputType { get; set; }
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text) { Ok = ok; Text = text; }
        public bool Ok { get; }
        public string Text { get; }
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate) { Ok = ok; SelectedDate = selectedDate; }
        public bool Ok { get; }
        public DateTime SelectedDate { get; }
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
        Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null,
            string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null);
        Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null);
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

        public async Task<bool> ConfirmAsync(ConfirmConfig config, CancellationToken? cancelToken = null)
        {
            var d = new PhoneDialog { Kind = "alert", Message = config.Message, Buttons = { config.OkText, config.CancelText } };
            return await Show(d, cancelToken) == config.OkText;
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null,
            string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null) =>
            Prompt(title, message, placeholder, okText ?? "Ok", cancelText ?? "Cancel", cancelToken);

        public Task<PromptResult> PromptAsync(PromptConfig config, CancellationToken? cancelToken = null) =>
            Prompt(config.Title, null, null, config.OkText, "Cancel", cancelToken);

        static async Task<PromptResult> Prompt(string title, string message, string placeholder, string ok, string cancel, CancellationToken? cancelToken)
        {
            var d = new PhoneDialog { Kind = "prompt", Title = title, Message = message, Text = placeholder, Buttons = { ok, cancel } };
            var answer = await Show(d, cancelToken);
            return answer == null || answer == cancel ? new PromptResult(false, "") : new PromptResult(true, answer);
        }

        // The dialog stays open until it gets a date or one of its buttons.
        public async Task<DatePromptResult> DatePromptAsync(string title = null, DateTime? selectedDate = null, CancellationToken? cancelToken = null)
        {
            var shown = (selectedDate ?? DateTime.Now).Date;
            while (true)
            {
                var d = new PhoneDialog { Kind = "date", Title = title, Text = shown.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), Buttons = { "Ok", "Cancel" } };
                var answer = await Show(d, cancelToken);
                if (answer == null || answer == "Cancel") return new DatePromptResult(false, shown);
                if (answer == "Ok") return new DatePromptResult(true, shown);
                if (DateTime.TryParseExact(answer.Trim(), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                    return new DatePromptResult(true, date);
            }
        }

        // Shows d; a cancelled token closes it as if cancelled by the user.
        static Task<string> Show(PhoneDialog d, CancellationToken? cancelToken)
        {
            if (cancelToken is CancellationToken token && token.CanBeCanceled)
                token.Register(() => d.Result.TrySetResult(null));
            return Phone.Show(d);
        }
    }
}
