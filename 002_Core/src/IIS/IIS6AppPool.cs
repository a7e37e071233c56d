/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Core.IIS
{
    public class IIS6AppPool
    {
        public IIS6AppPool()
        {
        }
    }
}
