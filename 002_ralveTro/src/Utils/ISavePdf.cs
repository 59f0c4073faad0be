/*
 * Contract for saving a memory stream under a file name and content type, then viewing it.
 */
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ralveTro.Utils
{
    public interface ISavePdf
    {
        Task SaveAndView(string filename, string contentType, MemoryStream stream);
    }
}
