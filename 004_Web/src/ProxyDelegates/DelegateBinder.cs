/*
 * Fills a type's static delegate fields at run time: the type is resolved from this assembly's
 * manifest module by an offset index, and each field gets a delegate bound to a method resolved
 * from the field's own token plus a fixed offset.
 */
using System;
using System.Reflection;

namespace ProxyDelegates
{
    internal class DelegateBinder
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void BindDelegates(int typemdt)
        {
            global::System.Type type = (module.ResolveType(33554432 + typemdt));
            global::System.Reflection.MethodInfo hamethod;
            foreach (global::System.Reflection.FieldInfo field in type.GetFields())
            {
                hamethod = (System.Reflection.MethodInfo)(object)(module.ResolveMethod(field.MetadataToken + 100663296));
                // The resolved type itself is the delegate type; null target requires static
                // fields.
                field.SetValue(null, (global::System.MulticastDelegate)global::System.Delegate.CreateDelegate(type, hamethod));
            }
        }

        internal delegate void ObjectHandler(object o);

        internal static global::System.Reflection.Module module;
        static DelegateBinder()
        {
            // Set once, before BindDelegates first runs.
            module = typeof(DelegateBinder).Assembly.ManifestModule;
        }
    }
}
