/*
 * An internal static class that declares no members at all.
 */
namespace ralveTro.Utils
{
    static class DTO
    {
    }
}
