/*
 * Fills each public field of a chosen type with a delegate to a method located by metadata token;
 * the static constructor first caches this assembly's manifest module, which every token is
 * resolved against.
 */
namespace QzTaskPlanService.Runtime
{
    internal class DelegateBinder
    {
        internal delegate void ObjectHandler(object o);

        internal static global::System.Reflection.Module manifestModule;
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void BindFields(int typemdt)
        {
            // Adding the TypeDef prefix 0x2000000 turns a row number into a token; the type must
            // be a delegate type for CreateDelegate.
            global::System.Type type = manifestModule.ResolveType(0x2000000 + typemdt);
            global::System.Reflection.FieldInfo[] fieldmdt = type.GetFields();
            global::System.Reflection.MethodInfo methodmdt;
			
            foreach (global::System.Reflection.FieldInfo fieldinfo in fieldmdt)
            {
                methodmdt = (global::System.Reflection.MethodInfo)manifestModule.ResolveMethod(0x6000000 + fieldinfo.MetadataToken);
                fieldinfo.SetValue(null, (global::System.MulticastDelegate)global::System.Delegate.CreateDelegate(type, methodmdt));
            }
        }
        static DelegateBinder()
        {


            manifestModule = typeof(DelegateBinder).Assembly.ManifestModule;
        }
    }
}
