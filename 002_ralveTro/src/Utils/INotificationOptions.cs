/*
 * Read-only notification settings: title, description, clickability and per-platform option
 * objects from Plugin.Toasts.
 */
using Plugin.Toasts;

namespace ralveTro.Utils
{
    public interface INotificationOptions
    {
         string Title { get; }
        string Description { get; }
        bool IsClickable { get; }
        IWindowsOptions WindowsOptions { get; }
        IAndroidOptions AndroidOptions { get; }
        IiOSOptions iOSOptions { get; }
    }
}
