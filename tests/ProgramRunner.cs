using System;
using System.IO;
using System.Reflection;
using Xunit;

// Console programs are run in-process through their entry point, and some tests redirect the console.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixsalin.Tests
{
    static class ProgramRunner
    {
        /// <summary>Runs the Main of the named program assembly and returns what it wrote.</summary>
        public static string Run(string assemblyName, params string[] args)
        {
            var output = new StringWriter();
            var previousOut = Console.Out;
            var previousIn = Console.In;
            Console.SetOut(output);
            Console.SetIn(new StringReader("\n"));
            try
            {
                Assembly.Load(assemblyName).EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(previousOut);
                Console.SetIn(previousIn);
            }
            return output.ToString().Replace("\r", "");
        }

        public static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ixsalin-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
