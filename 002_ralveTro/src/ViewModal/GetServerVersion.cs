/*
 * An internal class that declares no members at all.
 */
namespace ralveTro.ViewModal
{
    class GetServerVersion
    {
    }
}
