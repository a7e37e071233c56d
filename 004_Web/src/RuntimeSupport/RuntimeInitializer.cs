/*
 * Declares RuntimeInitializer, whose Initialize method does nothing and never reads its
 * initialized flag.
 */
using System.Security.Cryptography;

namespace RuntimeSupport
{
    internal class RuntimeInitializer
    {
        static private bool initialized;

        static internal void Initialize()
        {}
    }
}
