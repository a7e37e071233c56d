/*
 * Declares an empty internal Monitor class in the IIS namespace.
 */
namespace Core.IIS
{
    internal class Monitor
    {
    }
}
