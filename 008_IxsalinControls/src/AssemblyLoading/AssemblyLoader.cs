/*
 * Attaches handlers to the current domain's resource and assembly resolve events, then loads one
 * assembly whose name is derived from the executing assembly, once, inside the static constructor.
 */
using System;
using System.Reflection;

namespace AssemblyLoading
{
    partial class AssemblyLoader
    {
        static readonly Assembly loadedAssembly;
        static AssemblyLoader()
        {
            // The handlers are attached before Assembly.Load so that a failed lookup during that
            // load can already reach them.
            AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string assemblyName = GetEmbeddedAssemblyName(executingAssembly);
            loadedAssembly = Assembly.Load(assemblyName);
        }
    }
}
