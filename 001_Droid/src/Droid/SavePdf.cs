/*
 * Writes a document's bytes to a file in the app's external files folder, then asks Android to
 * open it in an app that views the given content type. The work runs synchronously, so the
 * returned task is already complete.
 */
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using Plugin.CurrentActivity;
using ralveTro.Utils;

[assembly: Xamarin.Forms.Dependency(typeof(ralveTro.Droid.SavePdf))]
namespace ralveTro.Droid
{
    public class SavePdf : ISavePdf
    {
        public Task SaveAndView(string filename, string contentType, MemoryStream stream)
        {
            var context = CrossCurrentActivity.Current.Activity;
            var file = new Java.IO.File(context.GetExternalFilesDir(null), filename);
            // An existing file of the same name is overwritten.
            File.WriteAllBytes(file.AbsolutePath, stream.ToArray());

            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(Android.Net.Uri.FromFile(file), contentType);
            context.StartActivity(intent);
            return Task.CompletedTask;
        }
    }
}
