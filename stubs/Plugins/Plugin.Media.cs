// Stand-in for Plugin.Media: CrossMedia.Current and its Initialize(). The camera itself (pictures the phone
// supplies) comes with the callers that take photos.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        bool initialized;

        public Task<bool> Initialize()
        {
            initialized = true;
            return Task.FromResult(initialized);
        }
    }
}
