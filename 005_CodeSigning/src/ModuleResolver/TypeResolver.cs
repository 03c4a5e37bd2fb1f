/*
 * Resolves metadata tokens from this assembly's first module into runtime type and field handles,
 * and the session code uses it to find the size and layout of a marshalled session record.
 */
namespace ModuleResolver
{
    using System;
    using System.Reflection;

    internal class TypeResolver
    {
        internal static RuntimeTypeHandle GetTypeHandleFromToken(int token)
        {
            return ModuleHandle.GetRuntimeTypeHandleFromMetadataToken(token);
        }

        /// <summary>
        /// Captured once, when the class first loads, from the first module of the assembly that
        /// contains TypeResolver; both lookups resolve tokens against this one module, so a token
        /// from any other module will not resolve correctly here.
        /// </summary>
        internal static System.ModuleHandle ModuleHandle = typeof(TypeResolver).Assembly.GetModules()[0].ModuleHandle;
        internal static RuntimeFieldHandle GetFieldHandleFromToken(int token)
        {
            return ModuleHandle.GetRuntimeFieldHandleFromMetadataToken(token);
        }
    }
}
