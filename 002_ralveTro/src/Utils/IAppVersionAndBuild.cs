/*
 * Contract for getting the app's version and build numbers as strings.
 */
namespace ralveTro.Utils
{
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();

        string GetBuildNumber();
    }
}
